/*
 * Tests the remote-control protocol end to end over loopback TCP, and the builder that cuts that
 * protocol's frames out of a byte stream. Each frame is a six-byte header, two 255 marker bytes
 * and then a big-endian length, followed by that many bytes of UTF-8 XML. Send and Receive write
 * and read one frame, and Exchange pairs them into one request and its parsed reply. The TCP test
 * runs its steps in a fixed order on one connection: open a session, ask for the app info, provoke
 * errors, close the session and stop the server.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using RemoteControl;
using Xunit;

public class RemoteControlTests
{
    static void Send(NetworkStream stream, string xml)
    {
        byte[] data = Encoding.UTF8.GetBytes(xml);
        // The length goes big-endian into the last two header bytes with the two before them zero,
        // so Receive's four-byte length reads it back. A 300-byte body, for example, gives 1 and
        // 44.
        stream.Write(new byte[] { 255, 255, 0, 0, (byte)(data.Length >> 8), (byte)data.Length }, 0, 6);
        stream.Write(data, 0, data.Length);
    }

    static void ReadFully(NetworkStream stream, byte[] buf)
    {
        // A Read may return fewer bytes than asked for, so this keeps reading until the buffer is
        // full.
        for (int got = 0; got < buf.Length; )
            got += stream.Read(buf, got, buf.Length - got);
    }

    static string Receive(NetworkStream stream)
    {
        byte[] header = new byte[6];
        ReadFully(stream, header);
        Assert.Equal(255, header[0]);
        Assert.Equal(255, header[1]);
        // The four bytes after the markers are a big-endian length: 0, 0, 1, 44 gives 300.
        byte[] data = new byte[(header[2] << 24) | (header[3] << 16) | (header[4] << 8) | header[5]];
        ReadFully(stream, data);
        return Encoding.UTF8.GetString(data);
    }

    /// <summary>
    /// Error replies are parsed as the base RcRespMsg, since only their result code is checked.
    /// </summary>
    static T Exchange<T>(NetworkStream stream, string xml) where T : RcRespMsg, new()
    {
        Send(stream, xml);
        T resp = new T();
        resp.ParseXml(Receive(stream));
        return resp;
    }

    [Fact]
    public void ClientOpensSessionAsksAppInfoAndClosesOverTcp()
    {
        // Binding to port 0 lets the system pick a free port, which is then released for the
        // server to use.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        // The program's remote control, as RemuxMainForm starts it once the handlers run
        var rmc = new MuxXpert.RemuxRemoteControl(null, null, 0, null);
        rmc.StartRemoteControl(port);
        TcpClient client = new TcpClient();
        // A refused connect is retried 100 ms apart, and the 51st refusal is rethrown.
        for (int i = 0; !client.Connected; i++)
        {
            try { client.Connect(IPAddress.Loopback, port); }
            catch (SocketException) { if (i == 50) throw; Thread.Sleep(100); }
        }
        NetworkStream stream = client.GetStream();

        SessionOpenResp open = Exchange<SessionOpenResp>(stream, new SessionOpenReq(7, 0).ToXml());
        Assert.Equal(ResultCode.Success, open.Result);
        // The reply carries the request's message ID back.
        Assert.Equal(7, open.MessageID);
        int sessionId = open.SessionID;

        GetRemoteAppInfoResp info = Exchange<GetRemoteAppInfoResp>(stream, new GetRemoteAppInfoReq(8, sessionId).ToXml());
        Assert.Equal(ResultCode.Success, info.Result);
        Assert.Equal(RemoteAppName.eMuxXpert, info.RemoteAppInfo.RemoteAppName);
        Assert.Equal(typeof(MuxXpert.RemuxMain).Assembly.GetName().Version.Major, info.RemoteAppInfo.MajorVersion);

        // A session ID other than the one just opened is refused.
        RcRespMsg wrongId = Exchange<RcRespMsg>(stream, new GetRemoteAppInfoReq(9, sessionId + 1).ToXml());
        Assert.Equal(ResultCode.SessionIdInvalid, wrongId.Result);

        // Truncated XML is answered with a result code and does not drop the connection, as the
        // next exchange on the same stream shows.
        Assert.Equal(ResultCode.FormatError, Exchange<RcRespMsg>(stream, "<GetRemoteAppInfoReq MessageID=").Result);
        Assert.Equal(ResultCode.OperationNotSupported,
            Exchange<RcRespMsg>(stream, "<NoSuchReq MessageID=\"10\" SessionID=\"" + sessionId + "\" />").Result);

        SessionOpenResp close = Exchange<SessionOpenResp>(stream, new SessionCloseReq(11, sessionId).ToXml());
        Assert.Equal(ResultCode.Success, close.Result);
        Assert.Equal(ResultCode.SessionNotOpen,
            Exchange<RcRespMsg>(stream, new GetRemoteAppInfoReq(12, sessionId).ToXml()).Result);

        // Stopping the server ends the client's connection.
        rmc.StopRemoteControl();
        // A Read returning 0 means the server closed its end.
        Assert.Equal(0, stream.Read(new byte[1], 0, 1));
        client.Close();

        // Stopped right after a start, as a settings change can do, the server does not go on listening.
        var server = new TcpServerConnection(null);
        // The 500 ms wait gives a listener that was wrongly left open time to start before the
        // connect must be refused.
        server.StartServer(IPAddress.Any, port);
        server.StopServer();
        Thread.Sleep(500);
        Assert.Throws<SocketException>(() => new TcpClient().Connect(IPAddress.Loopback, port));
    }

    [Fact]
    public void MsgBuilderJoinsSplitMessagesAndSeparatesJoinedOnes()
    {
        // A single frame: the six-byte header with length 3, then the body "abc".
        byte[] frame = { 255, 255, 0, 0, 0, 3, (byte)'a', (byte)'b', (byte)'c' };
        MsgBuilder builder = new MsgBuilder();
        byte[] msg = null;
        int offset = 0;
        // Only 4 of its 9 bytes are fed in: no message comes out, yet all 4 are consumed and the
        // builder keeps the partial header.
        builder.Build(frame, 4, ref offset, ref msg);
        Assert.Null(msg);
        Assert.Equal(4, offset);
        byte[] rest = new byte[5];
        Array.Copy(frame, 4, rest, 0, 5);
        offset = 0;
        builder.Build(rest, 5, ref offset, ref msg);
        Assert.Equal("abc", Encoding.ASCII.GetString(msg));

        // Two frames back to back, with the second body's last byte changed to 'x' so the two can
        // be told apart.
        byte[] two = new byte[18];
        frame.CopyTo(two, 0);
        frame.CopyTo(two, 9);
        two[17] = (byte)'x';
        offset = 0;
        // Each call gives back one message and leaves offset at its end, 9, so the next call picks
        // up from there and ends at 18.
        builder.Build(two, two.Length, ref offset, ref msg);
        Assert.Equal("abc", Encoding.ASCII.GetString(msg));
        Assert.Equal(9, offset);
        builder.Build(two, two.Length, ref offset, ref msg);
        Assert.Equal("abx", Encoding.ASCII.GetString(msg));
        Assert.Equal(18, offset);
    }
}
