using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using GarleRio.Mux.CommonTypes;
using RemuxConfigData;
using RemuxConfigDataTypes;
using TsComposer;
using Xunit;

public class ConfigTests
{
    static string SamplePath()
    {
        var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "config", "RemuxConfig.xml")))
            dir = dir.Parent;
        return Path.Combine(dir.FullName, "config", "RemuxConfig.xml");
    }

    static CRemuxConfigData Load(string xml)
    {
        var config = CRemuxConfigData.CreateNewRemuxConfigData();
        config.Init(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
        return config;
    }

    static CRemuxConfigData SaveAndLoad(CRemuxConfigData config)
    {
        string path = Path.GetTempFileName();
        config.Save(path);
        var again = CRemuxConfigData.CreateNewRemuxConfigData();
        again.Load(path);
        File.Delete(path);
        return again;
    }

    static void AssertSample(CRemuxConfigData config)
    {
        var ports = config.GetLogTsIdIoPortMappings();
        Assert.Equal(2, ports.Length);
        var filePort = (TsFilePortType)ports.Single(p => p.IoPort.IsInput).IoPort;
        Assert.Equal(IoItfType.TsFileIn, filePort.IoItf);
        var outDescr = ports.Single(p => p.IoPort.IsOutput);
        var nic = (TsNicPortType)outDescr.IoPort;
        Assert.Equal(IoItfType.TsIpOut, nic.IoItf);
        Assert.Equal("127.0.0.1", nic.IpAddress.ToString());
        Assert.Equal("IP output", outDescr.DescrName);

        var file = (FileInParsType)config.GetTsInPars(new LogTsIdType(1));
        var playList = (PlayListType)file.PlayList;
        Assert.True(playList.Play);
        Assert.Equal("config/sample.ts", playList.PlayListItems.Single().Filename);

        var outId = new LogTsIdType(101);
        NwIdType nwId = NwIdType.Undefined, onwId = NwIdType.Undefined;
        TsIdType tsId = TsIdType.Undefined;
        config.GetDvbAttrByLogTsId(outId, ref nwId, ref onwId, ref tsId);
        Assert.Equal(1, nwId.m_NwId);
        Assert.Equal(1, tsId.m_TsId);
        var ip = (IpOutParsType)config.GetTsOutPars(outId);
        Assert.Equal(5000, ip.IpPortNr);
        Assert.Equal("127.0.0.1", ip.IpAddress.ToString());
        var composition = (TsCompositionType)config.GetTsComposition(outId);
        var tsWide = composition.m_gTsWideComposition;
        Assert.Equal(1, ((LogTsSelType)tsWide.m_gTsSels.Single()).LogTsId.m_LogTsId);
        Assert.Equal(SelectionMethod.Negative, tsWide.m_TsSvcsSubsetSel.SelMethod);
    }

    [Fact]
    public void SampleLoadsAndSurvivesSaveAndLoad()
    {
        var config = CRemuxConfigData.CreateNewRemuxConfigData();
        config.Load(SamplePath());
        AssertSample(config);
        AssertSample(SaveAndLoad(config));
    }

    [Theory]
    [InlineData("<TsOuts><TsOut LogTsId=\"101\" TsId=\"1\" /></TsOuts>", "<TsOut")]
    [InlineData("<TsIns><TsIn LogTsId=\"1\"><TsInPars><Tape /></TsInPars></TsIn></TsIns>", "<Tape")]
    [InlineData("<TsOuts><TsOut LogTsId=\"101\" NwId=\"1\" TsId=\"1\"><TsOutPars><IP Bitrate=\"x\" /></TsOutPars></TsOut></TsOuts>", "Bitrate")]
    public void ErrorsEndInConfigDataExceptionNamingTheNode(string part, string named)
    {
        string xml = File.ReadAllText(SamplePath());
        xml = xml.Substring(0, xml.IndexOf("<TsIns>")) + part + "</RemuxConfig>";
        var e = Assert.Throws<ConfigDataException>(() => Load(xml));
        Assert.Contains(named, e.Message);
    }

    [Fact]
    public void PortKindsAreReadAndWrittenBack()
    {
        string xml = "<RemuxConfig><LogTsIdIoPortMappings>"
            + "<LogTsIdIoPortMapping LogTsId=\"1\"><InPort><IP><DTE3100 IpAddress=\"127.0.0.1\" PortNr=\"2\" /></IP></InPort></LogTsIdIoPortMapping>"
            + "<LogTsIdIoPortMapping LogTsId=\"2\"><InPort><AVENC><DTA2180 RelDvcNr=\"0\" PortNr=\"1\" /></AVENC></InPort></LogTsIdIoPortMapping>"
            + "<LogTsIdIoPortMapping LogTsId=\"3\"><OutPort><DVBS2><DTA107S2 RelDvcNr=\"1\" PortNr=\"1\" /></DVBS2></OutPort></LogTsIdIoPortMapping>"
            + "<LogTsIdIoPortMapping LogTsId=\"4\"><OutPort><DVBH><DTA110 RelDvcNr=\"0\" PortNr=\"1\" /></DVBH></OutPort></LogTsIdIoPortMapping>"
            + "</LogTsIdIoPortMappings></RemuxConfig>";
        var config = Load(xml);
        foreach (var loaded in new[] { config, SaveAndLoad(config) })
        {
            var ports = loaded.GetLogTsIdIoPortMappings().Select(p => p.IoPort).ToArray();
            var nw = (TsNwPortType)ports[0];
            Assert.Equal(new object[] { 3100, "127.0.0.1", 2, IoItfType.TsIpIn, true },
                         new object[] { nw.AdapterType, nw.IpAddress.ToString(), nw.PortNr, nw.IoItf, nw.IsInput });
            Assert.Equal(IoItfType.AvEncIn, ports[1].IoItf);
            Assert.True(ports[1].IsInput);
            var s2 = (TsHwPortType)ports[2];
            Assert.Equal(new object[] { 107, 1, IoItfType.Dvbs2Out, true },
                         new object[] { s2.AdapterType, s2.RelDvcNr, s2.IoItf, s2.IsOutput });
            Assert.Equal(IoItfType.DvbhOut, ports[3].IoItf);
            Assert.True(ports[3].IsOutput);
            // Outputs without a TsOut entry have undefined DVB ids, which the saved file keeps.
            NwIdType nwId = new NwIdType(7), onwId = new NwIdType(7);
            TsIdType tsId = new TsIdType(7);
            loaded.GetDvbAttrByLogTsId(new LogTsIdType(3), ref nwId, ref onwId, ref tsId);
            Assert.True(nwId.IsUndefined && tsId.IsUndefined);
        }
    }
}
