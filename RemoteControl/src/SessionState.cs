namespace RemoteControl
{
	/// <summary>
	/// State of a client's session: created when the client connects, open after
	/// SessionOpenReq, closed after SessionCloseReq.
	/// </summary>
	public enum SessionState
	{
		Created,
		Open,
		Closed
	}

	/// <summary>
	/// The messages MsgHandler handles itself.
	/// </summary>
	public enum RcSessionMsg
	{
		SessionOpenReq,
		SessionCloseReq
	}
}
