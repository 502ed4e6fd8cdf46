/*
 * Offsets and limits for generic private sections. In the short form, data follows the three
 * header bytes at PrivDataOffset.
 */
using System;

namespace TableDefinitions
{
	public struct PrivSectionConst
	{
		/* Section size */
		public const int CrcSize			= 4;
		public const int MinSectSize		= 12;
		public const int MaxSectSize		= 4096;
		public const int MaxNrSections		= 256;
	
		/* offsets for table_id's */
		public const int TblIdOffset		= 0;
		public const int SsIndOffset		= 1;
		public const int PrivIndOffset		= 1;
		public const int LengthOffset		= 1;
		public const int LengthMask			= 0x0fff;

		/// <summary>
		/// This is a bit position counted from the top bit of byte 0. Bit 42 is the third bit of
		/// byte 5, where the 5-bit version starts.
		/// </summary>
		public const int VersBitOffset		= 42;
		public const int VersLength			= 5;

		/* Offset of first data byte */
		public const int PrivDataOffset		= 3;

		public const int Reserved1Offset	= 1;
		public const Byte Reserved1Mask		= 0x30;
	}
}
