/*
 * Byte offsets, bit masks and size limits for reading Event Information Table sections. Offsets
 * count from the table_id byte at the start of a section, and each mask is applied to the byte at
 * its paired offset.
 */
using System;

namespace TableDefinitions
{
	public struct EitConst
	{
		/* Section size */
		public const int CrcSize = 4;
		/// <summary>
		/// MinSectSize is the 14 header bytes before DataOffset plus the 4-byte CRC, which is a
		/// section carrying no events.
		/// </summary>
		public const int MinSectSize = 18;
		public const int MaxSectSize = 4096;
		public const int MaxNrSections = 256;
		public const int MaxNrSegments = 32;
		/// <summary>
		/// 32 segments of 8 sections give 256 sections, matching MaxNrSections.
		/// </summary>
		public const int NrSectionsPerSegment = 8;
		public const int MaxNrFourDayPeriods = 16; /* In the current period of 8 days */
		public const int NrSegmentsPerFourDayPeriod = 32;

		/* offsets for table_id's */
		public const int TblIdOffset		= 0;
		public const int SsIndOffset		= 1;
		public const int LengthOffset		= 1;
		public const int LengthMask			= 0x0fff;

		public const int SvcIdOffset		= 3;
		public const int VersOffset			= 5;
		public const int VersMask			= 0x1f;
		public const int CurNextOffset		= 5;
		public const int CurNextMask		= 0x01;
		public const int SectNrOffset		= 6;
		public const int LastSectNrOffset	= 7;
		public const int TsIdOffset			= 8;
		public const int OnwIdOffset		= 10;
		public const int SegmentLastSectionNrOffset = 12;
		public const int LastTableIdOffset	= 13;
		public const int DataOffset			= 14;


		/// <summary>
		/// A start time with all 40 bits set marks an undefined start.
		/// </summary>
		public const long UndefinedStartTime		= 0xffffffffff;/*40bit field - time and date => undefined in section tables*/
		public const int RunningStatusMask			= 0xe0;
		public const int FreeCaModeMask				= 0x10;

		public const int ReservedFutureUse1Offset	= 1;
		public const Byte ReservedFutureUse1Mask	= 0x40;

		public const int Reserved1Offset		= 1;
		public const Byte Reserved1Mask			= 0x30;

		public const int Reserved2Offset		= 5;
		public const Byte Reserved2Mask			= 0xc0;
	}
}
