/*
 * Value key of a subtable made of table_id, table_id_extension, two further ids,
 * current_next_indicator and PID; the shorter constructors chain to the full one and set each
 * omitted id to 0.
 */
namespace TableDefinitions
{
	public struct SubTableKeyType
	{
		public int m_TableId;
		public int m_TableIdExtension;
		/// <summary>
		/// The SDT creator puts the original_network_id here.
		/// </summary>
		public int m_SubTableId1;
		public int m_SubTableId2;
		public int m_CurrentNextIndicator;
		public int m_Pid;

		public SubTableKeyType(int TableId, int CurrentNextIndicator, int Pid)
			: this(TableId, 0, 0, 0, CurrentNextIndicator, Pid)
		{
		}

		public SubTableKeyType(int TableId, int TableIdExtension, int CurrentNextIndicator, int Pid)
			: this(TableId, TableIdExtension, 0, 0, CurrentNextIndicator, Pid)
		{
		}

		public SubTableKeyType(int TableId, int TableIdExtension, int SubTableId1, int SubTableId2, int CurrentNextIndicator, int Pid)
		{
			m_TableId = TableId;
			m_TableIdExtension = TableIdExtension;
			m_SubTableId1 = SubTableId1;
			m_SubTableId2 = SubTableId2;
			m_CurrentNextIndicator = CurrentNextIndicator;
			m_Pid = Pid;
		}
	}
}
