/*
 * Stand-in for the licence library (Modulator_Config.Filter_Functions, whose three functions the
 * program also declares as externs in Module1): no licence can be had here, so both checks
 * refuse and LcCheck1 does nothing.
 */
namespace Modulator_Config
{
	public class Filter_Functions
	{
		public static void LcCheck1()
		{
		}

		public static bool CheckMuxGuiLicense()
		{
			return false;
		}

		public static bool CheckMuxApiLicense()
		{
			return false;
		}
	}
}
