using System;

namespace TableDefinitions
{
	public struct TableIdConst
	{
		/* ISO 13818-1 section 2.4.4.3 Semantic definition of fields in Program Specific Information (PSI)*/

		/* See EN300468 section 5.2.3 Table 2 */
		/* Rest of in note 1   Note 2   Note 3   */

		/* From ITU-T H.222.0 (1999) (E) */
		public const Byte Pat				= 0x00;/* 0 0 0 */
		public const Byte Cat				= 0x01;/* 0 0 0 */
		public const Byte Pmt				= 0x02;
		public const Byte Nit_Actual		= 0x40;
		public const Byte Nit_Other			= 0x41;
		public const Byte Sdt_Actual		= 0x42;
		public const Byte Sdt_Other			= 0x46;/* Don't care */
		public const Byte Bat				= 0x4A;/* 1 0 0 */
		public const Byte Eit_Pf_Actual		= 0x4E;/* 0 0 0 */
		public const Byte Eit_Pf_Other		= 0x4F;/* 0 0 0 */
		public const Byte Eit_Sched_Actual_Min	= 0x50;/* 0 0 0 */
		public const Byte Eit_Sched_Actual_Max	= 0x5F;/* 0 0 0 */
		public const Byte Eit_Sched_Other_Min	= 0x60;/* 0 0 0 */
		public const Byte Eit_Sched_Other_Max	= 0x6F;/* 0 0 0 */
		public const Byte Tdt				= 0x70;
		public const Byte Tot				= 0x73;
	}
}
