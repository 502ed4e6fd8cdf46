/*
 * Exercises the handler layer with xUnit facts. It covers the logical TS id mapper, which turns
 * port mappings into topology indices and registry values, and the system monitor's availability
 * reporting. It also covers the mux and PID-map handlers, which push an output TS's allocation to
 * the engine object, the log handler's event and debug collection, and the DVB-T2 TS rate. Private
 * fields, non-public types and the engine singleton are reached by reflection, so each fact reads
 * what a handler sent from the engine's own dictionaries rather than from return values. The
 * constructor seeds the app configuration registry again before every fact.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Allocator;
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.IHandlers;
using GarleRio.RemuxCommon;
using Microsoft.Win32;
using MultiplexConfig;
using RemuxConfigDataTypes;
using RemuxControls;
using Xunit;

public class HandlersTests
{
    /// <summary>
    /// Covers public and non-public, instance and static members, so one flag set serves private
    /// fields, static factory methods and non-public constructors alike.
    /// </summary>
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
    /// <summary>
    /// A wrong field name makes GetField return null, and GetValue then throws
    /// NullReferenceException, so a renamed field fails the test at once.
    /// </summary>
    static object Field(object o, string name) => o.GetType().GetField(name, Any).GetValue(o);
    /// <summary>
    /// CSwMuxEngine is looked up by name in the assembly that holds CLogTsIdMapper, and its static
    /// GetEngine is invoked with no target and no arguments.
    /// </summary>
    static object Engine() => typeof(CLogTsIdMapper).Assembly.GetType("CSwMuxEngine").GetMethod("GetEngine", Any).Invoke(null, null);

    static LogTsIdDescrType FileIn(int logTsId) =>
        new LogTsIdDescrType(new LogTsIdType(logTsId), new TsFilePortType(0, IoItfType.TsFileIn), "file");
    static LogTsIdDescrType NicOut(int logTsId) =>
        new LogTsIdDescrType(new LogTsIdType(logTsId), new TsNicPortType(new IpAddressType(127, 0, 0, 1), IoItfType.TsIpOut), "net");

    // The program's start seeds the registry keys that the mapper clears
    public HandlersTests()
    {
        Sample.InitAppConfigRegistry();
    }

    // Output TS logTsId with service 5 of input 1 and of input 2 (each PMT 0x100, component 0x101), allocated
    static CTs AllocatedTs(int logTsId)
    {
        // The output TS has network id 1 and a TS id equal to its logical id.
        var ts = new CTs(new NwIdType(1), new TsIdType(logTsId), new LogTsIdType(logTsId));
        // Both inputs carry service 5 with the same PMT and component PIDs, so the allocator sees
        // a clash on service id and PIDs; the PID-map test asserts the two components end on
        // different output PIDs.
        foreach (int input in new[] { 1, 2 })
        {
            var svc = new CSvc(new NwIdType(1), new TsIdType(input), new LogTsIdType(input), new SvcIdType(5));
            svc.PmtPid = new PidType(0x100);
            svc.SvcComps.AddComp(new CComp(new CElem(new NwIdType(1), new TsIdType(input), new LogTsIdType(input), new PidType(0x101))));
            ts.TsSvcs.AddSvc(svc);
        }
        // Service ids are allocated before PIDs; the allocator is then hung on the TS, where the
        // tests read its remove levels and PID mappings back.
        var allocator = new CAllocator();
        allocator.SvcIdAllocation(ts);
        allocator.PidAllocation(ts);
        ts.Allocator = allocator;
        return ts;
    }

    [Fact]
    public void FileInputAndNetworkOutputGiveTopologyAndRegistryIoLocations()
    {
        // Per the assertions below, the sample configuration holds one file input with logical id
        // 1 and one IP output with logical id 101.
        var config = RemuxConfigData.CRemuxConfigData.CreateNewRemuxConfigData();
        config.Load(Sample.ConfigPath());
        var mapper = new CLogTsIdMapper();
        mapper.SetLogTsIdPortMapping(config.GetLogTsIdIoPortMappings());

        // The counts start at -1 so that the assertion proves GetConfig wrote each of them.
        int numIn = -1, numFileIn = -1, numOut = -1;
        mapper.GetConfig(ref numIn, ref numFileIn, ref numOut);
        Assert.Equal((0, 1, 1), (numIn, numFileIn, numOut));
        // A file input index goes through its topology input index to logical id 1, and output
        // index 0 goes through the topology to 101.
        Assert.Equal(1, mapper.TopoInIdx2LogTsId(mapper.FileInIdx2TopoInIdx(0)).m_LogTsId);
        Assert.Equal(101, mapper.TopoOutIdx2LogTsId(mapper.OutIdx2TopoOutIdx(0)).m_LogTsId);
        Assert.Equal(IoItfType.TsIpOut, mapper.TopoOutIdx2IoItfType(0));

        // Setting the mapping also writes the registry: a topology ProgID, the output's IO
        // location under TSOUT_000, and the file input count.
        using (var topology = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\Topology"))
            Assert.Equal("ToRemuxPlayer4_2in1out00", topology.GetValue("ProgID"));
        using (var locations = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\IoLocations"))
            Assert.Equal("DTNIC:127.0.0.1", locations.GetValue("TSOUT_000"));
        using (var players = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\RemuxPlayerConfig"))
            Assert.Equal(1, players.GetValue("NumTsFileIn"));

        // The same ref flag is reused: the configured mappings compare equal, while file 1 with IP
        // output 102 in place of 101 does not.
        bool same = false;
        mapper.CompareLogTsIdPortMapping(config.GetLogTsIdIoPortMappings(), ref same);
        Assert.True(same);
        mapper.CompareLogTsIdPortMapping(new[] { FileIn(1), NicOut(102) }, ref same);
        Assert.False(same);
    }

    [Fact]
    public void PortMappingErrorsAreRefusedAndLeaveNoMapping()
    {
        var mapper = new CLogTsIdMapper();
        // Expects a RemuxException from SetLogTsIdPortMapping and returns its message, so each bad
        // mapping can be checked by its text.
        Func<LogTsIdDescrType[], string> refused = mapping =>
            Assert.Throws<RemuxException>(() => mapper.SetLogTsIdPortMapping(mapping)).Message;

        // Thirty-three file inputs (ids 1 to 33) are refused as a combination, an IP port 999 is
        // not found, and the same logical id twice is a duplicate.
        Assert.StartsWith("Unsupported combination of IoPorts", refused(Enumerable.Range(1, 33).Select(FileIn).ToArray()));
        Assert.StartsWith("Port not found", refused(new[] { new LogTsIdDescrType(new LogTsIdType(2), new TsNwPortType(0, new IpAddressType(127, 0, 0, 1), 999, IoItfType.TsIpOut), "net") }));
        Assert.Equal("LogTsId already defined", refused(new[] { FileIn(1), FileIn(1) }));

        // After all three refusals, the mapper reports zero ports of each kind, and topology input
        // 0 has no defined logical id.
        int numIn = -1, numFileIn = -1, numOut = -1;
        mapper.GetConfig(ref numIn, ref numFileIn, ref numOut);
        Assert.Equal((0, 0, 0), (numIn, numFileIn, numOut));
        Assert.True(mapper.TopoInIdx2LogTsId(0).IsUndefined);
    }

    [Fact]
    public void SystemMonitorShowsTheEngineAvailableOnceItRuns()
    {
        var monitor = new CSystemMonitor();
        var status = new SystemStatus();
        IUnknownWrapper.CIUnknownRcw iunk = null;
        monitor.InitSystem(ref iunk, status, null, null, 0);
        monitor.StartApplication();

        // Starts from the fail value, so the assertion shows that DoSomething overwrote it once
        // the application was started.
        var availability = ISwe00.AvailabilityStatus.AvailabilityStatusFail;
        monitor.DoSomething(ref availability);
        Assert.Equal(ISwe00.AvailabilityStatus.ASI_OK, availability);
        Assert.True(monitor.ApplicationStarted());
        // The status label is a private field of the SystemStatus form, read through reflection.
        Assert.Equal("Status : Available", ((System.Windows.Forms.ToolStripItem)Field(status, "StatusToolStripStatusLabel")).Text);

        // DoSomething runs once more after the stop before ApplicationStarted is checked; shutdown
        // comes before Dispose.
        monitor.StopApplication();
        monitor.DoSomething(ref availability);
        Assert.False(monitor.ApplicationStarted());
        monitor.ShutDownSystem();
        monitor.Dispose();
    }

    [Fact]
    public void MuxHandlerSendsTheRemoveLevelsOfTheOutputAllocation()
    {
        var mapper = new CLogTsIdMapper();
        // Logical id 7 is the only output, so output index 0 gives the topology output handed to
        // the handler.
        mapper.SetLogTsIdPortMapping(new[] { FileIn(1), NicOut(7) });
        var ts = AllocatedTs(7);
        var allocator = (CAllocator)ts.Allocator;
        var svc = (CSvc)ts.TsSvcs[0];
        var tssOut = new CTsCollection();
        tssOut.AddTs(ts);

        var handler = new CMuxHandler();
        handler.Init(new IUnknownWrapper.CIUnknownRcw(Guid.Empty, 21), null, tssOut, null, null, 0, mapper, mapper.OutIdx2TopoOutIdx(0));
        handler.InitWorker(new IUnknownWrapper.CIUnknownRcw(Guid.Empty, 21));
        // The worker runs with AllocationChange and then the UI step; after that, the engine holds
        // the remove levels.
        var change = RemuxChangeType.AllocationChange;
        handler.DoSomethingWork(ref change);
        handler.DoSomethingUI();

        // Key 0 of the engine's remove-level dictionary holds this output's levels; both sides are
        // compared as sorted PID lists, so their order does not matter.
        var sent = (IMux00.RemoveLevelType[])((IDictionary)Field(Engine(), "m_gRemoveLevels"))[0];
        Assert.Equal(allocator.GetRemoveLevels(ts).Select(l => l.m_Pid.m_Pid).OrderBy(p => p),
                     sent.Select(l => l.iPid).OrderBy(p => p));
        Assert.Contains(svc.SvcComps[0].ElemStream.AssignedPid.m_Pid, sent.Select(l => l.iPid));
        handler.Dispose();
    }

    // The two inputs' PID 0x101 go to two output PIDs: each mapping says which input it is of
    [Fact]
    public void PidMapHandlerSendsTheOutputAllocationsPidMappings()
    {
        var mapper = new CLogTsIdMapper();
        // Two file inputs give each service of AllocatedTs its own input topology index, next to
        // output 8.
        mapper.SetLogTsIdPortMapping(new[] { FileIn(1), FileIn(2), NicOut(8) });
        var ts = AllocatedTs(8);
        var tssOut = new CTsCollection();
        tssOut.AddTs(ts);

        var handler = new MuxXpert.CPidMapHandler();
        var iunk = new IUnknownWrapper.CIUnknownRcw(Guid.Empty, 21);
        int idx = mapper.OutIdx2TopoOutIdx(0);
        handler.Init(iunk, tssOut, null, null, 0, mapper, RemuxConfigData.CRemuxConfigData.CreateNewRemuxConfigData(), idx);
        handler.InitWorker(iunk);
        var change = RemuxChangeType.ConfigChanged;
        handler.DoSomethingWork(ref change);

        // The engine stores PID maps under the output's topology index, idx.
        var sent = (IPidMap00.PidMapType[])((IDictionary)Field(Engine(), "m_gPidMaps"))[idx];
        var elems = ts.TsSvcs.Cast<CSvc>().Select(s => s.SvcComps[0].ElemStream).ToList();
        Assert.NotEqual(elems[0].AssignedPid, elems[1].AssignedPid);
        foreach (var elem in elems)
            Assert.Equal(elem.AssignedPid.m_Pid, sent.Single(m => m.iInTsIdx == mapper.LogTsId2TopoIdx(elem.LogTsId) && m.iInPid == 0x101).iOutPid);
        // The equal count shows that nothing beyond the allocator's own PID mappings was sent.
        Assert.Equal(((CAllocator)ts.Allocator).GetPidMappings().Length, sent.Length);
        handler.Dispose();
    }

    [Fact]
    public void LogHandlerShowsTheCollectedEventsAndDebugMessages()
    {
        var display = new LogDisplay();
        // CLogHandler is not public; it is built through its constructor that takes the
        // LogDisplay.
        var type = typeof(CLogTsIdMapper).Assembly.GetType("CLogHandler");
        var handler = Activator.CreateInstance(type, Any, null, new object[] { display }, null);
        ((Logger.LogHandlerType)type.GetProperty("SendEventLog").GetValue(handler))("started");
        ((Logger.LogHandlerType)type.GetProperty("SendDebugLog").GetValue(handler))("not collected");
        // Debug collection is off until EnableDebugLog(true), so the message sent before it is
        // dropped and the one after is kept.
        type.GetMethod("EnableDebugLog").Invoke(handler, new object[] { true });
        ((Logger.LogHandlerType)type.GetProperty("SendDebugLog").GetValue(handler))("detail");
        // ShowMessages writes what was collected into the display, with events and debug logs in
        // separate rich text boxes.
        type.GetMethod("ShowMessages").Invoke(handler, null);

        Assert.Contains("started", display.Controls.Find("EventsRichTextBox", true)[0].Text);
        string logs = display.Controls.Find("LogsRichTextBox", true)[0].Text;
        Assert.Contains("detail", logs);
        Assert.DoesNotContain("not collected", logs);
    }

    [Fact]
    public void Dvbt2TsRateFollowsTheFrameStructure()
    {
        // 8 MHz, 32K, GI 1/128, 256-QAM rate 2/3, 64K FEC, 59 data symbols and 202 FEC blocks
        // per frame, HEM: the 40.2 Mbps of the common UK multiplexes
        var t2 = new Dvbt2OutParsType(
            new Dvbt2T2GeneralType(Dvbt2Bandwidth.BW_8MHZ, true, Dvbt2FftMode.FFT_32K, Dvbt2GuardInterval.G_1_128,
                                   Dvbt2L1Modulation.BPSK, 7, Dvbt2Papr.None, Dvbt2Miso.Off, 0, 0, 0, 0),
            new Dvbt2T2FrameType(2, 59),
            new Dvbt2FefType(),
            new Dvbt2PlpType(Dvbt2PlpModulation.QAM256, Dvbt2PlpCodeRate.CR_2_3, Dvbt2PlpFec.LDPC_64K, 0, 3, false, true, true, 202),
            new Dvbt2RfType());
        // Accepts 40.1 to 40.3 Mbps, so rounding in the frame arithmetic does not fail the test.
        Assert.InRange(t2.T2Pars2TsRate(), 40100000, 40300000);
    }
}
