using System;
using System.Diagnostics;
using System.Xml;

namespace RemoteControl
{
    /// <summary>
    /// Provides the current error injection parameters.
    /// </summary>
    public class GetErrorInjectionResp : RcRespMsg
    {
        #region Fields
        ErrorInjection m_ErrorInjection;
        #endregion

        #region Public methods
        /// <summary>
        /// Gets the current error injection parameters.
        /// </summary>
        public ErrorInjection ErrorInjection
        {
            get
            {
                return m_ErrorInjection;
            }
        }

        /// <summary>
        /// Initializes a new instance of the GetErrorInjectionResp class. 
        /// </summary>
        /// <param name="reqMsg">The accompanying request message.</param>
        /// <param name="result">Specifies the result of the requested 
        /// operation</param>
        /// <param name="errorInjection">Provides the current error injection 
        /// parameters.</param>
        public GetErrorInjectionResp(RcReqMsg reqMsg, ResultCode result,
            ErrorInjection errorInjection) : base(reqMsg, result)
        {
            m_ErrorInjection = errorInjection;
        }

        /// <summary>
        /// Initializes a new instance of the GetErrorInjectionResp class. 
        /// </summary>
        /// <param name="messageID">Unique message identification (training
        /// GUID).</param>
        /// <param name="sessionID">Session ID of the RC client.</param>
        /// <param name="result">Specifies the result of the requested 
        /// operation</param>
        /// <param name="errorInjection">Provides the current error injection 
        /// parameters.</param>
        public GetErrorInjectionResp(Int64 messageID, Int32 sessionID, 
            ResultCode result, ErrorInjection errorInjection) 
            : base(messageID, sessionID, result)
        {
            m_ErrorInjection = errorInjection;
        }

        /// <summary>
        /// Initializes a new instance of the GetErrorInjectionResp class for 
        /// the deserialization of a response message.
        /// </summary>
        public GetErrorInjectionResp() : base()
        {
            m_ErrorInjection = new ErrorInjection();
        }

        /// <summary>
        /// Returns the response message in serialized form (XML).
        /// </summary>
        /// <returns>Serialized response message.</returns>
        public override String ToXml()
        {
            base.PartialToXml();

            m_ErrorInjection.ToXml("ErrorInjection", m_RcSerializer);

            string xml =  m_RcSerializer.Finish();

            GC.KeepAlive(this);
            return xml;
        }

        /// <summary>
        /// Parses the result code, message name, and session Id from the input
        /// string. The result code has to be "success" or "success pars 
        /// skipped".
        /// </summary>
        /// <param name="xml">The serialized response message.
        /// </param>
        /// <returns>A ResultCode value providing information about the success
        /// or failure of the operation.</returns>
        public override ResultCode ParseXml(String xml)
        {
            ResultCode res;

            res = base.ParseXml(xml);

            if (res != ResultCode.Success && res != ResultCode.SuccessParsSkipped)
            {
                GC.KeepAlive(this);
                return res;
            }

            Trace.Assert(GetType().Name == GetMsgName(), 
                "Object name does not match element tag.");

            XmlNode node = m_RcDeserializer.RootNode.FirstChild;
            res = m_ErrorInjection.ParseXml(node, m_RcDeserializer);

            GC.KeepAlive(this);
            return res;
        }
        #endregion
    }
}
