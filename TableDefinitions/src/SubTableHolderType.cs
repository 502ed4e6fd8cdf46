/*
 * Groups a sub-table's sections as an array of SectionHolderType values.
 */
namespace TableDefinitions
{
	public struct SubTableHolderType
	{
		public SectionHolderType[] m_gSectionHolders;
	}
}
