/*
 * Declares three reply types for a remote control's requests about the playing tsfile. None adds
 * fields or logic, so the class alone tells which request a reply answers. Every constructor
 * passes its arguments unchanged to the matching RcRespMsg constructor.
 */
namespace RemoteControl
{
    using System.Net.NetworkInformation;
    using System.Resources;
    using System.Security.Cryptography;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;

    //현 화면의 재생 tsfile Change
    public class SetTsFileResp : RcRespMsg
    {
        /// <summary>
        /// Answers a request by passing it and the result straight to RcRespMsg.
        /// </summary>
        public SetTsFileResp(RcReqMsg reqMsg, ResultCode result) : base(reqMsg, result)
        {
        }
        /// <summary>
        /// Used when only the message id and session id are at hand, not the request object.
        /// </summary>
        public SetTsFileResp(long messageID, int sessionID, ResultCode result) : base(messageID, sessionID, result)
        {
        }

        /// <summary>
        /// Leaves every value to RcRespMsg's parameterless constructor.
        /// </summary>
        public SetTsFileResp() : base()
        {
        }
    }//class SetTsFileResp

    //현 화면의 재생 tsfile 의 탐색 Position Change
    public class SetTsFilePositionResp : RcRespMsg
    {
        /// <summary>
        /// Follows the same three constructors as SetTsFileResp; only the type differs.
        /// </summary>
        public SetTsFilePositionResp(RcReqMsg reqMsg, ResultCode result) : base(reqMsg, result)
        {
        }
        public SetTsFilePositionResp(long messageID, int sessionID, ResultCode result) : base(messageID, sessionID, result)
        {
        }

        public SetTsFilePositionResp() : base()
        {
        }
    }//class SetTsFilePositionResp

    //현 화면의 재생 tsfile 의 Rate Change
    public class SetTsFileRateResp : RcRespMsg
    {
        /// <summary>
        /// Follows the same pattern, so a new reply type needs only these three forwarding
        /// constructors.
        /// </summary>
        public SetTsFileRateResp(RcReqMsg reqMsg, ResultCode result) : base(reqMsg, result)
        {
        }
        public SetTsFileRateResp(long messageID, int sessionID, ResultCode result) : base(messageID, sessionID, result)
        {
        }

        public SetTsFileRateResp() : base()
        {
        }
    }//class SetTsFileRateResp

}//namespace
