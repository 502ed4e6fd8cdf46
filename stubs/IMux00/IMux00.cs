/*
 * Stand-in for the native engine's IMux00 types (multiplexer): a PID's bitrate and a PID's
 * remove level.
 */
namespace IMux00
{
	public struct BitrateInfoType
	{
		public int iPid;

		public int iBitrate;
	}

	public struct RemoveLevelType
	{
		public int iPid;

		public int iRemoveLevel;
	}
}
