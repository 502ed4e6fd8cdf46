namespace RemoteControl
{
	/// <summary>
	/// Messages every remote-controlled application answers.
	/// </summary>
	public enum RcAppCommonMsg
	{
		GetRemoteAppInfoReq
	}

	/// <summary>
	/// The application that answers GetRemoteAppInfoReq.
	/// </summary>
	public enum RemoteAppName
	{
		eMuxXpert
	}
}
