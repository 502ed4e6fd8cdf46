using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GarleRio.Mux.CommonTypes;
using RemoteControl;
using Xunit;

public class RemoteControlTests
{
    static void Send(NetworkStream stream, string xml)
    {
        byte[] data = Encoding.UTF8.GetBytes(xml);
        stream.Write(new byte[] { 255, 255, 0, 0, (byte)(data.Length >> 8), (byte)data.Length }, 0, 6);
        stream.Write(data, 0, data.Length);
    }

    static void ReadFully(NetworkStream stream, byte[] buf)
    {
        for (int got = 0; got < buf.Length; )
            got += stream.Read(buf, got, buf.Length - got);
    }

    static string Receive(NetworkStream stream)
    {
        byte[] header = new byte[6];
        ReadFully(stream, header);
        Assert.Equal(255, header[0]);
        Assert.Equal(255, header[1]);
        byte[] data = new byte[(header[2] << 24) | (header[3] << 16) | (header[4] << 8) | header[5]];
        ReadFully(stream, data);
        return Encoding.UTF8.GetString(data);
    }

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
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        // The program's remote control, as RemuxMainForm starts it once the handlers run
        var rmc = new MuxXpert.RemuxRemoteControl(null, null, 0, null);
        rmc.StartRemoteControl(port);
        TcpClient client = new TcpClient();
        for (int i = 0; !client.Connected; i++)
        {
            try { client.Connect(IPAddress.Loopback, port); }
            catch (SocketException) { if (i == 50) throw; Thread.Sleep(100); }
        }
        NetworkStream stream = client.GetStream();

        SessionOpenResp open = Exchange<SessionOpenResp>(stream, new SessionOpenReq(7, 0).ToXml());
        Assert.Equal(ResultCode.Success, open.Result);
        Assert.Equal(7, open.MessageID);
        int sessionId = open.SessionID;

        GetRemoteAppInfoResp info = Exchange<GetRemoteAppInfoResp>(stream, new GetRemoteAppInfoReq(8, sessionId).ToXml());
        Assert.Equal(ResultCode.Success, info.Result);
        Assert.Equal(RemoteAppName.eMuxXpert, info.RemoteAppInfo.RemoteAppName);
        Assert.Equal(typeof(MuxXpert.RemuxMain).Assembly.GetName().Version.Major, info.RemoteAppInfo.MajorVersion);

        RcRespMsg wrongId = Exchange<RcRespMsg>(stream, new GetRemoteAppInfoReq(9, sessionId + 1).ToXml());
        Assert.Equal(ResultCode.SessionIdInvalid, wrongId.Result);

        Assert.Equal(ResultCode.FormatError, Exchange<RcRespMsg>(stream, "<GetRemoteAppInfoReq MessageID=").Result);
        Assert.Equal(ResultCode.OperationNotSupported,
            Exchange<RcRespMsg>(stream, "<NoSuchReq MessageID=\"10\" SessionID=\"" + sessionId + "\" />").Result);

        SessionOpenResp close = Exchange<SessionOpenResp>(stream, new SessionCloseReq(11, sessionId).ToXml());
        Assert.Equal(ResultCode.Success, close.Result);
        Assert.Equal(ResultCode.SessionNotOpen,
            Exchange<RcRespMsg>(stream, new GetRemoteAppInfoReq(12, sessionId).ToXml()).Result);

