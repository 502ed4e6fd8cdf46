/*
 * Request to set error injection on one TS output. It carries the output index from
 * GenericTsOutReq and an ErrorInjection value, which ToXml writes as a TsOutIdx attribute and an
 * ErrorInjection child element.
 */
using System;
using System.Xml;
using System.Diagnostics;

namespace RemoteControl
{
	public class SetErrorInjectionReq : GenericTsOutReq
	{
		public SetErrorInjectionReq(int sessionID, int tsOutIdx, ErrorInjection errorInjection)
			: base(sessionID, tsOutIdx)
		{
			m_ErrorInjection = errorInjection;
		}

		public SetErrorInjectionReq(long messageID, int sessionID, int tsOutIdx, ErrorInjection errorInjection)
			: base(messageID, sessionID, tsOutIdx)
		{
			m_ErrorInjection = errorInjection;
		}

		public SetErrorInjectionReq()
		{
		}

		public ErrorInjection ErrorInjection
		{
			get { return m_ErrorInjection; }
		}

		public override string ToXml()
		{
			PartialToXml();
			// TsOutIdx goes on the message element and the settings go in its child; this class's
			// ParseXml reads only the child.
			m_RcSerializer.AddAttribute("TsOutIdx", TsOutIdx);
			m_ErrorInjection.ToXml("ErrorInjection", m_RcSerializer);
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

			// The ErrorInjection parser's code replaces the base result, so it alone decides what
			// is returned.
			result = m_ErrorInjection.ParseXml(node, m_RcDeserializer);
			GC.KeepAlive(this);
			return result;
		}

		private RemoteControl.ErrorInjection m_ErrorInjection;
	}

}
