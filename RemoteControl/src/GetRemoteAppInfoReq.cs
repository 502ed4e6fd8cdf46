/*
 * Request for remote application info; it adds nothing to RcReqMsg, so the three constructors only
 * forward identifiers.
 */
namespace RemoteControl
{
	public class GetRemoteAppInfoReq : RcReqMsg
	{
		public GetRemoteAppInfoReq(long messageID, int sessionID)
			: base(messageID, sessionID)
		{
		}

		public GetRemoteAppInfoReq(int sessionID)
			: base(sessionID)
		{
		}

		public GetRemoteAppInfoReq()
		{
		}
	}

}
