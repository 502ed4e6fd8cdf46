/*
 * Carries the reply to a remote-application-info request: a result code plus one RemoteAppInfo
 * struct. ToXml writes it as a child element named RemoteAppInfo, and ParseXml reads it back from
 * the message's first child.
 */
using System;
using System.Xml;
using System.Diagnostics;

namespace RemoteControl
{
	public class GetRemoteAppInfoResp : RcRespMsg
	{
		public GetRemoteAppInfoResp(RemoteControl.RcReqMsg reqMsg, RemoteControl.ResultCode result, RemoteControl.RemoteAppInfo remoteAppInfo)
			: base(reqMsg, result)
		{
			m_RemoteAppInfo = remoteAppInfo;
		}

		public GetRemoteAppInfoResp(long messageID, int sessionID, RemoteControl.ResultCode result, RemoteControl.RemoteAppInfo remoteAppInfo)
			: base(messageID, sessionID, result)
		{
			m_RemoteAppInfo = remoteAppInfo;
		}

		public GetRemoteAppInfoResp()
		{
		}

		public RemoteAppInfo RemoteAppInfo
		{
			get { return m_RemoteAppInfo; }
		}

		public override string ToXml()
		{
			PartialToXml();
			// The struct is copied into a local before serializing; ToXml only reads it, so the
			// copy changes nothing.
			RemoteAppInfo appInfo = m_RemoteAppInfo;
			appInfo.ToXml("RemoteAppInfo", m_RcSerializer);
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

			XmlNode node = m_RcDeserializer.RootNode.FirstChild;

			// ParseXml is called on the field itself, so the struct parse writes straight into
			// m_RemoteAppInfo. If the root has no child, node is null and RemoteAppInfo.ParseXml
			// returns FormatError.
			result = m_RemoteAppInfo.ParseXml(node, m_RcDeserializer);
			GC.KeepAlive(this);
			return result;
		}

		private RemoteControl.RemoteAppInfo m_RemoteAppInfo;
	}

}
