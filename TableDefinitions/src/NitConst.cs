/*
 * Offsets, masks and size limits for parsing Network Information Table sections, counted from the
 * table_id byte.
 */
using System;

namespace TableDefinitions
{
	public struct NitConst
	{
		/* Section size */
		public const int CrcSize			= 4;
		/// <summary>
		/// MinSectSize is DataOffset 10, plus two bytes for the loop length that follows the
		/// network descriptors, plus the 4-byte CRC.
		/// </summary>
		public const int MinSectSize		= 16;
		public const int MaxSectSize		= 1024;
		public const int MaxNrSections		= 256;
	
		/* offsets for table_id's only if private_indicator == '1' */
		public const int TblIdOffset		= 0;
		public const int SsIndOffset		= 1;
		public const int LengthOffset		= 1;
		public const int LengthMask			= 0x0fff;

		/* Only if the ssInd bit is set */
		public const int NwIdOffset			= 3;
		public const int VersOffset			= 5;
		public const int VersMask			= 0x1f;
		public const int CurNextOffset		= 5;
		public const int CurNextMask		= 0x01;
		public const int SectNrOffset		= 6;
		public const int LastSectNrOffset	= 7;

		/* Only for Nit actual */
		public const int NwDescrLengthOffset = 8;
		public const int DataOffset			 = 10;

		public const int ReservedFutureUse1Offset		= 1;
		public const Byte ReservedFutureUse1Mask		= 0x40;

		public const int Reserved1Offset		= 1;
		public const Byte Reserved1Mask			= 0x30;

		public const int Reserved2Offset		= 5;
		public const Byte Reserved2Mask			= 0xc0;

		/// <summary>
		/// Selects the four bits above a 12-bit length, leaving 0x0f for the high part of that
		/// length.
		/// </summary>
		public const Byte ReservedFutureUseXMask = 0xf0;
  }
}
