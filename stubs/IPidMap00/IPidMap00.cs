/*
 * Stand-in for the native engine's IPidMap00 types (PID mapper): one PID mapping, from a PID of
 * the input of the given index to an output PID.
 */
namespace IPidMap00
{
	public struct PidMapType
	{
		public int iInTsIdx;

		public int iInPid;

		public int iOutPid;
	}
}
