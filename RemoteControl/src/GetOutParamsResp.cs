/*
 * Carries the reply to an output-parameter query: a result code plus a remux flag, a bitrate
 * adjustment and one transport-stream output parameter set whose concrete type varies. ToXml
 * writes the flag and the adjustment as attributes of the message element, and writes the
 * parameter set as a child element named after its concrete type. ParseXml reads them back. It
 * uses the first child's element name to choose which struct to create, then hands that child to
 * the struct's own parser.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using System.Diagnostics;

namespace RemoteControl
{
	public class GetOutParamsResp : RcRespMsg
	{
		public GetOutParamsResp(RemoteControl.RcReqMsg reqMsg, RemoteControl.ResultCode result, RemoteControl.ITsOutPars tsOutPars, [MarshalAs(UnmanagedType.U1)] bool remux, double bitrateAdj)
			: base(reqMsg, result)
		{
			m_TsOutPars = tsOutPars;
			this.m_Remux = remux;
			this.m_BitrateAdj = bitrateAdj;
		}

		public GetOutParamsResp(long messageID, int sessionID, RemoteControl.ResultCode result, RemoteControl.ITsOutPars tsOutPars, [MarshalAs(UnmanagedType.U1)] bool remux, double bitrateAdj)
			: base(messageID, sessionID, result)
		{
			m_TsOutPars = tsOutPars;
			this.m_Remux = remux;
			this.m_BitrateAdj = bitrateAdj;
		}

		/// <summary>
		/// Leaves TsOutPars null and the other values at false and 0 until ParseXml fills them;
		/// calling ToXml on such an instance throws NullReferenceException at the GetType call.
		/// </summary>
		public GetOutParamsResp()
		{
		}

		public ITsOutPars TsOutPars
		{
			get { return m_TsOutPars; }
		}

		public bool Remux
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return m_Remux; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { m_Remux = value; }
		}

		public double BitrateAdj
		{
			get { return m_BitrateAdj; }
			set { m_BitrateAdj = value; }
		}

		public override string ToXml()
		{
			PartialToXml();
			// PartialToXml runs first, so these attributes come after whatever it writes; Finish
			// below returns the completed text.
			m_RcSerializer.AddAttribute("Remux", m_Remux);
			m_RcSerializer.AddAttribute("BitrateAdj", m_BitrateAdj);
			// The exact runtime type, not assignability, picks the element name. Each name matches
			// a branch in ParseXml, so the output parses back. A type outside these seven writes
			// no parameter element at all.
			if (m_TsOutPars.GetType() == typeof(AsiOutPars))
			{
				m_TsOutPars.ToXml("AsiOutPars", m_RcSerializer);
			}
			else if (m_TsOutPars.GetType() == typeof(SpiOutPars))
			{
				m_TsOutPars.ToXml("SpiOutPars", m_RcSerializer);
			}
			else if (m_TsOutPars.GetType() == typeof(J83OutPars))
			{
				m_TsOutPars.ToXml("J83OutPars", m_RcSerializer);
			}
			else if (m_TsOutPars.GetType() == typeof(DvbhOutPars))
			{
				m_TsOutPars.ToXml("DvbhOutPars", m_RcSerializer);
			}
			else if (m_TsOutPars.GetType() == typeof(DvbsOutPars))
			{
				m_TsOutPars.ToXml("DvbsOutPars", m_RcSerializer);
			}
			else if (m_TsOutPars.GetType() == typeof(DvbtOutPars))
			{
				m_TsOutPars.ToXml("DvbtOutPars", m_RcSerializer);
			}
			else if (m_TsOutPars.GetType() == typeof(IpOutPars))
			{
				m_TsOutPars.ToXml("IpOutPars", m_RcSerializer);
			}
			string returnData = m_RcSerializer.Finish();
			// GC.KeepAlive(this) keeps the instance reachable until this point.
			GC.KeepAlive(this);
			return returnData;
		}

		public override ResultCode ParseXml(string xml)
		{

			ResultCode result = ResultCode.Success;

			result = base.ParseXml(xml);

			// Only Success and SuccessParsSkipped from the base parse let parsing continue; any
			// other code is returned unchanged.
			if ((result != ResultCode.Success) && (result != ResultCode.SuccessParsSkipped))
				{
					GC.KeepAlive(this);
					return result;
				}

			// A class name that differs from GetMsgName()'s result triggers a Trace assertion
			// failure.
			Trace.Assert(GetType().Name == GetMsgName(), "Object name does not match element tag.");

			// value is reused as the ref slot for each attribute lookup; with the null default, a
			// missing Remux or BitrateAdj ends the parse with FormatError.
			object value = null;

			if (!m_RcDeserializer.GetAttributeValue(m_RcDeserializer.RootNode, "Remux", typeof(bool), ref value, null))
			{
				GC.KeepAlive(this);
				return ResultCode.FormatError;
			}
			{
				bool remux = (bool)value;
				m_Remux = remux;
			}

			if (!m_RcDeserializer.GetAttributeValue(m_RcDeserializer.RootNode, "BitrateAdj", typeof(double), ref value, null))
			{
				GC.KeepAlive(this);
				return ResultCode.FormatError;
			}
			{
				double bitrateAdj = (double)value;
				m_BitrateAdj = bitrateAdj;
			}

			// The parameter set is expected as the root's first child; with no child, node is null
			// and the Name check below throws NullReferenceException.
			System.Xml.XmlNode node = m_RcDeserializer.RootNode.FirstChild;

			if (node.Name == "AsiOutPars")
			{
				AsiOutPars asiOutPars = new AsiOutPars();
			    {
                    // Assigning the struct to System.ValueType boxes it, and the field keeps that
                    // box, so the ParseXml call through the interface below fills the stored
                    // object rather than the local copy.
                    System.ValueType boxedPars = asiOutPars;
			        m_TsOutPars = (RemoteControl.ITsOutPars)boxedPars;
			    }
			}
			else if (node.Name == "SpiOutPars")
			{
				SpiOutPars spiOutPars = new SpiOutPars();
				{
                    System.ValueType boxedPars = spiOutPars;
				    m_TsOutPars = (RemoteControl.ITsOutPars)boxedPars;
				}
			}
			else if (node.Name == "J83OutPars")
			{
				J83OutPars j83OutPars = new J83OutPars();
				{
                    System.ValueType boxedPars = j83OutPars;
				    m_TsOutPars = (RemoteControl.ITsOutPars)boxedPars;
				}
			}
			else if (node.Name == "DvbhOutPars")
			{
				DvbhOutPars dvbhOutPars = new DvbhOutPars();
				{
                    System.ValueType boxedPars = dvbhOutPars;
				    m_TsOutPars = (RemoteControl.ITsOutPars)boxedPars;
				}
			}
			else if (node.Name == "DvbsOutPars")
			{
				DvbsOutPars dvbsOutPars = new DvbsOutPars();
				{
                    System.ValueType boxedPars = dvbsOutPars;
				    m_TsOutPars = (RemoteControl.ITsOutPars)boxedPars;
				}
			}
			else if (node.Name == "DvbtOutPars")
			{
				DvbtOutPars dvbtOutPars = new DvbtOutPars();
				{
                    System.ValueType boxedPars = dvbtOutPars;
				    m_TsOutPars = (RemoteControl.ITsOutPars)boxedPars;
				}
			}
			else if (node.Name == "IpOutPars")
			{
				IpOutPars ipOutPars = new IpOutPars();
				{
                    System.ValueType boxedPars = ipOutPars;
				    m_TsOutPars = (RemoteControl.ITsOutPars)boxedPars;
				}
			}
			else
			{
				// An unrecognised element name gives FormatError and leaves m_TsOutPars as it was.
				return ResultCode.FormatError;
			}
			// The result now comes only from the parameter set's parser, so a SuccessParsSkipped
			// from the base parse is replaced by this value.
			result = m_TsOutPars.ParseXml(node, m_RcDeserializer);
			GC.KeepAlive(this);
			return result;
		}

		private RemoteControl.ITsOutPars m_TsOutPars;
		private bool m_Remux;
		private double m_BitrateAdj;
	}

}
