using System;
using System.Collections.Generic;
using System.Reflection;
using Allocator;
using GarleRio.Mux.CommonTypes;
using GarleRio.RemuxCommon;
using Microsoft.Win32;
using MultiplexConfig;
using RemuxConfigData;
using RemuxConfigDataTypes;
using RemuxControls;
using Xunit;

// The TS input and output handlers (they build once 020's RoMuxConfigs does)
public class IoHandlersTests
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
    static object Field(object o, string name) => o.GetType().GetField(name, Any).GetValue(o);
    static void Raise(object handler, string name, object control, EventArgs e) => handler.GetType().GetMethod(name, Any).Invoke(handler, new[] { control, e });

    // Parameters the engine stand-in holds for its TS input ("TsIn") or output ("TsOut") idx
    static IDictionary<string, string> EngineParams(string component, int idx)
    {
        object engine = typeof(CLogTsIdMapper).Assembly.GetType("CSwMuxEngine").GetMethod("GetEngine", Any).Invoke(null, null);
        return (IDictionary<string, string>)Field(engine.GetType().GetMethod(component, Any).Invoke(engine, new object[] { idx }), "m_gParams");
    }

    public IoHandlersTests()
    {
        Registry.CurrentUser.CreateSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\IoLocations").Close();
    }

    [Fact]
    public void TsOutputAppliesTheConfiguredAndEditedParameters()
    {
        var config = CRemuxConfigData.CreateNewRemuxConfigData();
        config.Load(Sample.ConfigPath());
        var mapper = new CLogTsIdMapper();
        mapper.SetLogTsIdPortMapping(config.GetLogTsIdIoPortMappings());
        var ts = new CTs(new NwIdType(1), new TsIdType(1), new LogTsIdType(101));
        ts.Allocator = new CAllocator();
        var tssOut = new CTsCollection();
        tssOut.AddTs(ts);
        var control = new TsOutControl();
        var iunk = new IUnknownWrapper.CIUnknownRcw(Guid.Empty, 21);
        int idx = mapper.OutIdx2TopoOutIdx(0);

        var handler = new CTsOutHandler();
        handler.Init(iunk, control, new CTsCollection(), tssOut, new CTsCollection(), null, null, 0, mapper, config, idx);
        handler.InitWorker(iunk);
        var change = RemuxChangeType.ConfigChanged;
        handler.DoSomethingWork(ref change);
        handler.DoSomethingUI();
        var sent = EngineParams("TsOut", idx);
        // 127.0.0.1:5000, time to live 1, 7 TPs per IP packet, protocol automatic (2)
        Assert.Equal("{127,0,0,1,5000,1,7,2,0,0,0,0,0}", sent["IpPars"]);
        Assert.Equal("{109,2000000}", sent["Bitrate"]);
        Assert.Equal("{1}", sent["OutputEnable"]);

        var port = new GenericNum.NewGenericNumEventArgs { GenericNum = 5002 };
        Raise(handler, "IpPortChanged", control, port);
        Assert.True(port.Accepted);
        Assert.StartsWith("{127,0,0,1,5002,", sent["IpPars"]);
        var rf = new Rate.NewRateEventArgs { NewRate = 474000 };
        Raise(handler, "RfRateChanged", control, rf);
        Assert.True(rf.Accepted);
        var level = new GenUpDown.NewGenUpDownEventArgs { NewSelection = 50 };
        Raise(handler, "RfLevelChanged", control, level);
        Assert.False(level.Accepted);
        handler.Dispose();
    }

    [Fact]
    public void TsInputSendsTheConfiguredIpParametersWithTheirProtocol()
    {
        var ports = new[] { new LogTsIdDescrType(new LogTsIdType(3), new TsNicPortType(new IpAddressType(127, 0, 0, 1), IoItfType.TsIpIn), "ip in") };
        var mapper = new CLogTsIdMapper();
        mapper.SetLogTsIdPortMapping(ports);
        var config = CRemuxConfigData.CreateNewRemuxConfigData();
        var tsIn = new TsInConfigType();
        tsIn.m_TsInParams = new IpInParsType(new IpAddressType(127, 0, 0, 1), 5004, new IpAddressType(0, 0, 0, 0), 0, IpProtocol.Rtp, IpFecMode.Disable, false);
        config.SetConfig(ports, new Dictionary<LogTsIdType, TsOutConfigType>(), new Dictionary<LogTsIdType, TsInConfigType> { { new LogTsIdType(3), tsIn } });
        var control = new TsInControl();
        var iunk = new IUnknownWrapper.CIUnknownRcw(Guid.Empty, 21);
        int idx = mapper.InIdx2TopoInIdx(0);

        var handler = new CTsInHandler();
        handler.Init(iunk, control, null, null, 0, mapper, config, idx);
        handler.InitWorker(iunk);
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
        sent.Clear();
        var control = new TsInControl();
        var main = new MuxXpert.RemuxMain(null, null, 0, config, control, null, new[] { control }, new ITsFileInControl[0], new TsOutControl[0], DvbCharTable.char_table_auto_detect);
        object form = Field(control, "m_gIpSettingsForm");   // the input's "TS over IP Settings"
        var ip = (IpAddress)Field(form, "ipAddress1");
        string shown = null;
        // Polled as the main window's timer does, until the engine holds 'expected' and the form 'address'
        Action<string, string> pollUntil = (expected, address) =>
        {
            for (DateTime end = DateTime.Now.AddSeconds(20); DateTime.Now < end && !(sent.TryGetValue("IpPars", out var v) && v == expected && shown == address); )
            {
                main.PollHandlers();
                ip.GetIpAddress(ref shown);
                System.Threading.Thread.Sleep(10);
            }
            Assert.Equal(expected, sent["IpPars"]);
            Assert.Equal(address, shown);
        };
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
            Assert.Equal(" UDP", protocol);

            main.SetNewConfig(IpInConfig(7222));
            pollUntil("{239,1,2,3,7222,0,0,0,0,0,0,0,0,0}", "239.1.2.3");

            // Leaving the address box after an edit sends it with the configured port and protocol
            ((System.Windows.Forms.TextBox)Field(ip, "ipTextBox4")).Text = "4";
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
        Func<string, object[], int> rate = (name, args) => (int)typeof(CTsOutHandler).GetMethod(name, Any).Invoke(null, args);
        // DVB-S QPSK 3/4 and DVB-S2 8PSK 2/3 (normal frames, no pilots) at 27.5 MBd
        Assert.InRange(rate("DvbsTsRateFromSymRate", new object[] { 27500000, ModType.Dvbs_QPSK, ModCodeRate.CR_3_4, DvbS2ModPars.PilotsOff, DvbS2ModPars.LongFrame }), 38010000, 38020000);
        Assert.InRange(rate("DvbsTsRateFromSymRate", new object[] { 27500000, ModType.Dvbs2_8PSK, ModCodeRate.CR_2_3, DvbS2ModPars.PilotsOff, DvbS2ModPars.LongFrame }), 54400000, 54500000);
        Assert.Equal(0, rate("DvbsTsRateFromSymRate", new object[] { 27500000, ModType.Dvbs2_8PSK, ModCodeRate.CR_6_7, DvbS2ModPars.PilotsOff, DvbS2ModPars.LongFrame }));
        // J.83 annex A: 50.87 Mbps of 256-QAM at 6.9 MBd; annex B has fixed symbol rates
        Assert.InRange(rate("QamSymRateFromTsRate", new object[] { 50870588, ModType.QAM256, J83Annex.A, QambInterleaving.Null }), 6899990, 6900010);
        Assert.Equal(5360537, rate("QamSymRateFromTsRate", new object[] { 0, ModType.QAM256, J83Annex.B, QambInterleaving.I128_J1 }));
        // ATSC 8-VSB
        Assert.Equal(19392658, rate("AtscComputeTsRate", new object[] { AtscModPar.VSB8 }));
    }
}
