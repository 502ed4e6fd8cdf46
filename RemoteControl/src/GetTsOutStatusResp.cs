/*
 * Carries the reply to a TS-output status query: a result code plus one TsOutStatus value, stored
 * as a TsOutStatus attribute on the message element rather than as a child element. ParseXml
 * requires that attribute and returns FormatError without it.
 */
using System;
using System.Diagnostics;

namespace RemoteControl
{
	public class GetTsOutStatusResp : RcRespMsg
	{
		public GetTsOutStatusResp(RemoteControl.RcReqMsg reqMsg, RemoteControl.ResultCode result, TsOutStatus tsOutStatus)
			: base(reqMsg, result)
		{
			m_TsOutStatus = tsOutStatus;
		}

		public GetTsOutStatusResp(long messageID, int sessionID, RemoteControl.ResultCode result, TsOutStatus tsOutStatus)
			: base(messageID, sessionID, result)
		{
			m_TsOutStatus = tsOutStatus;
		}

		public GetTsOutStatusResp()
		{
		}
		
		public TsOutStatus TsOutStatus
		{
			get { return m_TsOutStatus; }
			set { m_TsOutStatus = value; }
		}

		public override string ToXml()
		{
			PartialToXml();
			m_RcSerializer.AddAttribute("TsOutStatus", m_TsOutStatus);
			string returnData = m_RcSerializer.Finish();
			GC.KeepAlive(this);
			return returnData;
		}

		public override ResultCode ParseXml(string xml)
		{

			ResultCode result = ResultCode.Success;

			result = base.ParseXml(xml);

			if ((result != ResultCode.Success) && (result != ResultCode.SuccessParsSkipped))
				{
					GC.KeepAlive(this);
					return result;
				}

			Trace.Assert(GetType().Name == GetMsgName(), "Object name does not match element tag.");

			object value = null;

			// value receives the parsed TsOutStatus; the null default means a missing attribute
			// counts as a format error.
			if (!m_RcDeserializer.GetAttributeValue(m_RcDeserializer.RootNode, "TsOutStatus", typeof(TsOutStatus), ref value, null))
			{
				GC.KeepAlive(this);
				return ResultCode.FormatError;
			}
			{
				TsOutStatus tsOutStatus = (TsOutStatus)value;
				m_TsOutStatus = tsOutStatus;
			}

			GC.KeepAlive(this);
			// Returns Success even when the base parse reported SuccessParsSkipped.
			return ResultCode.Success;
		}

		private TsOutStatus m_TsOutStatus;
	}

}
