/*
 * Transport stream PIDs carrying each table. Several tables share one PID (all four EIT kinds use
 * 0x12), so tables on the same PID are told apart by their table_id.
 */
namespace TableDefinitions
{
	public struct PidConst
	{
		/* Mandatory in schedules */
		public const int Pat = 0x00;
		public const int Cat = 0x01;
		public const int Nit_Actual = 0x10;
		public const int Nit_Other = 0x10;
		public const int Sdt_Actual = 0x11;
		public const int Sdt_Other = 0x11;
		public const int Bat = 0x11;
		public const int Eit_Pf_Actual = 0x12;
		public const int Eit_Sched_Actual = 0x12;
		public const int Eit_Pf_Other = 0x12;
		public const int Eit_Sched_Other = 0x12;
		public const int Tdt = 0x14;
		public const int Tot = 0x14;		
	}
}
