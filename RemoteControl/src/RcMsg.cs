/*
 * Defines the XML messages exchanged by the remote control: a base message carrying MessageID and
 * SessionID attributes, request and response subclasses, and the session open and close requests.
 * Writing goes through RcSerializer in a fixed order of Start, AddAttribute calls, then Finish.
 * Subclasses call PartialToXml to emit the shared attributes, then add their own attributes and
 * finish. Reading goes through RcDeserializer, whose Start must come before the element-name and
 * attribute lookups. Each message owns one serializer and one deserializer, both created in its
 * constructor.
 */
using System;
using System.Diagnostics;

namespace RemoteControl
{
	/// <summary>
	/// Summary description for RcMsg.
    /// Remote Control message base class.
    /// 
	/// </summary>
	// NOT_PUBLISHED
	public class RcMsg
	{
        /// <summary>
        /// Shared by every RcMsg instance, so generated IDs increase across all message types; the
        /// first generated ID is 1.
        /// </summary>
        static long m_GenMessageId = 0;

        // element name set when parsing xml
        private String m_MsgName;

        /// <summary>
        /// Protected so subclasses can read more attributes from the same parsed root node after
        /// base ParseXml, or add attributes after PartialToXml and then call Finish.
        /// </summary>
        protected RcDeserializer m_RcDeserializer;
        protected RcSerializer m_RcSerializer;
        private long m_MessageID;
        private int m_SessionID;

        public long MessageID
        {
            get
            {
                return m_MessageID;
            }
            set
            {
                m_MessageID = value;
            }
        }

        public int SessionID
        {
            get
            {
                return m_SessionID;
            }
            set
            {
                m_SessionID = value;
            }
        }

        /// <summary>
        /// Used when answering a request, so the response echoes the request's MessageID.
        /// </summary>
        public RcMsg(long messageID, int sessionID)
        {
            m_MessageID = messageID;
            m_SessionID = sessionID;
            m_RcDeserializer = new RcDeserializer();
            m_RcSerializer = new RcSerializer();
            m_MsgName = "";
        }

        /// <summary>
        /// Used for outgoing messages; each call takes a fresh ID from the shared counter.
        /// </summary>
        public RcMsg(int sessionID)
        {
            m_MessageID = GenerateMessageID();
            m_SessionID = sessionID;
            m_RcDeserializer = new RcDeserializer();
            m_RcSerializer = new RcSerializer();
            m_MsgName = "";
        }

        /// <summary>
        /// MessageID and SessionID stay 0 until ParseXml sets them.
        /// </summary>
        public RcMsg()
        {
            m_RcDeserializer = new RcDeserializer();
            m_RcSerializer = new RcSerializer();
            m_MsgName = "";
        }

        private long GenerateMessageID()
        {
            m_GenMessageId++;
            return m_GenMessageId;
        }

		/// <summary>
		/// Converts a message to its xml representation
		/// </summary>
		public virtual string ToXml()
		{
			// Start must come before the attributes; Finish returns the text, so nothing can be
			// added after it.
			m_RcSerializer.Start(this);
            m_RcSerializer.AddAttribute("MessageID", m_MessageID);
            m_RcSerializer.AddAttribute("SessionID", m_SessionID);

            string xml = m_RcSerializer.Finish();
            GC.KeepAlive(this);
            return xml;
		}

		/// <summary>
		/// Works like ToXml without Finish: it leaves the serializer open so an override can append
		/// attributes such as Result before finishing.
		/// </summary>
		public virtual void PartialToXml()
		{
			m_RcSerializer.Start(this);
			m_RcSerializer.AddAttribute("MessageID", m_MessageID);
            m_RcSerializer.AddAttribute("SessionID", m_SessionID);
            GC.KeepAlive(this);
		}

		/// <summary>
		/// Converts xml representation to a message. 
		/// </summary>
		public virtual ResultCode ParseXml(string xml)
		{
            object idObj = null;
			try
			{
				// Any exception from the deserializer or from the casts below becomes FormatError,
				// so this method returns only Success or FormatError.
				m_RcDeserializer.Start( xml );
                m_MsgName = m_RcDeserializer.GetElementName();

                idObj = null;
                // A missing or unreadable attribute makes the whole message a FormatError; idObj
                // is reused for SessionID below.
                if (!m_RcDeserializer.GetAttributeValue(m_RcDeserializer.RootNode,
                    "MessageID", typeof(int), ref idObj, null))
                {
                    return ResultCode.FormatError;
                }
                m_MessageID = (int)idObj;

                if (!m_RcDeserializer.GetAttributeValue(m_RcDeserializer.RootNode,
                    "SessionID", typeof(int), ref idObj, null))
                {
                    return ResultCode.FormatError;
                }
                m_SessionID = (int)idObj;
			}
			catch (Exception exc)
			{
				Trace.WriteLine( "Parse error: " + exc.Message );
				return ResultCode.FormatError;
			}

            GC.KeepAlive(this);
            return ResultCode.Success;
        }

