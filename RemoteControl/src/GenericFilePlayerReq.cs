/*
 * Holds the player index that every file-player request carries and adds it to the common request
 * XML as a PlayerIdx attribute of the root. Subclasses can call PartialToXml, append their own
 * fields and then call Finish. ParseXml reads PlayerIdx only after the base part has parsed
 * successfully.
 */
using System;

namespace RemoteControl
{
    /// <summary>
    /// Base class for the file-player requests: they name the player
    /// (0 .. number of file inputs - 1).
    /// </summary>
    public abstract class GenericFilePlayerReq : RcReqMsg
    {
        Int32 m_PlayerIdx;

        public Int32 PlayerIdx
        {
            get
            {
                return m_PlayerIdx;
            }
            set
            {
                m_PlayerIdx = value;
            }
        }

        public GenericFilePlayerReq(Int32 sessionID, Int32 playerIdx)
            : base(sessionID)
        {
            m_PlayerIdx = playerIdx;
        }

        /// <summary>
        /// PlayerIdx stays 0 until ParseXml or the setter changes it.
        /// </summary>
        public GenericFilePlayerReq() : base()
        {
        }

        public override String ToXml()
        {
            PartialToXml();
            return m_RcSerializer.Finish();
        }

        public override void PartialToXml()
        {
            base.PartialToXml();
            m_RcSerializer.AddAttribute("PlayerIdx", m_PlayerIdx);
        }

        public override ResultCode ParseXml(String xml)
        {
            ResultCode res = base.ParseXml(xml);
            if (!ResultCodeCheck.Succeeded(res))
            {
                return res;
            }

            Object val = null;
            if (!m_RcDeserializer.GetAttributeValue(
                m_RcDeserializer.RootNode, "PlayerIdx", typeof(Int32), ref val))
            {
                // A missing or non-integer PlayerIdx rejects the whole request.
                return ResultCode.FormatError;
            }
            m_PlayerIdx = (Int32)val;
            return res;
        }
    }
}
