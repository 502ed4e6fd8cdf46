/*
 * Drives the TS input and output handlers against their controls and checks the parameter strings
 * the handlers leave in the engine's per-port dictionaries. StartOutput builds a mapper and one
 * output TS, wires a CTsOutHandler to a TsOutControl, and runs one worker and one UI pass. Tests
 * then raise the controls' private event handlers by reflection, as the forms would, and compare
 * the "{...}" strings that EngineParams reads back. The IP input fact runs a whole RemuxMain and
 * polls until the engine and the settings form agree. The last fact calls CTsOutHandler's static
 * rate computations for DVB-S/S2, J.83 and ATSC.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Allocator;
using GarleRio.Mux.CommonTypes;
using GarleRio.RemuxCommon;
using MultiplexConfig;
using RemuxConfigData;
using RemuxConfigDataTypes;
using RemuxControls;
using Xunit;

// The TS input and output handlers (they build once RmxRemotingMuxConfig's RoMuxConfigs does)
public class IoHandlersTests
{
    /// <summary>
    /// Same flag set as in HandlersTests, so private handler methods and fields can be reached.
    /// </summary>
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
    static object Field(object o, string name) => o.GetType().GetField(name, Any).GetValue(o);
    /// <summary>
    /// Invokes a possibly private handler method by name with the sender and event args, as the
    /// control's event would.
    /// </summary>
    static void Raise(object handler, string name, object control, EventArgs e) => handler.GetType().GetMethod(name, Any).Invoke(handler, new[] { control, e });

    // Parameters the engine stand-in holds for its TS input ("TsIn") or output ("TsOut") idx
    static IDictionary<string, string> EngineParams(string component, int idx)
    {
        // The engine is fetched afresh on each call through its static GetEngine.
        object engine = typeof(CLogTsIdMapper).Assembly.GetType("CSwMuxEngine").GetMethod("GetEngine", Any).Invoke(null, null);
        // The engine's TsIn or TsOut method gives the component for idx; its private m_gParams
        // maps parameter names such as IpPars to the text last sent, which stays there between
        // calls.
        return (IDictionary<string, string>)Field(engine.GetType().GetMethod(component, Any).Invoke(engine, new object[] { idx }), "m_gParams");
    }

    public IoHandlersTests()
    {
        // Seeds the app configuration registry before each fact, as the handler tests do.
        Sample.InitAppConfigRegistry();
    }

    // The handler of the configuration's output 101 with its control, worked once for the configuration;
    // a modulator output port is given to the mapper after its port check (the device stand-in has none)
    static CTsOutHandler StartOutput(CRemuxConfigData config, TsOutControl control, out int idx, IoItfType modulator = IoItfType.None)
    {
        var mapper = new CLogTsIdMapper();
        mapper.SetLogTsIdPortMapping(config.GetLogTsIdIoPortMappings());
        // The private topology dictionary is changed only when a modulator type is given;
        // otherwise the configured IP output port stays.
        if (modulator != IoItfType.None)
            ((Dictionary<int, LogTsIdDescrType>)Field(mapper, "m_gTopoOutIdx2LogTsIdDescrMapping"))[mapper.OutIdx2TopoOutIdx(0)] =
                new LogTsIdDescrType(new LogTsIdType(101), new TsHwPortType(0, 0, 1, modulator), "Modulator output");
        // The TS uses logical id 101 to match the configuration's output, and it carries a fresh
        // allocator with nothing allocated.
        var ts = new CTs(new NwIdType(1), new TsIdType(1), new LogTsIdType(101));
        ts.Allocator = new CAllocator();
        var tssOut = new CTsCollection();
        tssOut.AddTs(ts);
        var iunk = new IUnknownWrapper.CIUnknownRcw(Guid.Empty, 21);
        // idx is set before Init because Init and the worker both take this topology output index.
        idx = mapper.OutIdx2TopoOutIdx(0);

        var handler = new CTsOutHandler();
        // Only tssOut holds a TS; the input and actual collections passed are empty.
        handler.Init(iunk, control, new CTsCollection(), tssOut, new CTsCollection(), null, null, 0, mapper, config, idx);
        handler.InitWorker(iunk);
        // One ConfigChanged worker pass followed by a UI pass sends the configured parameters that
        // the tests then read.
        var change = RemuxChangeType.ConfigChanged;
        handler.DoSomethingWork(ref change);
        handler.DoSomethingUI();
        return handler;
    }

    [Fact]
    public void TsOutputAppliesTheConfiguredAndEditedParameters()
    {
        var config = CRemuxConfigData.CreateNewRemuxConfigData();
        config.Load(Sample.ConfigPath());
        var control = new TsOutControl();
        var handler = StartOutput(config, control, out int idx);
        var sent = EngineParams("TsOut", idx);
        // 127.0.0.1:5000, time to live 1, 7 TPs per IP packet, protocol automatic (2)
        Assert.Equal("{127,0,0,1,5000,1,7,2,0,0,0,0,0}", sent["IpPars"]);
        // The second value is the configured bitrate, 2,000,000 bps.
        Assert.Equal("{109,2000000}", sent["Bitrate"]);
        Assert.Equal("{1}", sent["OutputEnable"]);

        // A new port is accepted and IpPars is resent with the same address and the new port 5002.
        var port = new GenericNum.NewGenericNumEventArgs { GenericNum = 5002 };
        Raise(handler, "IpPortChanged", control, port);
        Assert.True(port.Accepted);
        Assert.StartsWith("{127,0,0,1,5002,", sent["IpPars"]);
        // An RF rate of 474000 is accepted on this output, while an RF level of 50 is refused
        // (Accepted stays false).
        var rf = new Rate.NewRateEventArgs { NewRate = 474000 };
        Raise(handler, "RfRateChanged", control, rf);
        Assert.True(rf.Accepted);
        var level = new GenUpDown.NewGenUpDownEventArgs { NewSelection = 50 };
        Raise(handler, "RfLevelChanged", control, level);
        Assert.False(level.Accepted);
        // A bitrate typed in the IP settings form reaches the output and stays shown
        var rate = (Rate)Field(Field(control, "m_gIpSettingsForm"), "rate1");
        ((TextBox)Field(rate, "RateTextBox")).Text = "2500000";
        Assert.Equal("{109,2500000}", sent["Bitrate"]);
        int shown = 0;
        rate.GetRate(ref shown);
        Assert.Equal(2500000, shown);
        handler.Dispose();
    }

    [Fact]
    public void Dvbt2FormShowsTheConfiguredParametersAndRfLevel()
    {
        var config = CRemuxConfigData.CreateNewRemuxConfigData();
        config.Load(Sample.ConfigPath());
        LogTsIdDescrType[] ports = null;
        Dictionary<LogTsIdType, TsOutConfigType> outs = null;
        Dictionary<LogTsIdType, TsInConfigType> ins = null;
        // GetConfig returns the port mappings and the per-logical-id output and input
        // configurations, which are edited here and written back with SetConfig before the handler
        // starts.
        config.GetConfig(ref ports, ref outs, ref ins);
        // Output 101 on a DVB-T2 modulator: 7 MHz, 8K, GI 1/8, 64-QAM 3/4, network 0x3001, RF 578 MHz at -10 dBm
        var out101 = outs[new LogTsIdType(101)];
        out101.m_TsOutParams = new Dvbt2OutParsType(
            new Dvbt2T2GeneralType(Dvbt2Bandwidth.BW_7MHZ, false, Dvbt2FftMode.FFT_8K, Dvbt2GuardInterval.G_1_8,
                Dvbt2L1Modulation.QAM16, 7, Dvbt2Papr.None, Dvbt2Miso.Off, 0x3001, 0x8001, 5, 0),
            new Dvbt2T2FrameType(2, 59), new Dvbt2FefType(),
            new Dvbt2PlpType(Dvbt2PlpModulation.QAM64, Dvbt2PlpCodeRate.CR_3_4, Dvbt2PlpFec.LDPC_64K, 0, 3, false, false, true, 202),
            new Dvbt2RfType(new RfFrequencyType(578000000), new RfLevelType(-10.0)));
        // The changed value is stored back under 101 before SetConfig is called.
        outs[new LogTsIdType(101)] = out101;
        config.SetConfig(ports, outs, ins);
        var control = new TsOutControl();
        // Passing Dvbt2Out puts a modulator port in place of the configured one, so the handler
        // sends DVB-T2 modulator control.
        var handler = StartOutput(config, control, out int idx, IoItfType.Dvbt2Out);
        var sent = EngineParams("TsOut", idx);
        // Keeps what the first pass sent, to compare after OK.
        string configured = sent["ModControlDvbt2"];

        var t2 = new Dvbt2Settings.Dvbt2ParsType();
        // The control's DVB-T2 settings read back the bandwidth, FFT mode, guard interval and PLP
        // modulation and code rate that were configured.
        control.GetDvbt2ModControl(ref t2);
        Assert.Equal((Dvbt2Bandwidth.BW_7MHZ, Dvbt2FftMode.FFT_8K, Dvbt2GuardInterval.G_1_8, Dvbt2PlpModulation.QAM64, Dvbt2PlpCodeRate.CR_3_4),
            (t2.General.Bandwidth, t2.General.FftMode, t2.General.GuardInterval, t2.Plp0.Modulation, t2.Plp0.CodeRate));
        // OK without a change sends the configured parameters again
        ((EventHandler)Field(control, "OnSettingsOkClicked"))(control, EventArgs.Empty);
        Assert.Equal(configured, sent["ModControlDvbt2"]);

        // The RF level box shows the configured level; a new level goes to the modulator (-12.0 dBm, in 0.1 dBm)
        var level = (GenUpDown)Field(Field(control, "m_gDvbt2SettingsForm"), "rfLevel");
        string text = null;
        level.GetSelection(ref text);
        Assert.Equal("-10.0", text);
        ((DomainUpDown)Field(level, "GenDomainUpDown")).SelectedIndex = 24;
        Assert.Equal("{-120}", sent["OutputLevel"]);
        handler.Dispose();
    }

    [Fact]
    public void TsInputSendsTheConfiguredIpParametersWithTheirProtocol()
    {
        // One IP input on the NIC with logical id 3; being the only non-file input, it has input
        // index 0.
        var ports = new[] { new LogTsIdDescrType(new LogTsIdType(3), new TsNicPortType(new IpAddressType(127, 0, 0, 1), IoItfType.TsIpIn), "ip in") };
        var mapper = new CLogTsIdMapper();
        mapper.SetLogTsIdPortMapping(ports);
        var config = CRemuxConfigData.CreateNewRemuxConfigData();
        var tsIn = new TsInConfigType();
        tsIn.m_TsInParams = new IpInParsType(new IpAddressType(127, 0, 0, 1), 5004, new IpAddressType(0, 0, 0, 0), 0, IpProtocol.Rtp, IpFecMode.Disable, false);
        // The configuration is built in code, with no outputs, so the handler sees only this
        // input's parameters.
        config.SetConfig(ports, new Dictionary<LogTsIdType, TsOutConfigType>(), new Dictionary<LogTsIdType, TsInConfigType> { { new LogTsIdType(3), tsIn } });
        var control = new TsInControl();
        var iunk = new IUnknownWrapper.CIUnknownRcw(Guid.Empty, 21);
        int idx = mapper.InIdx2TopoInIdx(0);

        var handler = new CTsInHandler();
        handler.Init(iunk, control, null, null, 0, mapper, config, idx);
        handler.InitWorker(iunk);
        // TsInIfPars is the change type used for the worker pass.
        var change = RemuxChangeType.TsInIfPars;
        handler.DoSomethingWork(ref change);
        handler.DoSomethingUI();
        // 127.0.0.1:5004, no source filter, RTP (1)
        Assert.Equal("{127,0,0,1,5004,0,0,0,0,0,0,1,0,0}", EngineParams("TsIn", idx)["IpPars"]);
        handler.Dispose();
    }

    // An IP input on this machine's NIC; its multicast group is a setting the engine stand-in holds
    static CRemuxConfigData IpInConfig(int portNr)
    {
        // The file name is fixed, so each call overwrites the previous file before loading it;
        // IpInConfig(7222) replaces the first configuration's file.
        string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "IpInConfig.xml");
        System.IO.File.WriteAllText(file, "<RemuxConfig><LogTsIdIoPortMappings><LogTsIdIoPortMapping LogTsId=\"2\" DescrName=\"IP input\">"
            + "<InPort><IP><NIC IpAddress=\"127.0.0.1\" /></IP></InPort></LogTsIdIoPortMapping></LogTsIdIoPortMappings>"
            + "<TsIns><TsIn LogTsId=\"2\"><TsInPars><IP IpAddress=\"239.1.2.3\" IpPortNr=\"" + portNr + "\" IpProtocol=\"udp\" /></TsInPars></TsIn></TsIns></RemuxConfig>");
        var config = CRemuxConfigData.CreateNewRemuxConfigData();
        config.Load(file);
        return config;
    }

    [Fact]
    public void TsInputGetsItsParametersOnAFirstAndANewConfiguration()
    {
        var config = IpInConfig(7221);
        var mapper = new CLogTsIdMapper();
        mapper.SetLogTsIdPortMapping(config.GetLogTsIdIoPortMappings());
        var sent = EngineParams("TsIn", mapper.InIdx2TopoInIdx(0));
        // Cleared first, so IpPars left by an earlier fact cannot satisfy the poll below.
        sent.Clear();
        var control = new TsInControl();
        // RemuxMain gets this one TsInControl and no file inputs or outputs.
        var main = new MuxXpert.RemuxMain(null, null, 0, config, control, null, new[] { control }, new ITsFileInControl[0], new TsOutControl[0], DvbCharTable.char_table_auto_detect);
        object form = Field(control, "m_gIpSettingsForm");   // the input's "TS over IP Settings"
        var ip = (IpAddress)Field(form, "ipAddress1");
        string shown = null;
        // Polled as the main window's timer does, until the engine holds 'expected' and the form 'address'
        Action<string, string> pollUntil = (expected, address) =>
        {
            // Polls for at most 20 s in 10 ms steps and stops once both values agree; the
            // assertions after the loop then report the last values if time ran out.
            for (DateTime end = DateTime.Now.AddSeconds(20); DateTime.Now < end && !(sent.TryGetValue("IpPars", out var v) && v == expected && shown == address); )
            {
                main.PollHandlers();
                ip.GetIpAddress(ref shown);
                System.Threading.Thread.Sleep(10);
            }
            Assert.Equal(expected, sent["IpPars"]);
            Assert.Equal(address, shown);
        };
        // The finally block stops the handlers and the system even when an assertion fails.
        try
        {
            main.CreateHandlers();
            main.CreateInitAndStartSystem();
            // 239.1.2.3:7221, no source filter, UDP (0)
            pollUntil("{239,1,2,3,7221,0,0,0,0,0,0,0,0,0}", "239.1.2.3");
            int port = 0;
            ((GenericNum)Field(form, "ipPort1")).GetGenericNum(ref port);
            Assert.Equal(7221, port);
            string protocol = null;
            ((Protocol)Field(form, "protocol1")).GetProtocol(ref protocol);
            // The protocol text comes back with a leading space, as the control shows it.
            Assert.Equal(" UDP", protocol);

            // A new configuration with port 7222 must reach both the engine and the form through
            // polling alone.
            main.SetNewConfig(IpInConfig(7222));
            pollUntil("{239,1,2,3,7222,0,0,0,0,0,0,0,0,0}", "239.1.2.3");

            // Leaving the address box after an edit sends it with the configured port and protocol
            ((System.Windows.Forms.TextBox)Field(ip, "ipTextBox4")).Text = "4";
            // Validation resends at once, so no poll is needed before the assertion.
            Raise(ip, "ipTextBox_Validated", ip, EventArgs.Empty);
            Assert.Equal("{239,1,2,4,7222,0,0,0,0,0,0,0,0,0}", sent["IpPars"]);
        }
        finally
        {
            main.StopHandlers();
            main.StopSystem();
        }
    }

    [Fact]
    public void OutputRatesFollowTheModulationStandards()
    {
        // The rate methods are static, so they are invoked with a null target.
        Func<string, object[], int> rate = (name, args) => (int)typeof(CTsOutHandler).GetMethod(name, Any).Invoke(null, args);
        // DVB-S QPSK 3/4 and DVB-S2 8PSK 2/3 (normal frames, no pilots) at 27.5 MBd
        Assert.InRange(rate("DvbsTsRateFromSymRate", new object[] { 27500000, ModType.Dvbs_QPSK, ModCodeRate.CR_3_4, DvbS2ModPars.PilotsOff, DvbS2ModPars.LongFrame }), 38010000, 38020000);
        Assert.InRange(rate("DvbsTsRateFromSymRate", new object[] { 27500000, ModType.Dvbs2_8PSK, ModCodeRate.CR_2_3, DvbS2ModPars.PilotsOff, DvbS2ModPars.LongFrame }), 54400000, 54500000);
        // 8PSK at 6/7 is a pairing that DVB-S2 does not define, and the method returns 0 for it.
        Assert.Equal(0, rate("DvbsTsRateFromSymRate", new object[] { 27500000, ModType.Dvbs2_8PSK, ModCodeRate.CR_6_7, DvbS2ModPars.PilotsOff, DvbS2ModPars.LongFrame }));
        // J.83 annex A: 50.87 Mbps of 256-QAM at 6.9 MBd; annex B has fixed symbol rates
        Assert.InRange(rate("QamSymRateFromTsRate", new object[] { 50870588, ModType.QAM256, J83Annex.A, QambInterleaving.Null }), 6899990, 6900010);
        // For annex B, the TS rate passed is 0 and the 256-QAM symbol rate still comes back fixed.
        Assert.Equal(5360537, rate("QamSymRateFromTsRate", new object[] { 0, ModType.QAM256, J83Annex.B, QambInterleaving.I128_J1 }));
        // ATSC 8-VSB
        Assert.Equal(19392658, rate("AtscComputeTsRate", new object[] { AtscModPar.VSB8 }));
    }
}
