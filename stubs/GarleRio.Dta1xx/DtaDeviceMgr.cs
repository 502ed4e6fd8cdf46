/*
 * Stand-in for the device driver's manager (GarleRio.Dta1xx): the installed driver answers as
 * compatible (0).
 */
namespace GarleRio.Dta1xx
{
	public class DtaDeviceMgr
	{
		public static uint GetDriverCompatibility()
		{
			return 0;
		}
	}
}
