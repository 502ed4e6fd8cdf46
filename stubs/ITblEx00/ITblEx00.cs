/*
 * Stand-in for the native engine's ITblEx00 types (table extractor): the subtable key, the key
 * given for extraction (its PID and table id select; the other fields of the subtable are wild),
 * the table properties passed with the keys, and the changed subtable with its sections.
 */
namespace ITblEx00
{
	public struct SubTableKeyType
	{
		public int iTableId;

		public int iTableIdExtension;

		public int iSubTableId1;

		public int iSubTableId2;

		public int iCurrentNextIndicator;

		public int iPid;
	}

	public struct SubTableKeyWildType
	{
		public SubTableKeyType SubTableKey;
	}

	public struct TablePropertiesType
	{
	}

	public struct SectionHolderType
	{
		public byte[] gSectionData;
	}

	public struct SubTableChangedType
	{
		public SubTableKeyType SubTableKey;

		public SectionHolderType[] gSections;
	}
}
