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
        Sample.InitAppConfigRegistry();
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
