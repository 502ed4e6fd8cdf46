/*
 * Tracks remote-control sessions by integer ID and turns each incoming UTF-8 XML request into a
 * UTF-8 XML response. A caller first gets an ID from CreateSession, then passes raw request bytes
 * with that ID to HandleRmcMsg. HandleRmcMsg parses the request, lets HandleRcSessionMsg open or
 * close the session, and otherwise forwards the request to the registered IHandleRmcMsg handlers,
 * but only once the session is open. The session table, the ID counter and the open count are
 * shared state changed under one lock object, and RemoveSession drops an ID when the caller is
 * done with it.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System;

namespace RemoteControl
{
    // NOT_PUBLISHED
    public class MsgHandler
    {
        /// <summary>
        /// Last issued session ID; it starts at 123456789 and is pre-incremented, so the first
        /// CreateSession returns 123456790 and the next returns 123456791.
        /// </summary>
        int m_SessionId;
        /// <summary>
        /// State of every known session ID; an ID missing here was never created or has been
        /// removed, and session messages for it get error responses.
        /// </summary>
        Dictionary<int, SessionState> m_Sessions;
        /// <summary>
        /// Guards m_Sessions, m_SessionId and m_NumOpen. HandleRmcMsg holds it while calling
        /// HandleRcSessionMsg, which locks it again; Monitor locks are reentrant on the same
        /// thread, so this does not block.
        /// </summary>
        object m_Lock = new object();

        /// <summary>
        /// Registered IHandleRmcMsg handlers, tried in the order they were added.
        /// </summary>
        private ArrayList m_MsgHandlers;
        /// <summary>
        /// Number of sessions in the Open state; raised only on a change to Open and lowered when
        /// an Open session is closed or removed.
        /// </summary>
        private int m_NumOpen;

        public MsgHandler()
        {
            m_SessionId = 123456789;
            m_Sessions = new Dictionary<int, SessionState>();
            m_NumOpen = 0;
            m_MsgHandlers = new ArrayList();
        }

        /// <summary>
        /// Registers the new ID as Created; the session must still be opened with a SessionOpenReq
        /// before other requests are served. Returning m_SessionId gives the same value as id
        /// because both reads happen inside the lock.
        /// </summary>
        public int CreateSession()
        {
            lock (m_Lock)
            {
                int id = ++m_SessionId;
                m_Sessions.Add(id, SessionState.Created);
                GC.KeepAlive(this);
                return m_SessionId;
            }
        }

        public void RemoveSession(int id)
        {
            lock (m_Lock)
            {
                SessionState val = SessionState.Created;
                // Unknown IDs are ignored, so removing an ID twice is harmless; the count drops
                // only if the removed session was Open, which keeps m_NumOpen equal to the number
                // of Open entries.
                if (!m_Sessions.TryGetValue(id, out val))
                {
                    return;
                }
                m_Sessions.Remove(id);
                if (val != SessionState.Open)
                {
                    return;
                }
                m_NumOpen--;
            }
        }

        public void AddMsgHandler(IHandleRmcMsg msgHandler)
        {
            m_MsgHandlers.Add(msgHandler);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Writes a response into outDataMsg even for malformed input. The whole decode, dispatch
        /// and encode sequence runs under the lock, so through this method requests from different
        /// sessions are handled one at a time.
        /// </summary>
        public void HandleRmcMsg(int id, byte[] inDataMsg, ref byte[] outDataMsg)
        {
            lock (m_Lock)
            {
                RcRespMsg respMsg = null;

                string xmlText = System.Text.Encoding.UTF8.GetString(inDataMsg);
                respMsg = null;
                RcReqMsg reqMsg = new RcReqMsg();
                // Only the element name and the common MessageID and SessionID attributes are read
                // here; the code that handles the request reparses xmlText for its own fields.
                ResultCode res = reqMsg.ParseXml(xmlText);
                if (res != ResultCode.Success && res != ResultCode.SuccessParsSkipped)
                {
                    // A message ID of -1 marks a request whose own ID could not be read; the
                    // connection's id is echoed instead of the request's SessionID.
                    respMsg = new RcRespMsg(-1, id, res);
                }
                else
                {
                    string reqMsgName = reqMsg.GetMsgName();
                    // Open and close requests are served before the open-session check, so they
                    // work on a session that is not yet open. HandleRcSessionMsg returns false
                    // only when the element name is not an RcSessionMsg member.
                    bool used = HandleRcSessionMsg(id, reqMsgName, xmlText, ref respMsg);

                    // prepare response message
                    if (!used)
                    {
                        // check if session was opened
                        SessionState sessionState = SessionState.Created;
                        if (!m_Sessions.TryGetValue(id, out sessionState) ||
                            sessionState != SessionState.Open)
                        {
                            used = true;
                            respMsg = new RcRespMsg(reqMsg, ResultCode.SessionNotOpen);
                        }
                        // Checked after the open test, so when both checks fail the response
                        // reports SessionIdInvalid. Example: connection 123456790 is open but the
                        // XML carries SessionID 5, so the request never reaches a handler.
                        if (id != reqMsg.SessionID)
                        {
                            used = true;
                            respMsg = new RcRespMsg(reqMsg, ResultCode.SessionIdInvalid);
                        }
                        if (!used)
                        {
                            int i = 0;
                            // Stops at the first handler that returns true; if none does, respMsg
                            // keeps whatever the handlers assigned, which may be null.
                            while (i < m_MsgHandlers.Count)
                            {
                                used = ((IHandleRmcMsg)m_MsgHandlers[i]).HandleRmcMsg(reqMsgName, xmlText, ref respMsg);
                                i++;
                                if (used)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                // Covers requests no handler answered, a claimed request whose handler left
                // respMsg null, and any RcSessionMsg name that falls into the default branch
                // below.
                if (respMsg == null)
                {
                    respMsg = new RcRespMsg(reqMsg, ResultCode.OperationNotSupported);
                }
                outDataMsg = System.Text.Encoding.UTF8.GetBytes(respMsg.ToXml());
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Enum.Parse is case-sensitive and throws ArgumentException for a name that is not an
        /// RcSessionMsg member, which routes the request to the general handlers. Every name that
        /// does parse counts as consumed, even one that hits the default branch and leaves respMsg
        /// unchanged.
        /// </summary>
        public bool HandleRcSessionMsg(int id, String reqMsgName, String xmlText,
            ref RcRespMsg respMsg)
        {
            lock( m_Lock )
            {
                RcSessionMsg sessionMsg = RcSessionMsg.SessionOpenReq;
                try
                {
                    sessionMsg = (RcSessionMsg)Enum.Parse(typeof(RcSessionMsg), reqMsgName);
                }
                catch (ArgumentException)
                {
                    GC.KeepAlive(this);
                    return false;
                }

                switch (sessionMsg)
                {
                    case RcSessionMsg.SessionOpenReq:
                        {
                            SessionOpenReq reqMsg = new SessionOpenReq();
                            ResultCode ret = reqMsg.ParseXml(xmlText);
                            if (ret != ResultCode.Success && ret != ResultCode.SuccessParsSkipped)
                            {
                                // If parsing fails partway, reqMsg.MessageID holds whatever was
                                // read before the failure, which is 0 for a freshly constructed
                                // request.
                                respMsg = new RcRespMsg(reqMsg.MessageID, id, ret);
                            }
                            else
                            {
                                SessionState state = SessionState.Created;
                                // State is keyed by the connection id, not by the SessionID inside
                                // the XML. Created and Closed sessions can both be opened, so
                                // open, close, open again all succeed; a second open while the
                                // session is already Open answers SessionOpenError.
                                if (m_Sessions.TryGetValue(id, out state))
                                {
                                    if (state != SessionState.Open)
                                    {
                                        m_Sessions[id] = SessionState.Open;
                                        m_NumOpen++;
                                         
                                        ret = ResultCode.Success;
                                    }
                                    else
                                    {
                                        ret = ResultCode.SessionOpenError;
                                    }
                                    respMsg = new SessionOpenResp(reqMsg.MessageID, id, ret);

                                }
                                else
                                {
                                    // An ID that was never created, or was already removed, cannot
                                    // be opened.
                                    respMsg = new SessionOpenResp(reqMsg.MessageID, id, ResultCode.SessionOpenError);
                                }
                            }
                            break;
                        }
                    case RcSessionMsg.SessionCloseReq:
                        {
                            SessionCloseReq reqMsg = new SessionCloseReq();
                            ResultCode ret = reqMsg.ParseXml(xmlText);
                            if (ret != ResultCode.Success && ret != ResultCode.SuccessParsSkipped)
                            {
                                respMsg = new RcRespMsg(reqMsg.MessageID, id, ret);
                            }
                            else
                            {
                                SessionState state = SessionState.Created;
                                // Closing a Created or already Closed session still succeeds and
                                // marks it Closed; only closing an Open session lowers the count.
                                if (m_Sessions.TryGetValue(id, out state))
                                {
                                    if (state == SessionState.Open)
                                    {
                                        m_NumOpen--;
                                    }
                                    m_Sessions[id] = SessionState.Closed;
                                    respMsg = new SessionOpenResp(reqMsg.MessageID, id, ResultCode.Success);
                                }
                                else
                                {
                                    respMsg = new SessionOpenResp(reqMsg.MessageID, id, ResultCode.SessionNotOpen);
                                }
                            }
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }

                GC.KeepAlive(this);
                return true;
            }
        }
	}
}
