/*
 * Runs a TCP server for remote control messages. A background listen thread accepts clients and
 * gives each one its own background thread. That thread opens a session on the message handler,
 * reassembles messages from the byte stream with MsgBuilder, passes each to HandleRmcMsg and sends
 * any reply behind a length header. m_ThreadArray and m_ClientArray, guarded by m_Lock, record the
 * live serving threads and clients. StopServer uses them to close the clients, wait up to a second
 * for the threads to finish, then abort the rest and stop the listener.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Permissions;
using System.Threading;

using System.Diagnostics;

namespace RemoteControl
{
	/// <summary>
	/// Summary description for TcpServerConnection.
	/// </summary>
    // NOT_PUBLISHED
	public class TcpServerConnection : IDisposable
	{
        /// <summary>
        /// Guards both lists, the stop flag, m_WaitingAllStopped and the creation of the listener.
        /// </summary>
        private object m_Lock = new object();

        private ArrayList m_ThreadArray;
        private ArrayList m_ClientArray;
        private MsgHandler m_MsgHandler;
        private Thread m_ListenThread;
        private TcpListener m_TcpListener;
        private int m_DefaultSendTimeout;
        private IPAddress m_IpAddress;
        private int m_PortNr;
        /// <summary>
        /// Set by StopServer once it has a client to close; it tells the last serving thread to
        /// finish that it must release m_AllStopped.
        /// </summary>
        private bool m_WaitingAllStopped;
        /// <summary>
        /// Created with count 0 and maximum 1, so WaitOne blocks until a serving thread releases it
        /// or the timeout passes.
        /// </summary>
        private Semaphore m_AllStopped;
        private bool m_StopRequested;

		public TcpServerConnection(MsgHandler msgHandler)
		{
			m_MsgHandler = msgHandler;
		}

        /// <summary>
        /// IDisposable
        /// </summary>
        protected virtual void Dispose(bool afDisposing)
        {
            // On Dispose the server is stopped only if StartServer ran; the finalizer path calls
            // StopServer in every case.
            if (afDisposing)
            {
                if (m_ListenThread != null)
                {
                    StopServer();
                }
            }
            else
            {
                StopServer();
            }
        }

        /// <summary>
        /// IDisposable
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // KeepAlive keeps the object reachable, and so not finalizable, until Dispose has
            // finished.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// IDisposable
        /// </summary>
        ~TcpServerConnection()
        {
            Dispose(false);
        }

        /// <summary>
        /// Server logic
        /// </summary>
		public ResultCode StartServer(IPAddress ipAddress, int portNr)
		{
            // Each start creates fresh lists, flags and semaphore.
            m_ThreadArray = new ArrayList();
            m_ClientArray = new ArrayList();
			m_TcpListener = null;
            m_WaitingAllStopped = false;
            m_StopRequested = false;
            m_AllStopped = new Semaphore(0, 1);
            m_IpAddress = ipAddress;
            m_PortNr = portNr;
            // Send timeout in milliseconds, applied to each client socket in ServeClient.
            m_DefaultSendTimeout = 1000;
            m_ListenThread = new Thread(new ThreadStart(StartListen));
            m_ListenThread.IsBackground = true;     // closing the program ends it
			// Returns Success without waiting; the listener is bound on the listen thread, and a
			// failure there is only traced.
			m_ListenThread.Start();
            GC.KeepAlive(this);
			return ResultCode.Success;
		}

        /// <summary>
        /// Server logic
        /// </summary>
        public ResultCode StartServer(string name, int portNr)
        {
            IPAddress[] addrList = null;
            try
            {
                // Only the first resolved address is used; a SocketException from the lookup or an
                // empty list gives Failed.
                addrList = Dns.GetHostEntry(name).AddressList;
            }
            catch (SocketException exc)
            {
                System.Diagnostics.Trace.WriteLine("GetHostEntry failed; error: " + exc.Message);
                return ResultCode.Failed;
            }

            if (addrList != null && addrList.Length != 0)
            {
                return StartServer(addrList[0], portNr);
            }
            else
            {
                GC.KeepAlive(this);
                return ResultCode.Failed;
            }
        }

        /// <summary>
        /// Server logic
        /// </summary>
		public void StopServer()
		{
			try
			{
                lock (m_Lock)
                {
                    // Set under the lock so that a StartListen that has not yet created its
                    // listener returns instead of opening one.
                    m_StopRequested = true;
                }
                // With no listener yet, there are no clients or threads to stop.
                if (m_TcpListener != null)
                {
                    lock (m_Lock)
                    {
                        int numClosed = 0;
                        foreach (TcpClient clientTmp in m_ClientArray)
                        {
                            numClosed++;
                            // Set only when there is at least one client. With no clients nothing
                            // releases m_AllStopped, and the wait below runs the full second.
                            m_WaitingAllStopped = true;
                            try
                            {
                                if (clientTmp.Client != null)
                                {
                                    // Closing the socket makes the serving thread's blocked Read
                                    // return or throw, so that thread leaves its loop and
                                    // unregisters.
                                    clientTmp.Client.Shutdown(SocketShutdown.Both);
                                    clientTmp.Client.Close();
                                }
                            }
                            catch (SocketException)
                            {
                                System.Diagnostics.Trace.WriteLine("Client socket already closed");
                            }
                            catch (ObjectDisposedException)
                            {
                                System.Diagnostics.Trace.WriteLine("Client socket already closed");
                            }
                            clientTmp.Close();
                        }

                        // The lock is released during the wait because each finishing ServeClient
                        // must take m_Lock to unregister and release m_AllStopped. It is taken
                        // again afterwards so the enclosing lock statement's exit stays balanced.
                        Monitor.Exit(m_Lock);
                        m_AllStopped.WaitOne(1000);
                        Monitor.Enter(m_Lock);

                        // Threads still listed after the wait are aborted, then both lists are
                        // cleared.
                        int numAborted = 0;
                        foreach (Thread threadTmp in m_ThreadArray)
                        {
                            numAborted++;
                            threadTmp.Abort();
                        }
                        System.Diagnostics.Trace.WriteLine("link closed: " + numClosed.ToString() + 
                            "threads aborted: " + numAborted.ToString());
                        m_ThreadArray.Clear();
                        m_ClientArray.Clear();
                        m_ListenThread.Abort();
                        m_TcpListener.Stop();
                    }
                }
			}
			catch (SocketException)
			{
				System.Diagnostics.Trace.WriteLine("Error while stopping server!");
			}
			m_TcpListener = null;
		}

        private void StartListen()
        {
            try
            {
                lock (m_Lock)
                {
                    // If a stop was requested before this point, no listener is created.
                    if (m_StopRequested)
                    {
                        return;
                    }
                    m_TcpListener = new TcpListener(new IPEndPoint(m_IpAddress, m_PortNr));
                    m_TcpListener.Start();
                }
                // The loop ends only through an exception; a SocketException is traced.
                while (true)
                {
                    Thread thread = new Thread(new ParameterizedThreadStart(ServeClient));
                    thread.IsBackground = true;     // closing the program ends it
                    // Blocks until a client connects, then starts the thread created above with
                    // that client.
                    TcpClient client = m_TcpListener.AcceptTcpClient();
                    thread.Start(client);
                }
            }
            catch (SocketException)
            {
                System.Diagnostics.Trace.WriteLine("Listener Socket Error!");
            }

            GC.KeepAlive(this);
        }

        private void ServeClient(Object obj)
        {
            int sessionId;
            MsgHandler msgHandler;
            TcpClient client = (TcpClient)obj;
            NetworkStream stream = client.GetStream();
            byte[] inDataMsg = null;
            byte[] outDataMsg = null;
            lock (m_Lock)
            {
                // Registered before any reading, so StopServer can close this client and find this
                // thread.
                m_ThreadArray.Add(Thread.CurrentThread);
                m_ClientArray.Add(client);
            }

            System.Diagnostics.Trace.WriteLine("Connected!");
            // msgBuilder lives across reads, and Build is called until offset reaches read, so one
            // read may hold parts of several messages.
            byte[] data = new byte[10 * 1024];
            msgHandler = m_MsgHandler;
            sessionId = 0;
            if (msgHandler != null)
            {
                // One session per connection; sessionId stays 0 when there is no handler.
                sessionId = msgHandler.CreateSession();
            }
            if (client.Connected)
            {
                try
                {
                    client.SendTimeout = m_DefaultSendTimeout;  // abort thread if too much delay
                    MsgBuilder msgBuilder = new MsgBuilder();
                    ResultCode ret = ResultCode.Success;
                    while (true)
                    {
                        int read = stream.Read(data, 0, data.Length);
                        // Zero bytes means the peer closed the connection. A failed Send also ends
                        // the loop, but only at the next read.
                        if (read == 0 || ret != ResultCode.Success) // Client disconnected
                        {
                            break;
                        }
                        int offset = 0;
                        inDataMsg = null;
                        while (offset < read)
                        {
                            // Build takes bytes from offset up to read and moves offset on; the
                            // inner loop depends on it advancing. When Build leaves inDataMsg
                            // non-null, that message is handled.
                            msgBuilder.Build(data, read, ref offset, ref inDataMsg);
                            if (inDataMsg != null)
                            {
                                outDataMsg = null;
                                // The field is copied to a local each time, so the null check and
                                // the call use the same reference.
                                msgHandler = m_MsgHandler;
                                if (msgHandler != null)
                                {
                                    msgHandler.HandleRmcMsg(sessionId, inDataMsg, ref outDataMsg);
                                }
                                // After one send failure, no further replies go out on this
                                // connection.
                                if (outDataMsg != null && ret == ResultCode.Success)
                                {
                                    ret = Send(stream, outDataMsg);
                                }
                            }
                        }
                    }
                    System.Diagnostics.Trace.WriteLine("Socket Closed!");
                }
                catch (SocketException)
                {
                    System.Diagnostics.Trace.WriteLine("Socket Error!");
                }
                catch (IOException)
                {
                    System.Diagnostics.Trace.WriteLine("IO Error!");
                }
                catch (Exception exc)
                {
                    System.Diagnostics.Trace.WriteLine("Unknown Error: " + exc.Message + "\n" + exc.StackTrace.ToString());
                }
                // However the loop ended, the session is removed and the stream and client are
                // closed.
                msgHandler = m_MsgHandler;
                if (msgHandler != null)
                {
                    msgHandler.RemoveSession(sessionId);
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine("No message handler!");
                }

                stream.Close();
                client.Close();
                lock (m_Lock)
                {
                    m_ThreadArray.Remove(Thread.CurrentThread);
                    m_ClientArray.Remove(client);
                    // If StopServer is waiting, the last thread to leave wakes it.
                    if (m_WaitingAllStopped && 0 == m_ThreadArray.Count)
                    {
                        m_AllStopped.Release();
                    }
                }
            }
            System.Diagnostics.Trace.WriteLine("Stop serving client!");
            GC.KeepAlive(this);
        }


        private ResultCode Send(NetworkStream stream, byte[] data)
        {
            if (data != null)
            {
                // Frame header: two 255 bytes, then the payload length as a 32-bit big-endian
                // value. For example, a 300-byte reply is preceded by 255, 255, 0, 0, 1, 44.
                byte[] tmpBuf = new Byte[6];
                tmpBuf[0] = 255;
                tmpBuf[1] = 255;
                tmpBuf[2] = (byte)(data.Length >> 24);
                tmpBuf[3] = (byte)(data.Length >> 16);
                tmpBuf[4] = (byte)(data.Length >> 8);
                tmpBuf[5] = (byte)(data.Length);
                try
                {
                    stream.Write(tmpBuf, 0, tmpBuf.Length);
                    stream.Write(data, 0, data.Length);
                    stream.Flush();
                }
                catch (Exception)
                {
                    // Any write failure becomes ConnectionError, after which ServeClient sends
                    // nothing more.
                    return ResultCode.ConnectionError;
                }
            }
            GC.KeepAlive(this);
            return ResultCode.Success;
        }
	}
}
