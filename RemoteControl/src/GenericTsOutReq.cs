using System;
using System.Diagnostics;

namespace RemoteControl
{
    /// <summary>
    /// Abstract base class for all RC messages the target transport stream
    /// output interface identification:
    /// - SetTsOut_req
    /// - GetTsOut_req;
    /// - StartClrTsOut_req
    /// - StartSendTsOut_req
    /// - StartDistortTsOut_req
    /// - StartCopyTsOut_req
    /// - StartRecvTsOut_req
    /// - StopTsOut_req;
    /// - GetErrorInjection_req
    /// - SetErrorInjection_req
    /// </summary>
    public abstract class GenericTsOutReq : RcReqMsg
    {

        #region Fields
        Int32 m_TsOutIdx;
        #endregion

        #region Properties
        /// <summary>
        /// The target transport stream output interface identification (0 ..
        /// NumTsOut - 1). (Only valid for UDP-Tx, AXCIe-Tx, GarleRio-Tx, 
        /// DVB-S/S2/T/T2/CS-Tx and DVB-C-Tx adapters.)
        /// </summary>
        public Int32 TsOutIdx
        {
            get
            {
                return m_TsOutIdx;
            }
            set
            {
                m_TsOutIdx = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initializes a new instance of the GenericTsOutReq class.
        /// </summary>
        /// <param name="messageID">The unique message identification 
        /// (training GUID).</param>
        /// <param name="sessionID">The session ID of the RC client.</param>
        /// <param name="tsOutIdx">The target transport stream output interface
        /// identification (0 .. NumTsOut - 1). (Only valid for UDP-Tx, 
        /// AXCIe-Tx, GarleRio-Tx, DVB-S/S2/T/T2/CS-Tx and DVB-C-Tx adapters.)
        /// </param>
        public GenericTsOutReq(Int64 messageID, Int32 sessionID, Int32 tsOutIdx)
            : base(messageID, sessionID)
        {
            m_TsOutIdx = tsOutIdx;
        }

        /// <summary>
        /// Initializes a new instance of the GenericTsOutReq class.
        /// </summary>
        /// <param name="sessionID">The session ID of the RC client.</param>
        /// <param name="tsOutIdx">The target transport stream output interface
        /// identification (0 .. NumTsOut - 1). (Only valid for UDP-Tx, 
        /// AXCIe-Tx, GarleRio-Tx, DVB-S/S2/T/T2/CS-Tx and DVB-C-Tx adapters.)
        /// </param>
        public GenericTsOutReq(Int32 sessionID, Int32 tsOutIdx) 
            : base(sessionID)
        {
            m_TsOutIdx = tsOutIdx;
        }

        /// <summary>
        /// Initializes a new instance of the GenericTsOutReq class for the
        /// deserialization of a request message.
        /// </summary>
        public GenericTsOutReq() : base()
        {
        }

        /// <summary>
        /// Returns the request message in serialized form (XML).
        /// </summary>
        /// <returns>Serialized request message.</returns>
        public override String ToXml()
        {
            base.PartialToXml();

            m_RcSerializer.AddAttribute("TsOutIdx", m_TsOutIdx);

            string xml = m_RcSerializer.Finish();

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
            Object val = null;

            res = base.ParseXml(xml);

            if (res != ResultCode.Success && res != ResultCode.SuccessParsSkipped)
            {
                GC.KeepAlive(this);
                return res;
            }

            Trace.Assert(GetType().Name == GetMsgName(),
                "Object name does not match element tag.");

            val = null;
            if (!m_RcDeserializer.GetAttributeValue(
                m_RcDeserializer.RootNode, "TsOutIdx", typeof(Int32), ref val))
            {
                GC.KeepAlive(this);
                return ResultCode.FormatError;
            }
            else
                m_TsOutIdx = (Int32)val;

            return ResultCode.Success;
        }
        #endregion
    }
}
