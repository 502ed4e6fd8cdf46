/*
 * Runs the mux's remoting interfaces end to end in one process: a lazily built server registers
 * RoMuxApp on a free loopback TCP port, and the tests talk to it through a client proxy. Client<T>
 * asks that proxy for the configuration, TS-info and file-player interfaces, so every test call
 * crosses the channel. The server objects are process-wide singletons, so each TS-info and player
 * test uses its own logical TS id (901, 902, 903) and filters events by that id. The configuration
 * tests save a changed copy of the sample to a temp file, load it into a fresh RoMuxConfig and
 * compare field by field.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxAppItf;
using GarleRio.Mux.MuxConfigItf;
using GarleRio.Mux.MuxConfigItf.Out;
using GarleRio.Mux.MuxConfigItf.In;
using GarleRio.Mux.MuxConfigItf.Ports;
using GarleRio.Mux.MuxConfigItf.Tables;
using GarleRio.Mux.TsFilePlayerItf;
using GarleRio.Mux.TsInfoItf;
using MultiplexConfig;
using RmxRemotingMuxApp;
using RmxRemotingMuxConfig;
using RmxRemotingTsFilePlayer;
using RmxRemotingTsInfo;
using System.Linq;
using Xunit;

public class RemoteApiTests
{
    // What MuxXpertContext.InitializeRemux does after the API licence check: the singletons,
    // SetMuxApp, RoMuxApp as the well-known service and a TcpChannel with a full-filter binary
    // server formatter (here on a free loopback port).
    static readonly Lazy<IMuxApp> App = new Lazy<IMuxApp>(() =>
    {
        // Each Get call makes sure its singleton exists before the first remote call reaches the
        // server.
        RoTsInfo.GetRoTsInfo();
        RoMuxConfigs.GetRoMuxConfigs();
        RoMuxConfigs.ApiMode = true;
        RoTsFilePlayer.GetRoTsFilePlayer();
        RoMuxApp app = RoMuxApp.GetRoMuxApp();
        // MuxAppCb below becomes the server's callback. The first test asserts the Stopped state
        // set here through the proxy.
        app.SetMuxApp(new MuxAppCb());
        app.SetState(MuxState.Stopped);
        // The program registers it once per process (StartTests may have started it already).
        if (!RemotingConfiguration.GetRegisteredWellKnownServiceTypes().Any(e => e.ObjectUri == "RoMuxApp"))
            app.RegisterService();

        // Port 0 makes the OS pick a free port. The listener is stopped right away so the
        // TcpChannel can bind that same port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        IDictionary channelProperties = new Hashtable();
        channelProperties["port"] = port;
        channelProperties["bindTo"] = "127.0.0.1";
        channelProperties["machineName"] = "127.0.0.1";
        // TypeFilterLevel.Full lets the server deserialize delegates to MarshalByRefObject
        // targets, such as Listener's event handler. With the default Low filter those event
        // subscriptions would be rejected.
        var serverProvider = new BinaryServerFormatterSinkProvider();
        serverProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
        var chan = new TcpChannel(channelProperties, new BinaryClientFormatterSinkProvider(), serverProvider);
        // The registration is process-wide and must happen only once. The Lazy runs this factory a
        // single time however many tests touch App.
        ChannelServices.RegisterChannel(chan, false);
        // GetObject only builds a proxy. Nothing reaches the server until the first method call.
        return (IMuxApp)Activator.GetObject(typeof(IMuxApp), "tcp://127.0.0.1:" + port + "/RoMuxApp");
    });

    /// <summary>
    /// Minimal server callback: the startup config is the sample, setting it does nothing, and
    /// MaiShutdown returns false.
    /// </summary>
    class MuxAppCb : IRoCbMuxApp
    {
        public string MaiGetStartupConfig() => Sample.ConfigPath();
        public void MaiSetStartupConfig(string filename) { }
        public bool MaiShutdown() => false;
    }

    // A copy: the configuration is opened unshared and other test classes read the sample
    static string SampleCopy()
    {
        // GetTempFileName already creates an empty file, so the copy must overwrite it.
        string file = Path.GetTempFileName();
        File.Copy(Sample.ConfigPath(), file, true);
        return file;
    }

    /// <summary>
    /// The returned object comes over the remoting channel and is cast to the requested interface.
    /// A type the server does not know fails in the cast or the call.
    /// </summary>
    static T Client<T>() => (T)App.Value.GetMuxItf(typeof(T));

    [Fact]
    public void ClientReachesRoMuxAppByUrlAndLoadsValidatesAndReadsAConfiguration()
    {
        // Whichever test touches App.Value first runs the whole server setup.
        IMuxApp app = App.Value;
        Assert.Equal(MuxState.Stopped, app.GetState());

        IMuxConfigs configs = Client<IMuxConfigs>();
        // Add creates the configuration under the given name. The later Get looks it up by that
        // name through a separate remote call.
        MuxConfig config = configs.Add("sample");
        config.LoadFromFile(SampleCopy());
        string info = null;
        // Validate can fill info with a message through the ref argument. The test only needs it
        // to return true.
        Assert.True(config.Validate(ref info));
        Assert.Equal("sample", configs.Get("sample").ConfigName);

        // These values come from the sample configuration: output TS 101 with TS id 1 on port
        // 5000, built from input TS 1, which plays config/sample.ts. Changing the sample breaks
        // these asserts.
        TsOut tsOut = config.TsOuts.Get(new LogTsIdType(101));
        Assert.Equal(new TsIdType(1), tsOut.Attributes.TsId);
        Assert.Equal(5000, ((IpOutParsType)tsOut.OutPars.OutPars).IpPortNr);
        Assert.Equal(new LogTsIdType(1), ((LogTsSelType)tsOut.Composition.TsWide.TsInsToIncludeInTsOut[0]).LogTsId);
        Assert.Equal("config/sample.ts", ((FileInParsType)config.TsIns.Get(new LogTsIdType(1)).InPars.InPars).PlayList.PlayListItems[0].Filename);

        Assert.NotNull(Client<ITsInfo>().GetTss());
        Assert.NotNull(Client<ITsFilePlayer>().GetPlayers());
    }

    [Fact]
    public void ConvertersKeepAConfigurationThroughSaveAndLoad()
    {
        // RoMuxConfig is built directly rather than through the proxy, so save and load run in
        // this process.
        var config = new RoMuxConfig("a", true);
        config.LoadFromFile(SampleCopy());
        var inId = new LogTsIdType(2);
        // Logical TS 2 is not in the sample. It gets an IP input port, a TS input and table
        // properties so that each of those sections is written out.
        config.IoPorts.Add(new TsNicPortType(inId, "ip in", IoItfType.TsIpIn, new IpAddressType(127, 0, 0, 1)));
        TsIn tsIn = config.TsIns.Add(inId);
        tsIn.InPars.InPars = new IpInParsType(new IpAddressType(127, 0, 0, 1), 5002, new IpAddressType(), 0, IpProtocol.Rtp, IpFecMode.Disable, true);
        tsIn.TableProperties.Add(TableProperties.SdtOtherTableId).SkipExtraction = true;
        TsOut tsOut = config.TsOuts.Get(new LogTsIdType(101));
        SvcWideComposition svc = tsOut.Composition.Svcs.Add(new LogSvcSelType(inId, new SvcIdType(5)));
        svc.SvcCompFilter.FilterType = SelectionMethod.Positive;
        Table tdt = tsOut.Tables.Set(Table.TdtTableId);
        tdt.CycleProperties.Priority = TablePriority.High;
        // The chained assignment gives the minimum and target cycle rates the same value, 2.0.
        tdt.CycleProperties.MinimumCycleRate = tdt.CycleProperties.TargetCycleRate = new CycleRateType(2.0);
        tdt.CycleProperties.MinimumSectionDistance = new SectionDistanceType(25);
        tdt.CycleProperties.VersionNr = new VersionNrType(3);
        tdt.CycleProperties.MinimumVersionTime = new VersionTimeType(1);
        ((TdtAsmCollection)tdt.Assembly).Set(new TdtFromScratchType());
        tdt.GenerationMode = TableGenerationMode.Assembled;
        string file = Path.GetTempFileName();
        // Saving and loading into a second instance makes the asserts below depend only on what
        // the file holds.
        config.SaveToFile(file);

        var loaded = new RoMuxConfig("b", true);
        loaded.LoadFromFile(file);
        Assert.Equal("ip in", loaded.IoPorts.Get(inId).DescrName);
        var inPars = (IpInParsType)loaded.TsIns.Get(inId).InPars.InPars;
        Assert.Equal(5002, inPars.IpPortNr);
        Assert.Equal(IpProtocol.Rtp, inPars.Protocol);
        Assert.True(inPars.VarRateSptsSupport);
        Assert.True(loaded.TsIns.Get(inId).TableProperties.Get(TableProperties.SdtOtherTableId).SkipExtraction);
        TsOut outBack = loaded.TsOuts.Get(new LogTsIdType(101));
        // The 2000000 bitrate is not set above; it comes from the sample. This checks that
        // untouched values also survive.
        Assert.Equal(2000000, ((IpOutParsType)outBack.OutPars.OutPars).Bitrate.m_Bitrate);
        Assert.Equal(SelectionMethod.Positive, outBack.Composition.Svcs.Get(new LogSvcSelType(inId, new SvcIdType(5))).SvcCompFilter.FilterType);
        Table tdtBack = outBack.Tables.Get(Table.TdtTableId);
        Assert.Equal(TableGenerationMode.Assembled, tdtBack.GenerationMode);
        Assert.Equal(TablePriority.High, tdtBack.CycleProperties.Priority);
        // The temp file is deleted only when every assert before it passes.
        File.Delete(file);
    }

    [Fact]
    public void ConvertersKeepOtherTableAssembliesExternalTablesAndTsAdaptationsThroughSaveAndLoad()
    {
        var config = new RoMuxConfig("c", true);
        config.LoadFromFile(SampleCopy());
        TsOut tsOut = config.TsOuts.Get(new LogTsIdType(101));
        var inTs = new LogTsSelType(new LogTsIdType(1));
        var svcSel = new LogSvcSelType(new LogTsIdType(1), new SvcIdType(5));
        var comp = new PidCompSelType(new PidType(0x101), inTs);
        // The helper sets the given table to Assembled and returns its assembly collection. Each
        // caller casts that collection to the type for its table id.
        Func<TableIdType, SubtableAsmCollection> asm = id => { Table t = tsOut.Tables.Set(id); t.GenerationMode = TableGenerationMode.Assembled; return t.Assembly; };
        ((NitActualAsmCollection)asm(Table.NitActualTableId)).Set(new NitActualFromNitActualType(inTs)).Nit2ndLoops.Set(inTs).NewTsId = new TsIdType(9);
        ((NitOtherAsmCollection)asm(Table.NitOtherTableId)).Set(new NitOtherFromScratchType(new NwIdType(7)));
        ((SdtOtherAsmCollection)asm(Table.SdtOtherTableId)).Set(new SdtOtherFromSdtOtherType(inTs)).SdtOtherSubtableFilter.FilterType = SelectionMethod.Negative;
        ((EitPfOtherAsmCollection)asm(Table.EitPfOtherTableId)).Set(new EitOtherFromEitActualType(inTs));
        ((BatAsmCollection)asm(Table.BatTableId)).Set(new BatFromScratchType(new BouquetIdType(3))).Bat2ndLoopNativeTss.Set(inTs).Svcs.Add(svcSel);
        ((TotAsmCollection)asm(Table.TotTableId)).Set(new TotFromTotType(inTs)).Descrs.LoopDescrFilter.FilterType = SelectionMethod.Negative;
        // Table 0x80 gets external data instead of an assembly: one PID and one subtable holding
        // one raw section. The section bytes are compared byte for byte after the reload.
        Table ext = tsOut.Tables.Set(new TableIdType(0x80), true);
        ExtTableData data = ext.Data.Set();
        data.Pid = new PidType(0x200);
        data.Subtables.Add().Sections.Add(new SectionDataType(new byte[] { 0x80, 0x70, 0x01, 0xAA }));
        ext.GenerationMode = TableGenerationMode.ExternalData;
        // The adaptations cover a TS-wide component, a service (new id, PCR PID, stream type, ECM
        // PID), an EMM and an unreferenced PID. Each one has its own new PID, so a mix-up between
        // them shows.
        tsOut.Adaptation.TsWideComps.Add(comp).NewPid = new PidType(0x301);
        SvcAdap svc = tsOut.Adaptation.Svcs.Add(svcSel);
        svc.NewSvcId = new SvcIdType(6);
        svc.NewPcrPid = new PidType(0x302);
        svc.SvcComps.Add(comp).NewStreamType = new StreamTypeType(0x1B);
        svc.Ecms.Add(new DvbCaCompSelType(new CasIdType(0x100))).NewPid = new PidType(0x303);
        tsOut.Adaptation.Emms.Add(new DvbCaCompSelType(new CasIdType(0x200))).NewPid = new PidType(0x304);
        tsOut.Adaptation.UnrefPids.Add(new DvbPidSelType(new NwIdType(1), new TsIdType(1), new PidType(0x400))).NewPid = new PidType(0x305);
        string file = Path.GetTempFileName();
        config.SaveToFile(file);

        var loaded = new RoMuxConfig("d", true);
        loaded.LoadFromFile(file);
        // Deleting right after loading means the file is removed even when a later assert fails.
        File.Delete(file);
        TableCollection tables = loaded.TsOuts.Get(new LogTsIdType(101)).Tables;
        // Each table got exactly one assembly item, so index 0 reads back the item set above.
        Assert.Equal(new TsIdType(9), ((NitActualFromNitActual)((NitActualAsmCollection)tables.Get(Table.NitActualTableId).Assembly)[0]).Nit2ndLoops[0].NewTsId);
        Assert.Equal(new NwIdType(7), ((NitOtherFromScratch)((NitOtherAsmCollection)tables.Get(Table.NitOtherTableId).Assembly)[0]).NwId);
        Assert.Equal(SelectionMethod.Negative, ((SdtOtherFromSdtOther)((SdtOtherAsmCollection)tables.Get(Table.SdtOtherTableId).Assembly)[0]).SdtOtherSubtableFilter.FilterType);
        Assert.IsType<EitOtherFromEitActual>(((EitPfOtherAsmCollection)tables.Get(Table.EitPfOtherTableId).Assembly)[0]);
        Assert.Equal(svcSel, ((BatFromScratch)((BatAsmCollection)tables.Get(Table.BatTableId).Assembly)[0]).Bat2ndLoopNativeTss[0].Svcs[0]);
        Assert.Equal(SelectionMethod.Negative, ((TotFromTot)((TotAsmCollection)tables.Get(Table.TotTableId).Assembly)[0]).Descrs.LoopDescrFilter.FilterType);
        Table extBack = tables.Get(new TableIdType(0x80));
        Assert.Equal(TableGenerationMode.ExternalData, extBack.GenerationMode);
        Assert.Equal(new PidType(0x200), extBack.Data[0].Pid);
        Assert.Equal(new byte[] { 0x80, 0x70, 0x01, 0xAA }, extBack.Data[0].Subtables[0].Sections[0].SectionData);
        TsAdaptation adap = loaded.TsOuts.Get(new LogTsIdType(101)).Adaptation;
        Assert.Equal(new PidType(0x301), adap.TsWideComps.Get(comp).NewPid);
        SvcAdap svcBack = adap.Svcs.Get(svcSel);
        Assert.Equal(new SvcIdType(6), svcBack.NewSvcId);
        Assert.Equal(new PidType(0x302), svcBack.NewPcrPid);
        Assert.Equal(new StreamTypeType(0x1B), svcBack.SvcComps.Get(comp).NewStreamType);
        Assert.Equal(new PidType(0x303), svcBack.Ecms[0].NewPid);
        Assert.Equal(new PidType(0x304), adap.Emms[0].NewPid);
        Assert.Equal(new PidType(0x305), adap.UnrefPids[0].NewPid);
    }

    /// <summary>
    /// Builds a TS on network 1 with TS id 7 holding one service, with PMT PID 0x100 and a
    /// descriptor whose payload supplies the service name checked later. PcrPid is left unset.
    /// </summary>
    static CTs OutTs(int logTsId, int svcId)
    {
        var ts = new CTs(new NwIdType(1), new TsIdType(7), new LogTsIdType(logTsId));
        var svc = new CSvc(new NwIdType(1), new TsIdType(7), new LogTsIdType(logTsId), new SvcIdType(svcId));
        svc.PmtPid = new PidType(0x100);
        svc.SdtLoopDescrs.AddDescr(new CDescr(new DescrTagType(0x48), PrivDataSpecifierType.Undefined, DescrTagScope.Public,
                                              new byte[] { 1, 1, (byte)'P', 3, (byte)'O', (byte)'n', (byte)'e' }, false));
        ts.TsSvcs.AddSvc(svc);
        return ts;
    }

    [Fact]
    public void TsInfoGivesTheTsRatesStatusAndContentsTheHandlersSet()
    {
        // The server singleton and the client proxy reach the same object, so values the handler
        // sets can be read back remotely.
        var server = RoTsInfo.GetRoTsInfo();
        ITsInfo tsInfo = Client<ITsInfo>();
        var logTsId = new LogTsIdType(901);
        server.AddTs(logTsId);
        // There is one entry per 13-bit PID (8192), and only PID 0x100 gets a rate.
        var pidRates = new int[8192];
        pidRates[0x100] = 5000;
        server.SetTsRates(logTsId, 38000000, pidRates);
        // Passing true to SetTsOutStatus shows up on the client as MuxOverflow.
        server.SetTsOutStatus(logTsId, true);

        Assert.Contains(logTsId, tsInfo.GetTss());
        TsRatesType rates = tsInfo.GetTsRates(logTsId);
        Assert.Equal(38000000, rates.TsRate);
        Assert.Equal(5000, rates.PidRates[0x100]);
        Assert.True(((TsOutStatusType)tsInfo.GetTsStatus(logTsId)).MuxOverflow);
        // Until SetTsContents has been called, asking for the TS contents throws.
        Assert.Throws<MuxGeneralException>(() => tsInfo.GetTsContents(logTsId));

        server.SetTsContents(OutTs(901, 33));
        TsDescriptionType contents = tsInfo.GetTsContents(logTsId);
        Assert.Equal(new SvcIdType(33), contents.Svcs[0].SvcId);
        // OutTs never set a PCR PID, and the contents report 0x1fff.
        Assert.Equal(new PidType(0x1fff), contents.Svcs[0].PcrPid);
        Assert.Equal("One", System.Text.Encoding.ASCII.GetString(contents.Svcs[0].SvcName));
        Assert.Equal(new PidType(0x100), tsInfo.GetSvcContents(logTsId, new SvcIdType(33)).PmtPid);
        // Service 34 is not in the TS, so the lookup throws rather than returning an empty value.
        Assert.Throws<MuxGeneralException>(() => tsInfo.GetSvcContents(logTsId, new SvcIdType(34)));

        // The last reference gone, the TS and all it held are gone.
        server.RemoveTs(logTsId);
        // After RemoveTs the id is gone from the list, and rate queries throw just as for an id
        // that was never added.
        Assert.DoesNotContain(logTsId, tsInfo.GetTss());
        Assert.Throws<MuxGeneralException>(() => tsInfo.GetTsRates(logTsId));
    }

    [Fact]
    public void TsInfoEventsFireOnlyOnChange()
    {
        var server = RoTsInfo.GetRoTsInfo();
        ITsInfo tsInfo = Client<ITsInfo>();
        var logTsId = new LogTsIdType(902);
        server.AddTs(logTsId);
        // Each semaphore counts event firings, up to 10. Waits with a timeout tell an event that
        // fires apart from one that does not.
        var contentsChanged = new Semaphore(0, 10);
        var statusChanged = new Semaphore(0, 10);
        // Events from other tests' TSs reach these shared handlers too, so each handler counts
        // only its own id.
        TsInfoHelper.RegisterTsContentsChangedEventHandler(tsInfo, (s, e) => { if (e.LogTsId == logTsId) contentsChanged.Release(); });
        TsInfoHelper.RegisterTsStatusChangedEventHandler(tsInfo, (s, e) => { if (e.LogTsId == logTsId) statusChanged.Release(); });

        // The first contents fire once. Sending identical contents again must not fire, but
        // changing the service to 34 fires once. The 300 ms wait proves there was no third event.
        server.SetTsContents(OutTs(902, 33));
        Assert.True(contentsChanged.WaitOne(5000));
        server.SetTsContents(OutTs(902, 33));
        server.SetTsContents(OutTs(902, 34));
        Assert.True(contentsChanged.WaitOne(5000));
        Assert.False(contentsChanged.WaitOne(300));
        Assert.Equal(new SvcIdType(34), tsInfo.GetTsContents(logTsId).Svcs[0].SvcId);

        // The test expects exactly two status events from these three calls: the repeated false
        // must not fire, and the switch to an input status must fire.
        server.SetTsOutStatus(logTsId, false);
        server.SetTsOutStatus(logTsId, false);
        server.SetTsStatus(logTsId, new TsInStatusType(PacketSize.Size188, InvalidBytes.None, ClockDetect.ClockOk,
                                                       ClockLock.InLock, RateStatus.RateOk, SignalInvert.Normal));
        Assert.True(statusChanged.WaitOne(5000));
        Assert.True(statusChanged.WaitOne(5000));
        Assert.False(statusChanged.WaitOne(300));
        server.RemoveTs(logTsId);
    }

    /// <summary>
    /// A fake player that keeps its state in fields. PlayerInfoType is a value type, so
    /// FpiGetPlayerInfo returns a boxed copy of Info.
    /// </summary>
    class Player : IRoCbTsFilePlayer
    {
        public PlayerInfoType Info;
        public PlayListItemType[] PlayList = new PlayListItemType[0];
        public ValueType FpiGetPlayerInfo() => Info;
        public PlayListItemType[] FpiGetPlayList() => PlayList;
        /// <summary>
        /// Any command other than Play is recorded as Paused.
        /// </summary>
        public void FpiPlayerCommand(PlayerCommand playerCommand) => Info.State = playerCommand == PlayerCommand.Play ? PlayerState.Playing : PlayerState.Paused;
        public void FpiSetLoopMode(PlayerLoopMode loopMode) => Info.LoopMode = loopMode;
        public void FpiSetPlayList(PlayListItemType[] playList) => PlayList = playList;
        public void FpiSetTsFilePosition(int fileIid, long byteOffset) { Info.FileIid = fileIid; Info.ByteOffset = byteOffset; }
        public void FpiSetTsPlayRate(BitrateType fileRate) => Info.TsPlayRate = fileRate;
    }

    [Fact]
    public void FilePlayerCommandsReachTheRegisteredPlayer()
    {
        var server = RoTsFilePlayer.GetRoTsFilePlayer();
        ITsFilePlayer players = Client<ITsFilePlayer>();
        var logTsId = new LogTsIdType(903);
        var player = new Player();
        server.SetTsFilePlayer(logTsId, player);
        var stateChanged = new Semaphore(0, 10);
        // Subscribing through a MarshalByRefObject Listener means the server calls back to this
        // object instead of receiving a copy of it.
        players.TsFilePlayerStateChanged += new TsFilePlayerStateChangedHandler(new Listener(logTsId, stateChanged).OnStateChanged);

        Assert.Contains(logTsId, players.GetPlayers());
        players.SetPlayList(logTsId, new[] { new PlayListItemType("a.ts", 2, new BitrateType(1000000), false, -1, -1, 1) });
        players.SetLoopMode(logTsId, PlayerLoopMode.List);
        players.SetTsFilePosition(logTsId, 2, 188 * 10);
        players.PlayerCommand(logTsId, PlayerCommand.Play);
        Assert.Equal("a.ts", players.GetPlayList(logTsId)[0].Filename);
        PlayerInfoType info = players.GetPlayerInfo(logTsId);
        Assert.Equal(PlayerState.Playing, info.State);
        Assert.Equal(PlayerLoopMode.List, info.LoopMode);
        Assert.Equal(1880, info.ByteOffset);

        // Triggering the server-side notification must reach the remote subscriber within five
        // seconds.
        server.PlayerStateChanged(logTsId);
        Assert.True(stateChanged.WaitOne(5000));

        server.RemoveTsFilePlayer(logTsId);
        // Once the player is removed, commands for its id throw TsFilePlayerException.
        Assert.Throws<TsFilePlayerException>(() => players.PlayerCommand(logTsId, PlayerCommand.Pause));
    }

    /// <summary>
    /// Public and MarshalByRefObject, so remoting passes a reference to it. Releases the semaphore
    /// only for its own TS id.
    /// </summary>
    public class Listener : MarshalByRefObject
    {
        readonly LogTsIdType m_LogTsId;
        readonly Semaphore m_Changed;
        public Listener(LogTsIdType logTsId, Semaphore changed) { m_LogTsId = logTsId; m_Changed = changed; }
        public void OnStateChanged(object sender, TsFilePlayerStateChangedEventArgs e) { if (e.LogTsId == m_LogTsId) m_Changed.Release(); }
    }
}
