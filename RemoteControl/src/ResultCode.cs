namespace RemoteControl
{
	/// <summary>
	/// Result of parsing a remote control message or of the operation it asks for.
	/// </summary>
	public enum ResultCode
	{
		Success,
		SuccessParsSkipped,
		FormatError,
		Failed,
		ConnectionError,
		SessionNotOpen,
		SessionIdInvalid,
		SessionOpenError,
		OperationNotSupported,
		UnknownResult,
		BadValue,
		NotSupported,
		TsFileNotStarted,
		RcInvalidChannel
	}

	public class ResultCodeCheck
	{
		/// <summary>
		/// True for Success and SuccessParsSkipped.
		/// </summary>
		public static bool Succeeded(ResultCode result)
		{
			return result == ResultCode.Success || result == ResultCode.SuccessParsSkipped;
		}

		/// <summary>
		/// The result to report of two: the first failure, else SuccessParsSkipped if either
		/// skipped parameters, else Success.
		/// </summary>
		public static ResultCode MostImportant(ResultCode first, ResultCode second)
		{
			if (!Succeeded(first))
				return first;
			if (!Succeeded(second))
				return second;
			if (first == ResultCode.SuccessParsSkipped || second == ResultCode.SuccessParsSkipped)
				return ResultCode.SuccessParsSkipped;
			return ResultCode.Success;
		}
	}
}
