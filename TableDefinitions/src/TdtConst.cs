/*
 * Offsets and sizes for Time and Date Table sections, which carry only a UTC time after the three
 * header bytes.
 */
using System;

namespace TableDefinitions
{
	public struct TdtConst
	{
		/* Section size */
		public const int SectionSize	= 8;
		public const int MaxNrSections	= 1;
		/// <summary>
		/// A TDT always totals 8 bytes: three header bytes plus the 5-byte UTC field at
		/// UtcTimeOffset.
		/// </summary>
		public const int MinSectSize    = 8;
		public const int MaxSectSize	= 1024;

		/* offsets for table_id's */
		public const int TblIdOffset		= 0;
		public const int SsIndOffset		= 1;
		public const int LengthOffset		= 1;
		public const int LengthMask			= 0x0fff;
		public const int SectionLength		= 5;

		/* offset for utc starting point */
		public const int UtcTimeOffset		= 3;

		public const int ReservedFutureUse1Offset = 1;
		public const Byte ReservedFutureUse1Mask = 0x40;

		public const int Reserved1Offset = 1;
		public const Byte Reserved1Mask = 0x30;
	}
}
