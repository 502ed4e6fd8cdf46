/*
 * Declares four transport stream output requests, each a GenericTsOutReq that adds no fields, so
 * the class type alone says what is asked. Every constructor just forwards the session, the output
 * index and, where given, a message ID to the base.
 */
namespace RemoteControl
{
	/// <summary>
	/// The requests that name only the transport stream output.
	/// </summary>
	public class GetErrorInjectionReq : GenericTsOutReq
	{
		public GetErrorInjectionReq(int sessionID, int tsOutIdx) : base(sessionID, tsOutIdx)
		{
		}

		/// <summary>
		/// This form also takes a messageID, which is handed to the base along with the other two
		/// arguments.
		/// </summary>
		public GetErrorInjectionReq(long messageID, int sessionID, int tsOutIdx) : base(messageID, sessionID, tsOutIdx)
		{
		}

		public GetErrorInjectionReq()
		{
		}
	}

	public class GetOutParamsReq : GenericTsOutReq
	{
		public GetOutParamsReq(int sessionID, int tsOutIdx) : base(sessionID, tsOutIdx)
		{
		}

		public GetOutParamsReq(long messageID, int sessionID, int tsOutIdx) : base(messageID, sessionID, tsOutIdx)
		{
		}

		public GetOutParamsReq()
		{
		}
	}

	public class GetOutputPortReq : GenericTsOutReq
	{
		public GetOutputPortReq(int sessionID, int tsOutIdx) : base(sessionID, tsOutIdx)
		{
		}

		public GetOutputPortReq(long messageID, int sessionID, int tsOutIdx) : base(messageID, sessionID, tsOutIdx)
		{
		}

		public GetOutputPortReq()
		{
		}
	}

	public class GetTsOutStatusReq : GenericTsOutReq
	{
		public GetTsOutStatusReq(int sessionID, int tsOutIdx) : base(sessionID, tsOutIdx)
		{
		}

		public GetTsOutStatusReq(long messageID, int sessionID, int tsOutIdx) : base(messageID, sessionID, tsOutIdx)
		{
		}

		public GetTsOutStatusReq()
		{
		}
	}
}