        // Stopping the server ends the client's connection.
        rmc.StopRemoteControl();
        Assert.Equal(0, stream.Read(new byte[1], 0, 1));
        client.Close();
    }

    [Fact]
    public void MsgBuilderJoinsSplitMessagesAndSeparatesJoinedOnes()
    {
        byte[] frame = { 255, 255, 0, 0, 0, 3, (byte)'a', (byte)'b', (byte)'c' };
        MsgBuilder builder = new MsgBuilder();
        byte[] msg = null;
        int offset = 0;
        builder.Build(frame, 4, ref offset, ref msg);
        Assert.Null(msg);
        Assert.Equal(4, offset);
        byte[] rest = new byte[5];
        Array.Copy(frame, 4, rest, 0, 5);
        offset = 0;
        builder.Build(rest, 5, ref offset, ref msg);
        Assert.Equal("abc", Encoding.ASCII.GetString(msg));

        byte[] two = new byte[18];
        frame.CopyTo(two, 0);
        frame.CopyTo(two, 9);
        two[17] = (byte)'x';
        offset = 0;
        builder.Build(two, two.Length, ref offset, ref msg);
        Assert.Equal("abc", Encoding.ASCII.GetString(msg));
        Assert.Equal(9, offset);
        builder.Build(two, two.Length, ref offset, ref msg);
        Assert.Equal("abx", Encoding.ASCII.GetString(msg));
        Assert.Equal(18, offset);
    }

    [Fact]
    public void SessionAndAppInfoMessagesRoundTrip()
    {
        RcReqMsg req = new RcReqMsg();
        Assert.Equal(ResultCode.Success, req.ParseXml(new SessionOpenReq(5, 42).ToXml()));
        Assert.Equal("SessionOpenReq", req.GetMsgName());
        Assert.Equal(5, req.MessageID);
        Assert.Equal(42, req.SessionID);
        Assert.Equal(ResultCode.FormatError, new RcReqMsg().ParseXml("<SessionOpenReq SessionID=\"1\" />"));

        GetRemoteAppInfoResp resp = new GetRemoteAppInfoResp();
        resp.ParseXml(new GetRemoteAppInfoResp(req, ResultCode.SuccessParsSkipped,
            new RemoteAppInfo(RemoteAppName.eMuxXpert, 3, 1, 4, 159)).ToXml());
        Assert.Equal(ResultCode.SuccessParsSkipped, resp.Result);
        Assert.Equal(159, resp.RemoteAppInfo.BuildNumber);

        // Missing versions read as 0; an unknown attribute marks parameters skipped.
        Assert.Equal(ResultCode.SuccessParsSkipped, resp.ParseXml(
            "<GetRemoteAppInfoResp MessageID=\"1\" SessionID=\"2\" Result=\"Success\">" +
            "<RemoteAppInfo RemoteAppName=\"eMuxXpert\" Extra=\"1\" /></GetRemoteAppInfoResp>"));
        Assert.Equal(0, resp.RemoteAppInfo.MajorVersion);
    }

    [Fact]
    public void TsOutMessagesRoundTrip()
    {
        DvbtOutPars dvbt = new DvbtOutPars(new CodeRate(3, 4), 8000000, ModType.QAM64, 4, 8192, 474000000);
        string xml = new SetOutParamsReq(1, 2, dvbt, true, 0.25).ToXml();
        RcTsOutMsg msg = RcTsOutMsg.GetOutParamsReq;
        Assert.True(RcTsOutMsgConversion.ToEnum("SetOutParamsReq", ref msg));
        RcReqMsg req = null;
        int tsOutIdx = -1;
        Assert.Equal(ResultCode.Success, RcTsOutMsgConversion.ToReqMsg(msg, xml, ref req, ref tsOutIdx));
        SetOutParamsReq setReq = (SetOutParamsReq)req;
        Assert.Equal(2, tsOutIdx);
        Assert.Equal(0.25, setReq.BitrateAdj);
        DvbtOutPars parsed = (DvbtOutPars)setReq.TsOutPars;
        Assert.Equal(3, parsed.CodeRate.Numerator);
        Assert.Equal(4, parsed.CodeRate.Denominator);
        Assert.Equal(ModType.QAM64, parsed.Constellation);
        Assert.Equal(474000000, parsed.RfFrequency);

        IpOutPars ip = new IpOutPars(1000000, IPAddress.Loopback, 5000, IpProtocol.Rtp, true, 5, 10, 16, 7);
        GetOutParamsResp outResp = new GetOutParamsResp();
        Assert.Equal(ResultCode.Success, outResp.ParseXml(new GetOutParamsResp(req, ResultCode.Success, ip, false, 0).ToXml()));
        IpOutPars ipParsed = (IpOutPars)outResp.TsOutPars;
        Assert.Equal(IPAddress.Loopback, ipParsed.DstIpAddress);
        Assert.Equal(IpProtocol.Rtp, ipParsed.IpProtocol);
        Assert.Equal(7, ipParsed.NumTpPerIp);

        SetErrorInjectionReq errReq = new SetErrorInjectionReq();
        errReq.ParseXml(new SetErrorInjectionReq(1, 3, new ErrorInjection(0.5, 1e-6, 2, 0.125, 4)).ToXml());
        Assert.Equal(3, errReq.TsOutIdx);
        Assert.Equal(1e-6, errReq.ErrorInjection.BitErrorProbability);

        GetOutputPortResp portResp = new GetOutputPortResp();
        portResp.ParseXml(new GetOutputPortResp(req, ResultCode.Success,
            new AdapterPort(HwCategory.Usb, 123456789012, 1, 2, 3, 4, 5)).ToXml());
        Assert.Equal(HwCategory.Usb, portResp.OutputPort.HwCategory);
        Assert.Equal(123456789012, portResp.OutputPort.Serial);
    }

    [Fact]
    public void FilePlayerMessagesRoundTrip()
    {
        PlayListItem first = new PlayListItem { Filename = "/tmp/a.ts", FileIid = 1, Bitrate = 3000000, NrLoops = 2 };
        PlayListItem second = new PlayListItem { Filename = "/tmp/b.ts", FileIid = 2, VarTsRate = true, EndPosition = 188000 };
        string xml = new SetPlayListReq(1, 3, new[] { first, second }).ToXml();
        RcFilePlayerMsg msg = RcFilePlayerMsg.GetFileStatus;
        Assert.False(RcFilePlayerMsgConversion.ToEnum("SetPlayList", ref msg));
        Assert.True(RcFilePlayerMsgConversion.ToEnum("SetPlayListReq", ref msg));
        Assert.Equal(RcFilePlayerMsg.SetPlayList, msg);
        RcReqMsg req = null;
        int playerIdx = -1;
        Assert.Equal(ResultCode.Success, RcFilePlayerMsgConversion.ToReqMsg(msg, xml, ref req, ref playerIdx));
        Assert.Equal(3, playerIdx);
        PlayListItem[] playList = ((SetPlayListReq)req).PlayList;
        Assert.Equal(new[] { first, second }, playList);

        xml = new PlayerCommandReq(1, 0, PlayerCommand.Pause).ToXml();
        Assert.True(RcFilePlayerMsgConversion.ToEnum("PlayerCommandReq", ref msg));
        Assert.Equal(ResultCode.Success, RcFilePlayerMsgConversion.ToReqMsg(msg, xml, ref req, ref playerIdx));
        Assert.Equal(PlayerCommand.Pause, ((PlayerCommandReq)req).PlayerCommand);
        Assert.Equal(ResultCode.FormatError, RcFilePlayerMsgConversion.ToReqMsg(msg,
            "<PlayerCommandReq MessageID=\"1\" SessionID=\"1\" PlayerIdx=\"0\" PlayerCommand=\"Jump\" />", ref req, ref playerIdx));

        PlayerState state = new PlayerState { MainState = PlayerMainState.Playing, SubState = 2 };
        WaitForPlayerStateChangeResp wait = new WaitForPlayerStateChangeResp();
        wait.ParseXml(new WaitForPlayerStateChangeResp(req, ResultCode.Success, 300, state).ToXml());
        Assert.Equal(300, wait.TimeOut);
        Assert.Equal(state, wait.PlayerState);

        PlayerMode mode = new PlayerMode { AdaptPcrTs = true, LoopMode = LoopMode.LoopModeFileLoopProgramLoop };
        GetPlayerModeResp modeResp = new GetPlayerModeResp();
        modeResp.ParseXml(new GetPlayerModeResp(req, ResultCode.Success, mode).ToXml());
        Assert.Equal(mode, modeResp.PlayerMode);

        GetFileStatusResp status = new GetFileStatusResp();
        status.ParseXml(new GetFileStatusResp(req, ResultCode.Success, FileStatus.Ts204).ToXml());
        Assert.Equal(FileStatus.Ts204, status.FileStatus);
    }
}
