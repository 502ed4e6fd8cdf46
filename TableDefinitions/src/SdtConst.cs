/*
 * Offsets, masks and size limits for parsing Service Description Table sections, counted from the
 * table_id byte.
 */
using System;

namespace TableDefinitions
{
	public struct SdtConst
	{
		/* Section size */
		public const int CrcSize			= 4;
		/// <summary>
		/// MinSectSize is the 11-byte header up to DataOffset plus the 4-byte CRC.
		/// </summary>
		public const int MinSectSize		= 15;
		public const int MaxSectSize		= 1024;
		public const int MaxNrSections		= 256;

		/* offsets for table_id's */
		public const int TblIdOffset		= 0;
		public const int SsIndOffset		= 1;
		public const int LengthOffset		= 1;
		public const int LengthMask			= 0x0fff;

		public const int TsIdOffset			= 3;
		public const int VersOffset			= 5;
		public const int VersMask			= 0x1f;
		public const int CurNextOffset		= 5;
		public const int CurNextMask		= 0x01;
		public const int SectNrOffset		= 6;
		public const int LastSectNrOffset	= 7;
		public const int OnwIdOffset		= 8;
		public const int DataOffset			= 11;

		/// <summary>
		/// The two EIT flags are the lowest two bits of one byte. ReservedFutureUseXMask 0xfc
		/// covers the six bits above them.
		/// </summary>
		public const int EitSchedFlagMask	= 0x02;
		public const int EitPfFlagMask		= 0x01;
		public const int RunningStatusMask	= 0xe0;
		public const int FreeCaModeMask		= 0x10;
		public const int ReservedFutureUse1Offset = 1;
		public const Byte ReservedFutureUse1Mask = 0x40;

		public const int Reserved1Offset = 1;
		public const Byte Reserved1Mask = 0x30;

		public const int Reserved2Offset = 5;
		public const Byte Reserved2Mask = 0xc0;

		/// <summary>
		/// Byte 10, between the original network id and DataOffset 11, is wholly reserved, hence
		/// the mask 0xff.
		/// </summary>
		public const int ReservedFutureUse2Offset = 10;
		public const Byte ReservedFutureUse2Mask = 0xff;

		public const Byte ReservedFutureUseXMask = 0xfc;
	}
}
