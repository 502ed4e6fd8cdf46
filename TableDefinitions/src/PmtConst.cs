/*
 * Offsets, masks and size limits for parsing Program Map Table sections, counted from the table_id
 * byte. Data after the fixed header starts at DataOffset 12.
 */
using System;

namespace TableDefinitions
{
	public struct PmtConst
	{
		/* Section size */
		public const int CrcSize			= 4;
		public const int MinSectSize		= 16;
		public const int MaxSectSize		= 1024;
		/// <summary>
		/// A program map fits in one section, so its section number and last section number are
		/// both zero.
		/// </summary>
		public const int MaxNrSections		= 1;
	
		/* offsets for table_id's */
		public const int TblIdOffset		= 0;
		public const int SsIndOffset		= 1;
		public const int LengthOffset		= 1;
		public const int LengthMask			= 0x0fff;

		public const int ProgNrOffset		= 3;
		public const int VersOffset			= 5;
		public const int VersMask			= 0x1f;
		public const int CurNextOffset		= 5;
		public const int CurNextMask		= 0x01;
		public const int SectNrOffset		= 6;
		public const int LastSectNrOffset	= 7;
		public const int PcrPidOffset		= 8;
		public const int PidMask			= 0x1fff;
		public const int ProgInfoLenghtOffset = 10;
		/// <summary>
		/// The program info length is 12 bits spread across bytes 10 and 11. Reserved4Mask 0xf0
		/// holds the four bits above it.
		/// </summary>
		public const int ProgInfoLenghtMask	 = 0xfff;
		public const int DataOffset			 = 12;

		public const int Reserved1Offset	= 1;
		public const Byte Reserved1Mask		= 0x30;

		public const int Reserved2Offset	= 5;
		public const Byte Reserved2Mask		= 0xc0;

		public const int Reserved3Offset	= 8;
		public const Byte Reserved3Mask		= 0xe0;

		public const int Reserved4Offset	= 10;
		public const Byte Reserved4Mask		= 0xf0;
		public const Byte ReservedX1Mask	= 0xe0;
		public const Byte ReservedX2Mask	= 0xf0;
	}
}
