/*
 * Offsets, masks and size limits for Time Offset Table sections. Descriptors follow the UTC time,
 * starting at DataOffset.
 */
using System;

namespace TableDefinitions
{
	public struct TotConst
	{
		/* Section size */
		public const int CrcSize			= 4;
		/// <summary>
		/// MinSectSize is DataOffset 10 plus the 4-byte CRC, which is a section with no
		/// descriptors.
		/// </summary>
		public const int MinSectSize		= 14;
		public const int MaxSectSize		= 1024;
		public const int MaxNrSections		= 1;

		/* Start point */
		public const int TblIdOffset		= 0;
		public const int SsIndOffset		= 1;
		public const int LengthOffset		= 1;
		public const int LengthMask			= 0x0fff;
		public const int UtcTimeOffset		= 3;
		/// <summary>
		/// The descriptor loop length is 12 bits spread across bytes 8 and 9.
		/// </summary>
		public const int DescrLengthOffset	= 8;
		public const int DataOffset			= 10;

		public const int ReservedFutureUse1Offset = 1;
		public const Byte ReservedFutureUse1Mask = 0x40;

		public const int Reserved1Offset = 1;
		public const Byte Reserved1Mask = 0x30;

		/* Offset for reserved2 in cat, nit, pat and others*/
		public const Byte Reserved2Mask		= 0xc0;
	}
}
