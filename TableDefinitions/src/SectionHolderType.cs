/*
 * Holds the raw bytes of one section in a single public array field.
 */
using System;

namespace TableDefinitions
{
	public struct SectionHolderType
	{
		public Byte[] m_gSectionData;
	}
}