        /// <summary>
        /// Returns an empty string until ParseXml has read the root element.
        /// </summary>
        public String GetMsgName()
        {
            return m_MsgName;
        }

    }

    // NOT_PUBLISHED
    public class RcReqMsg : RcMsg
    {
        public RcReqMsg(int sessionID)
            : base(sessionID)
        {
        }

        public RcReqMsg(long messageID, int sessionID)
            : base(messageID, sessionID)
        {
        }

        public RcReqMsg() : base()
        {
        }

        /// <summary>
        /// Produces the same attributes as the base ToXml, MessageID and SessionID only.
        /// </summary>
        public override String ToXml()
        {
            base.PartialToXml();
            string xml = m_RcSerializer.Finish();
            GC.KeepAlive(this);
            return xml;
        }

        public override void PartialToXml()
        {
            base.PartialToXml();
        }

        public override ResultCode ParseXml(String xml)
        {
            return base.ParseXml(xml);
        }
    }

    // NOT_PUBLISHED
    public class RcRespMsg : RcMsg
    {
        private ResultCode m_ResultCode;

        public ResultCode Result
        {
            get
            {
                return m_ResultCode;
            }
            set
            {
                m_ResultCode = value;
            }
        }

        /// <summary>
        /// Copies the request's MessageID and SessionID so the peer can match the response to its
        /// request.
        /// </summary>
        public RcRespMsg(RcReqMsg reqMsg, ResultCode result)
            : base(reqMsg.MessageID, reqMsg.SessionID)
        {
            m_ResultCode = result;
        }

        public RcRespMsg(long messageID, int sessionID, ResultCode result)
            : base(messageID, sessionID)
        {
            m_ResultCode = result;
        }

        /// <summary>
        /// Leaves both IDs at 0 and Result at the default ResultCode value until ParseXml is
        /// called.
        /// </summary>
        public RcRespMsg()
        {
        }

        /// <summary>
        /// Appends Result after the shared attributes, so a response carries MessageID, SessionID
        /// and Result in that order.
        /// </summary>
        public override String ToXml()
        {
            base.PartialToXml();
            m_RcSerializer.AddAttribute("Result", m_ResultCode);

            String xml = m_RcSerializer.Finish();
            GC.KeepAlive(this);
            return xml;
        }

        public override void PartialToXml()
        {
            base.PartialToXml();
            m_RcSerializer.AddAttribute("Result", m_ResultCode);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns the Result carried by the message rather than a parse status, except when the
        /// base parse fails; in that case the failure code is stored and returned. A message
        /// without a readable Result attribute yields UnknownResult.
        /// </summary>
        public override ResultCode ParseXml(String xml)
        {
            object resObj = null;
            ResultCode ret = base.ParseXml(xml);
            m_ResultCode = ret;

            // don't care if ok or not ok. only if there is a problem with xml format
            if (ret != ResultCode.Success &&
                ret != ResultCode.SuccessParsSkipped)
            {
                GC.KeepAlive(this);
                return m_ResultCode;
            }

            resObj = null;
            if (!m_RcDeserializer.GetAttributeValue(m_RcDeserializer.RootNode,
                "Result", typeof(ResultCode), ref resObj, null))
            {
                m_ResultCode = ResultCode.UnknownResult;
            }
            else
            {
                m_ResultCode = (ResultCode)resObj;
            }

            return m_ResultCode;
        }
    }

    // NOT_PUBLISHED
    public class SessionOpenReq : RcReqMsg
    {
        /// <summary>
        /// Adds no fields beyond the base ones; HandleRcSessionMsg picks this type by element name
        /// and uses only its MessageID.
        /// </summary>
        public SessionOpenReq(long messageID, int sessionID)
            : base(messageID, sessionID)
        {
        }

        public SessionOpenReq(int sessionID)
            : base(sessionID)
        {
        }

        public SessionOpenReq()
            : base()
        {
        }
    }

    // NOT_PUBLISHED
    public class SessionCloseReq : RcReqMsg
    {
        /// <summary>
        /// Like SessionOpenReq, only the common attributes are read from this request.
        /// </summary>
        public SessionCloseReq(long messageID, int sessionID)
            : base(messageID, sessionID)
        {
        }

        public SessionCloseReq(int sessionID)
            : base(sessionID)
        {
        }

        public SessionCloseReq()
            : base()
        {
        }
    }
}
