/*
 * Two unsigned sub-table counts, delivered to EventCycleSettingsError handlers.
 */
namespace ITblIns00;
public struct CycleErrorType
{
	public uint uiNrSubTablesMissing;

	public uint uiNrSubTablesNoProperties;
}
