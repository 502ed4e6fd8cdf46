/*
 * Response to a session open request, built from the request or from explicit message and session
 * IDs.
 */
namespace RemoteControl
{
	public class SessionOpenResp : RcRespMsg
	{
		public SessionOpenResp(RcReqMsg reqMsg, ResultCode result)
			: base(reqMsg, result)
		{
		}

		public SessionOpenResp(long messageID, int sessionID, ResultCode result)
			: base(messageID, sessionID, result)
		{
		}

		public SessionOpenResp()
		{
		}
	}

}
