/*
 * Stand-in for the native engine's ISwe00 types (system application): its operational states and
 * the availability statuses that the program and its status control name.
 */
namespace ISwe00
{
	public enum OperationalState
	{
		OperationalStateNotReady,
		OperationalStateRunning,
		OperationalStateStopped
	}

	public enum AvailabilityStatus
	{
		AvailabilityStatusFail = -1,
		ASI_OK = 0,
		AS_AVAILABLE,
		AS_INIT,
		AS_TEST,
		AS_FAILED,
		AS_DEPENDENCY,
		AS_MISMATCH,
		AS_NOLICENSE,
		AS_EXIT,
		AS_CREATED,
		AS_OUTPUT_CLOCK_ERROR,
		AS_DATA_BUFFER_UNDERFLOW,
		AS_UNSUPPORTED_OUTPUT_FORMAT,
		ASI_Service_Temporarily,
		ASI_Service_InError,
		ASI_Service_InDownload,
		E_SWE_STATUS_DEVICE_LOST,
		E_SWE_STATUS_SYSTEM_STOPPED
	}
}
