/*
 * Holds one section's raw bytes; a default instance's array is null.
 */
namespace ITblIns00;
public struct SectionHolderType
{
	public byte[] gSectionData;
}
