/*
 * Carries the reply to an output-port query: a result code plus one AdapterPort. ToXml writes the
 * port as a child element named OutputPort, and ParseXml reads it back from the message's first
 * child element.
 */
using System;
using System.Xml;
using System.Diagnostics;

namespace RemoteControl
{
	public class GetOutputPortResp : RcRespMsg
	{
		public GetOutputPortResp(RemoteControl.RcReqMsg reqMsg, RemoteControl.ResultCode result, AdapterPort outputPort)
			: base(reqMsg, result)
		{
			m_OutputPort = outputPort;
		}

		public GetOutputPortResp(long messageID, int sessionID, RemoteControl.ResultCode result, AdapterPort outputPort)
			: base(messageID, sessionID, result)
		{
			m_OutputPort = outputPort;
		}

		public GetOutputPortResp()
		{
		}

		/// <summary>
		/// Read-only: only the constructors and ParseXml set the port.
		/// </summary>
		public AdapterPort OutputPort
		{
			get { return m_OutputPort; }
		}

		public override string ToXml()
		{
			PartialToXml();
			m_OutputPort.ToXml("OutputPort", m_RcSerializer);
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

			// The port's own parser decides the final result, replacing the code from the base
			// parse.
			result = m_OutputPort.ParseXml(node, m_RcDeserializer);
			GC.KeepAlive(this);
			return result;
		}

		private RemoteControl.AdapterPort m_OutputPort;
	}

}
