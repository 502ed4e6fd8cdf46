/*
 * Stand-in for the native engine's IPidMap00 types (PID mapper): one PID mapping.
 */
namespace IPidMap00
{
	public struct PidMapType
	{
		public int iInPid;

		public int iOutPid;
	}
}
