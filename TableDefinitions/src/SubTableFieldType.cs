/*
 * Bit flags, each a distinct power of two, so TableIdExt | CurNextInd is 9.
 */
using System;

namespace TableDefinitions
{
	[Flags]
	public enum SubTableFieldType
	{
		None			= 0,
		TableIdExt		= 1,
		SubTableId1		= 2,
		SubTableId2		= 4,
		CurNextInd		= 8
	}
}
