/*
 * Flag values for cycle bounds; BitrateBound and DistanceBound may be combined.
 */
namespace ITblIns00;
[System.Flags]
public enum CycleBoundType
{
	None = 0,
	BitrateBound = 1,
	DistanceBound = 2
}
