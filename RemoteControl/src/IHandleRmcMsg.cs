namespace RemoteControl
{
	/// <summary>
	/// A handler that MsgHandler hands each message of an open session to.
	/// </summary>
	public interface IHandleRmcMsg
	{
		/// <summary>
		/// Handles the message named reqMsgName if it is one of this handler's, setting
		/// respMsg to the answer; returns true if no other handler is to get it.
		/// </summary>
		bool HandleRmcMsg(string reqMsgName, string xmlText, ref RcRespMsg respMsg);
	}
}
