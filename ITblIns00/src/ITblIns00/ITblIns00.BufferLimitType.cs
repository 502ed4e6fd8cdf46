/*
 * Flag values for buffer limits; combine several with bitwise OR.
 */
namespace ITblIns00;
[System.Flags]
public enum BufferLimitType
{
	None = 0,
	NumBytes = 1,
	NumSections = 2,
	NumSubTables = 4
}
