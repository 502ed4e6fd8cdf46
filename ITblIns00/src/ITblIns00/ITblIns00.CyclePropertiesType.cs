/*
 * Cycling settings for one table, passed as an array to the Cycle methods.
 */
namespace ITblIns00;
public struct CyclePropertiesType
{
	public int iTableId;

	public TimeUpdateType TimeUpdate;

	public bool bCrc32Update;

	public int iMinSectionDistance;

	public int iTargetCycleTime;

	public int iMaxCycleTime;

	public int iRanking;
}
