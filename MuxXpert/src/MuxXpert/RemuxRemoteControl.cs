/*
 * Exposes the remux application to remote control over TCP. StartRemoteControl registers this
 * object as the message handler of a TcpServerConnection, and StopRemoteControl stops and releases
 * that server. Each incoming request name is tried first as a common application message and then
 * as a file-player message. Common requests are answered here, while file-player requests are
 * converted and passed to RemuxMain together with a target file-input index. Any conversion or
 * handling failure becomes a generic response rebuilt from the raw XML, carrying the failing
 * result code.
 */
using System;
using System.Runtime;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Net;
using System.Security.Permissions;
using RemoteControl;
using Logger;

namespace MuxXpert
{
    public class RemuxRemoteControl : IHandleRmcMsg, IDisposable
    {
        private TcpServerConnection m_RmcTcpIpConn;

        private RemuxMain m_RemuxMain;

        private LogHandlerType m_gDebugLogHandler;

        private LogHandlerType m_gEventLogHandler;

        private int m_iLogLevel;

        private CLogging m_gLogging;

        /// <summary>
        /// Builds its own CLogging from the two handlers and the level, so that start and stop can
        /// report to the event log.
        /// </summary>
        public RemuxRemoteControl(LogHandlerType sendEventLog, LogHandlerType sendDebugLog, int logLevel, RemuxMain remuxMain)
        {
            m_gLogging = new CLogging(sendEventLog, sendDebugLog, logLevel);
            m_gDebugLogHandler = sendDebugLog;
            m_gEventLogHandler = sendEventLog;
            m_iLogLevel = logLevel;
            m_RemuxMain = remuxMain;
        }

        private void Finalizer()
        {
            StopRemoteControl();
        }

        private void dtor()
        {
            StopRemoteControl();
        }

        /// <summary>
        /// Returns false for a name that matches neither message family, leaving respMsg untouched;
        /// otherwise it returns whatever the matching handler returns.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool HandleRmcMsg(string reqMsgName, string xmlText, ref RcRespMsg respMsg)
        {
            bool bIsStopping = false;
            RcFilePlayerMsg filePlayerMsg = default(RcFilePlayerMsg);
            RcAppCommonMsg commonMsg = default(RcAppCommonMsg);
            if (RcAppCommonMsgConversion.ToEnum(reqMsgName, ref commonMsg))
            {
                bIsStopping = HandleCommonMsg(commonMsg, xmlText, ref respMsg);
            }
            else if (RcFilePlayerMsgConversion.ToEnum(reqMsgName, ref filePlayerMsg))
            {
                bIsStopping = HandleFilePlayerMsg(filePlayerMsg, xmlText, ref respMsg);
            }
            return bIsStopping;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool HandleCommonMsg(RcAppCommonMsg msg, string xmlText, ref RcRespMsg respMsg)
        {
            RcReqMsg reqMsg = null;
            bool bIsStopping = false;
            // reqMsg is used only when code succeeds, and the same code is then passed into the
            // success response.
            ResultCode code = RcAppCommonMsgConversion.ToReqMsg(msg, xmlText, ref reqMsg);
            if (!ResultCodeCheck.Succeeded(code))
            {
                // The typed request could not be built, so a plain RcReqMsg parsed from the same
                // XML is used to build an error response carrying code.
                RcReqMsg errReqMsg = new RcReqMsg();
                errReqMsg.ParseXml(xmlText);
                respMsg = new RcRespMsg(errReqMsg, code);
                GC.KeepAlive(this);
                // A failed conversion returns true, while a handled common request returns false.
                return true;
            }

            // Only GetRemoteAppInfoReq gets a reply here; any other common message leaves respMsg
            // as the caller passed it.
            switch (msg)
            {
                case RcAppCommonMsg.GetRemoteAppInfoReq:
                    {
                        int iMajorVersion = 0;
                        int iMinorVersion = 0;
                        int iBugFixVersion = 0;
                        int iBuildNumber = 0;

                        string gsDescription = null;
                        string gsBuildDateTime = null;

                        // The six locals are passed by reference to the static GetAppInfo, not to
                        // the m_RemuxMain instance.
                        RemuxMain.GetAppInfo(ref gsDescription, ref gsBuildDateTime, ref iMajorVersion, ref iMinorVersion, ref iBugFixVersion, ref iBuildNumber);

                        RemoteAppInfo remoteAppInfo = new RemoteAppInfo();
                        remoteAppInfo.RemoteAppName = RemoteAppName.eMuxXpert;
                        remoteAppInfo.MajorVersion = iMajorVersion;
                        remoteAppInfo.MinorVersion = iMinorVersion;
                        remoteAppInfo.BugFixVersion = iBugFixVersion;
                        remoteAppInfo.BuildNumber = iBuildNumber;

                        respMsg = new GetRemoteAppInfoResp(reqMsg, code, remoteAppInfo);
                        break;
                    }
            }

            GC.KeepAlive(this);

            return bIsStopping;
        }
        
        [return: MarshalAs(UnmanagedType.U1)]
        private bool HandleFilePlayerMsg(RcFilePlayerMsg msg, string xmlText, ref RcRespMsg respMsg)
        {
            ResultCode code;
            // Stays -1 until ToReqMsg sets the file-input index for the request, and it is used
            // only when conversion succeeds.
            int iFileInIndex = -1;

            RcReqMsg reqMsg = null;
            code = RcFilePlayerMsgConversion.ToReqMsg(msg, xmlText, ref reqMsg, ref iFileInIndex);
            if (ResultCodeCheck.Succeeded(code))
            {
                // The handler's returned code replaces the conversion code, so a failure from
                // either step reaches the error path below.
                code = m_RemuxMain.TsFileInHandleRmcMsg(iFileInIndex, msg, reqMsg, code, ref respMsg);
            }
        
            if (!ResultCodeCheck.Succeeded(code))
            {
                RcReqMsg redReqMsg = new RcReqMsg();
                redReqMsg.ParseXml(xmlText);
                respMsg = new RcRespMsg(redReqMsg, code);
            }

            GC.KeepAlive(this);

            // Unlike HandleCommonMsg, this returns true for success and failure alike.
            return true;
        }

        public void StartRemoteControl(int ipPortNr)
        {
            MsgHandler msgHandler = new MsgHandler();
            msgHandler.AddMsgHandler(this);
            m_RmcTcpIpConn = new TcpServerConnection(msgHandler);
            // IPAddress.Any makes the server accept connections on every local interface at
            // ipPortNr.
            m_RmcTcpIpConn.StartServer(IPAddress.Any, ipPortNr);
            CLogging logging = m_gLogging;
            if (logging != null)
            {
                logging.EventLog("Remote control enabled");
            }
            GC.KeepAlive(this);
        }

        public void StopRemoteControl()
        {
            // After the first call, which stops the server and logs the message, repeated calls do
            // nothing. A call made before StartRemoteControl does nothing as well.
            TcpServerConnection tcpConn = m_RmcTcpIpConn;
            if (tcpConn != null)
            {
                tcpConn.StopServer();
                m_RmcTcpIpConn = null;
                CLogging logging = m_gLogging;

                if (logging != null)
                {
                    logging.EventLog("Remote control disabled");
                }
            }
            GC.KeepAlive(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool isDisposing)
        {
            if (isDisposing)
            {
                StopRemoteControl();
            }
            else
            {
                StopRemoteControl();
            }
        }

        /// <summary>
        /// Public disposal stops the server and suppresses finalization. GC.KeepAlive keeps the
        /// instance reachable until these calls finish.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }

}
