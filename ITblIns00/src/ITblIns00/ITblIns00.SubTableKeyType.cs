/*
 * Six integer fields keying a sub-table, passed as an array to Cycle.
 */
namespace ITblIns00;
public struct SubTableKeyType
{
	public int iTableId;

	public int iTableIdExtension;

	public int iSubTableId1;

	public int iSubTableId2;

	public int iCurrentNextIndicator;

	public int iPid;
}
