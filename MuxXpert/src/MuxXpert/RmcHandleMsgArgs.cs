using RemoteControl;
using System.Runtime.InteropServices;

namespace MuxXpert
{
/// <summary>The arguments supplied to the HandleMsg_() method</summary>
internal class RmcHandleMsgArgs
{
    private RcFilePlayerMsg m_Msg;
    private RcReqMsg m_rcReqMsg;
    private ResultCode m_ParseResult;
    private RcRespMsg m_rcRespMsg;
    private bool m_Handled;
    /// <summary>The message to handle</summary>
    public RcFilePlayerMsg Msg
    {
        get { return m_Msg; }
        set { m_Msg = value; }
    }

    /// <summary>The request message (if Msg is of type RcFilePlayerMsg.etRequest)</summary>
    public RcReqMsg ReqMsg
    {
        get { return m_rcReqMsg; }
        set { m_rcReqMsg = value; }
    }

    /// <summary>Result of parsing Msg</summary>
    public ResultCode ParseResult
    {
        get { return m_ParseResult; }
        set { m_ParseResult = value; }
    }

    /// <summary>The response message</summary>
    public RcRespMsg RespMsg
    {
        get { return m_rcRespMsg; }
        set { m_rcRespMsg = value; }
    }

    /// <summary>True if the message was handled</summary>
    public bool Handled
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return m_Handled; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { m_Handled = value; }
    }
};
}
