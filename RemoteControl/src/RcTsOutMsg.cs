namespace RemoteControl
{
	/// <summary>
	/// Messages about a transport stream output.
	/// </summary>
	public enum RcTsOutMsg
	{
		GetErrorInjectionReq,
		GetOutParamsReq,
		GetOutputPortReq,
		GetTsOutStatusReq,
		SetErrorInjectionReq,
		SetOutParamsReq,
		GetErrorInjectionResp,
		GetOutParamsResp,
		GetOutputPortResp,
		GetTsOutStatusResp,
		SetErrorInjectionResp
	}

	/// <summary>
	/// Status of a transport stream output.
	/// </summary>
	public enum TsOutStatus
	{
		Idle,
		Running,
		Error
	}

	/// <summary>
	/// DVB-H interleaving scheme.
	/// </summary>
	public enum Interleaving
	{
		Native,
		InDepth
	}
}
