/*
 * Used by CyclePropertiesType.TimeUpdate; not marked Flags, so values aren't combined.
 */
namespace ITblIns00;
public enum TimeUpdateType
{
	None = 0,
	UTC = 1,
	GPS = 2
}
