/*
 * Tests a remux configuration store that reads an XML description of logical transport streams,
 * writes it back to a file and answers typed queries per logical TS id. Each test builds a
 * configuration from the sample file, from inline XML or from objects given to SetConfig. Most
 * tests then pass it through SaveAndLoad, so the same assertions check both the reader and the
 * writer. Load parses from memory, while SaveAndLoad goes through a real temporary file and a
 * second, fresh instance, so nothing kept in memory can hide a field the writer drops.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using GarleRio.Mux.CommonTypes;
using RemuxConfigData;
using RemuxConfigDataTypes;
using TsComposer;
using TableAssembler;
using Xunit;

public class ConfigTests
{
    /// <summary>
    /// Init takes a stream, so the text is encoded as UTF-8 bytes first; each call starts from a
    /// new instance made by the factory.
    /// </summary>
    static CRemuxConfigData Load(string xml)
    {
        var config = CRemuxConfigData.CreateNewRemuxConfigData();
        config.Init(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
        return config;
    }

    static CRemuxConfigData SaveAndLoad(CRemuxConfigData config)
    {
        // GetTempFileName creates an empty file, which Save overwrites; the file is deleted as
        // soon as Load returns, so the returned instance must already hold everything it read.
        string path = Path.GetTempFileName();
        config.Save(path);
        var again = CRemuxConfigData.CreateNewRemuxConfigData();
        again.Load(path);
        File.Delete(path);
        return again;
    }

    /// <summary>
    /// Checks the sample's content: exactly two port mappings, one file input and one IP output.
    /// Single fails the check if there is more than one input or more than one output.
    /// </summary>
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

        // Logical id 1 is the file input; its play list is switched on and holds one item.
        var file = (FileInParsType)config.GetTsInPars(new LogTsIdType(1));
        var playList = (PlayListType)file.PlayList;
        Assert.True(playList.Play);
        Assert.Equal("config/sample.ts", playList.PlayListItems.Single().Filename);

        var outId = new LogTsIdType(101);
        // GetDvbAttrByLogTsId returns the ids through ref parameters, so they must be assigned
        // first; the original network id is filled too but is not checked.
        NwIdType nwId = NwIdType.Undefined, onwId = NwIdType.Undefined;
        TsIdType tsId = TsIdType.Undefined;
        config.GetDvbAttrByLogTsId(outId, ref nwId, ref onwId, ref tsId);
        Assert.Equal(1, nwId.m_NwId);
        Assert.Equal(1, tsId.m_TsId);
        var ip = (IpOutParsType)config.GetTsOutPars(outId);
        Assert.Equal(5000, ip.IpPortNr);
        Assert.Equal("127.0.0.1", ip.IpAddress.ToString());
        // The TS-wide composition of output 101 takes exactly one whole stream, logical id 1, and
        // selects its services with the negative method.
        var composition = (TsCompositionType)config.GetTsComposition(outId);
        var tsWide = composition.m_gTsWideComposition;
        Assert.Equal(1, ((LogTsSelType)tsWide.m_gTsSels.Single()).LogTsId.m_LogTsId);
        Assert.Equal(SelectionMethod.Negative, tsWide.m_TsSvcsSubsetSel.SelMethod);
    }

    [Fact]
    public void SampleLoadsAndSurvivesSaveAndLoad()
    {
        var config = CRemuxConfigData.CreateNewRemuxConfigData();
        config.Load(Sample.ConfigPath());
        AssertSample(config);
        config = SaveAndLoad(config);
        AssertSample(config);
        // A loaded file can be saved over.
        string path = Path.GetTempFileName();
        // A copy is used so the sample itself is never rewritten; saving to the path just loaded
        // requires that Load leaves the file free to be overwritten.
        File.Copy(Sample.ConfigPath(), path, true);
        config.Load(path);
        config.Save(path);
        File.Delete(path);
    }

    /// <summary>
    /// The cases are a TsOut missing the NwId that the third case carries, an input parameter
    /// element of an unknown kind, and an IP bitrate that is no number; the message must contain
    /// the offending element or attribute name.
    /// </summary>
    [Theory]
    [InlineData("<TsOuts><TsOut LogTsId=\"101\" TsId=\"1\" /></TsOuts>", "<TsOut")]
    [InlineData("<TsIns><TsIn LogTsId=\"1\"><TsInPars><Tape /></TsInPars></TsIn></TsIns>", "<Tape")]
    [InlineData("<TsOuts><TsOut LogTsId=\"101\" NwId=\"1\" TsId=\"1\"><TsOutPars><IP Bitrate=\"x\" /></TsOutPars></TsOut></TsOuts>", "Bitrate")]
    public void ErrorsEndInConfigDataExceptionNamingTheNode(string part, string named)
    {
        // Keeps everything in front of the TsIns element and appends only the faulty part plus the
        // closing root tag; if the sample lacked "<TsIns>", IndexOf would return -1 and Substring
        // would throw before Init runs.
        string xml = File.ReadAllText(Sample.ConfigPath());
        xml = xml.Substring(0, xml.IndexOf("<TsIns>")) + part + "</RemuxConfig>";
        var e = Assert.Throws<ConfigDataException>(() => Load(xml));
        Assert.Contains(named, e.Message);
    }

    [Fact]
    public void PortKindsAreReadAndWrittenBack()
    {
        // Logical ids 1 to 4 cover an IP input, an encoder input and two hardware outputs; the
        // expected adapter types, 3100 and 107, are the digits that follow the letters in the
        // device element names.
        string xml = "<RemuxConfig><LogTsIdIoPortMappings>"
            + "<LogTsIdIoPortMapping LogTsId=\"1\"><InPort><IP><DTE3100 IpAddress=\"127.0.0.1\" PortNr=\"2\" /></IP></InPort></LogTsIdIoPortMapping>"
            + "<LogTsIdIoPortMapping LogTsId=\"2\"><InPort><AVENC><DTA2180 RelDvcNr=\"0\" PortNr=\"1\" /></AVENC></InPort></LogTsIdIoPortMapping>"
            + "<LogTsIdIoPortMapping LogTsId=\"3\"><OutPort><DVBS2><DTA107S2 RelDvcNr=\"1\" PortNr=\"1\" /></DVBS2></OutPort></LogTsIdIoPortMapping>"
            + "<LogTsIdIoPortMapping LogTsId=\"4\"><OutPort><DVBH><DTA110 RelDvcNr=\"0\" PortNr=\"1\" /></DVBH></OutPort></LogTsIdIoPortMapping>"
            + "</LogTsIdIoPortMappings></RemuxConfig>";
        var config = Load(xml);
        // The same checks run on the parsed configuration and on its saved copy; the ports array
        // follows the order of the mappings in the XML.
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

    [Fact]
    public void OutputParameterSetsAreWrittenAsTheyAreRead()
    {
        // One parameter set per kind, given logical id 100 plus its index: 100 is ASI, 101 DVB-S2X
        // and 102 DVB-T2.
        var pars = new TsOutParsType[] {
            new AsiOutParsType(new BitrateType(1000000), TxMode.TmAdd16),
            new Dvbs2OutParsType(true, new SymbolRateType(27500000), ModType.Dvbs2X_64APSK, ModCodeRate.CR_11_15, DvbS2ModPars.PilotsOn,
                                 DvbS2ModPars.LongFrame, DvbS2Rolloff.Rolloff_5pct, new RfFrequencyType(1200000000), RfLevelType.Undefined),
            new Dvbt2OutParsType(new Dvbt2T2GeneralType(Dvbt2Bandwidth.BW_8MHZ, false, Dvbt2FftMode.FFT_32K, Dvbt2GuardInterval.G_1_128,
                                     Dvbt2L1Modulation.QAM16, 7, Dvbt2Papr.None, Dvbt2Miso.Off, 1, 1, 1, 474000000),
                                 new Dvbt2T2FrameType(2, 59), new Dvbt2FefType(),
                                 new Dvbt2PlpType(Dvbt2PlpModulation.QAM256, Dvbt2PlpCodeRate.CR_3_5, Dvbt2PlpFec.LDPC_64K, 0, 3, false, false, true, 100),
                                 new Dvbt2RfType(new RfFrequencyType(474000000), RfLevelType.Undefined)),
        };
        var ports = new LogTsIdDescrType[pars.Length];
        var outs = new Dictionary<LogTsIdType, TsOutConfigType>();
        for (int i = 0; i < pars.Length; i++)
        {
            var id = new LogTsIdType(100 + i);
            ports[i] = new LogTsIdDescrType(id, new TsHwPortType(2137, 0, 1, IoItfType.AsiOut), "");
            // The four per-table arrays have 256 slots, one for each byte value of a table id, and
            // are allocated even when no table is configured.
            outs[id] = new TsOutConfigType { m_NwId = new NwIdType(1), m_OnwId = NwIdType.Undefined, m_TsId = new TsIdType(1),
                m_TsOutParams = pars[i], m_CustomTable = new bool[256], m_TableAsmAndGenInstr = new TableAssembler.TableAsmAndGenType[256],
                m_TableCycleProps = new ValueType[256], m_TableDescrSorting = new DescriptorUtils.DescrSortOrderType[256][] };
        }
        var config = CRemuxConfigData.CreateNewRemuxConfigData();
        config.SetConfig(ports, outs, new Dictionary<LogTsIdType, TsInConfigType>());
        config = SaveAndLoad(config);

        // Only a few fields of each set are compared: the transmit mode, the S2X flag with
        // modulation, code rate and roll-off, and the T2 FFT mode, data symbols and PLP code rate
        // and rotation.
        Assert.Equal(TxMode.TmAdd16, ((AsiOutParsType)config.GetTsOutPars(new LogTsIdType(100))).TransmitMode);
        var s2x = (Dvbs2OutParsType)config.GetTsOutPars(new LogTsIdType(101));
        Assert.Equal(new object[] { true, ModType.Dvbs2X_64APSK, ModCodeRate.CR_11_15, DvbS2Rolloff.Rolloff_5pct },
                     new object[] { s2x.IsDvbS2X, s2x.ModulationType, s2x.CodeRate, s2x.Rolloff });
        var t2 = (Dvbt2OutParsType)config.GetTsOutPars(new LogTsIdType(102));
        Assert.Equal(new object[] { Dvbt2FftMode.FFT_32K, 59, Dvbt2PlpCodeRate.CR_3_5, true },
                     new object[] { t2.General.FftMode, t2.T2Frame.NumDataSymbols, t2.Plp0.CodeRate, t2.Plp0.Rotation });
    }

    [Fact]
    public void TableAssemblyInstructionsAreWrittenAsTheyAreRead()
    {
        var id = new LogTsIdType(100);
        // Instructions go into slots 0x4E and 0x70; slot 0x42 stays empty for the null check at
        // the end.
        var outConfig = new TsOutConfigType { m_NwId = new NwIdType(1), m_OnwId = NwIdType.Undefined, m_TsId = new TsIdType(1),
            m_CustomTable = new bool[256], m_TableAsmAndGenInstr = new TableAsmAndGenType[256],
            m_TableCycleProps = new ValueType[256], m_TableDescrSorting = new DescriptorUtils.DescrSortOrderType[256][] };
        // One present event, id 5 with running status 4, carrying one new descriptor with tag 0x4D
        // and two data bytes; the start time is compared only as the raw value given here.
        var ev = new EventDescriptionType(new EventIdType(5), EitEventType.Present, new TimeType(0xEA1E120000L), new DurationType(0x013000),
                                          new RunningStatusType(4), new FlagType(0), new ValueType[] {
            new NewDescriptorType(new DescrTagType(0x4D), PrivDataSpecifierType.Undefined, DescrTagScope.Public, DescrInsertMode.Add, new byte[] { 1, 2 }, null) });
        outConfig.m_TableAsmAndGenInstr[0x4E] = new EitActualTableAsmInstrType(new EitActualSubTableAsmInstrType[] {
            new EitActualSubTableFromScratchType(new NewSvcSelType(new SvcIdType(9)), new ValueType[] { ev }) }, DefaultEitSubtable.Yes, 8, true);
        outConfig.m_TableAsmAndGenInstr[0x70] = new TdtFromScratchType();
        // Only slot 0x70 is flagged custom, so after reloading IsCustomTable must be false for
        // 0x4E even though that slot holds instructions.
        outConfig.m_CustomTable[0x70] = true;
        outConfig.m_TableCycleProps[0x70] = new TableCyclePropertiesType(new TableIdType(0x70), new CycleRateType(1.0), new CycleRateType(2.0),
            new SectionDistanceType(25), TablePriority.High, new VersionNrType(3), new VersionTimeType(10));
        var config = CRemuxConfigData.CreateNewRemuxConfigData();
        config.SetConfig(new[] { new LogTsIdDescrType(id, new TsHwPortType(2137, 0, 1, IoItfType.AsiOut), "") },
                         new Dictionary<LogTsIdType, TsOutConfigType> { { id, outConfig } }, new Dictionary<LogTsIdType, TsInConfigType>());
        config = SaveAndLoad(config);

        // The nested EIT structure is read back level by level; each Single fails if the writer
        // added or lost a subtable, an event or a descriptor.
        var eit = (EitActualTableAsmInstrType)config.GetTsTableAsmAndGeneration(id, new TableIdType(0x4E));
        var read = (EventDescriptionType)((EitActualSubTableFromScratchType)eit.m_gEitActualSubTableAsmInstrs.Single()).m_gEventDescriptions.Single();
        Assert.Equal(new object[] { DefaultEitSubtable.Yes, 8, 5, EitEventType.Present, 0xEA1E120000L, 4 },
                     new object[] { eit.m_eDefaultSubtable, eit.m_iMaxNrSegments, read.m_EventId.m_EventId, read.m_EventType,
                                    read.m_StartTime.m_Time, read.m_RunningStatus.m_RunningStatus });
        Assert.Equal(new byte[] { 1, 2 }, ((NewDescriptorType)read.m_gEventDescrs.Single()).m_gDescrData);
        Assert.False(config.IsCustomTable(id, new TableIdType(0x4E)));
        Assert.True(config.IsCustomTable(id, new TableIdType(0x70)));
        Assert.IsType<TdtFromScratchType>(config.GetTsTableAsmAndGeneration(id, new TableIdType(0x70)));
        var cycle = (TableCyclePropertiesType)config.GetTsTableCycleProperties(id, new TableIdType(0x70));
        Assert.Equal(new object[] { TablePriority.High, 3, 10 },
                     new object[] { cycle.m_Priority, cycle.m_VersionNr.m_VersionNr, cycle.m_MinimumVersionTime.m_NumSeconds });
        // A table id that was never set yields null rather than an exception.
        Assert.Null(config.GetTsTableAsmAndGeneration(id, new TableIdType(0x42)));
    }

    [Fact]
    public void AdaptationsAreWrittenAsTheyAreRead()
    {
        var id = new LogTsIdType(100);
        var svcSel = new LogSvcSelType(new LogTsIdType(1), new SvcIdType(1));
        var compSel = new TagCompSelType(new ComponentTagType(2));
        // The adaptation takes seven lists; four are null here, which the writer must accept,
        // while the component, service and PCR lists have entries.
        var adaptation = new TsAdapter.TsAdaptationType(
            new TsAdapter.ComponentAdaptationType[] { new TsAdapter.NewCompPidType(compSel, new PidType(0x200), AssignmentType.Mandatory) },
            null,
            new TsAdapter.SvcAdaptationType[] { new TsAdapter.NewSvcIdType(svcSel, new SvcIdType(7), AssignmentType.Preferred),
                                                new TsAdapter.NewSvcTypeType(svcSel, new SvcTypeType(2)),
                                                new TsAdapter.NewPcrByCompSelType(svcSel, svcSel, compSel) },
            new TsAdapter.PcrAdaptationType[] { new TsAdapter.NewPcrPidType(svcSel, new PidType(0x300), AssignmentType.Mandatory) },
            null, null, null);
        var outConfig = new TsOutConfigType { m_NwId = new NwIdType(1), m_OnwId = NwIdType.Undefined, m_TsId = new TsIdType(1),
            m_TsAdaptation = adaptation, m_KeepOrigPid = true, m_CustomTable = new bool[256], m_TableAsmAndGenInstr = new TableAsmAndGenType[256],
            m_TableCycleProps = new ValueType[256], m_TableDescrSorting = new DescriptorUtils.DescrSortOrderType[256][] };
        var config = CRemuxConfigData.CreateNewRemuxConfigData();
        config.SetConfig(new[] { new LogTsIdDescrType(id, new TsHwPortType(2137, 0, 1, IoItfType.AsiOut), "") },
                         new Dictionary<LogTsIdType, TsOutConfigType> { { id, outConfig } }, new Dictionary<LogTsIdType, TsInConfigType>());
        config = SaveAndLoad(config);

        var read = (TsAdapter.TsAdaptationType)config.GetTsAdaptation(id);
        Assert.True(config.GetKeepOrigPid(id));
        var compPid = (TsAdapter.NewCompPidType)read.m_gTsWideCompAdaptations.Single();
        Assert.Equal(new object[] { 2, 0x200, AssignmentType.Mandatory },
                     new object[] { ((TagCompSelType)compPid.m_gCompSel).ComponentTag.m_ComponentTag, compPid.m_Pid.m_Pid, compPid.m_eAssignment });
        // Service adaptations are read by position, so the writer must keep their order: new id 7,
        // new type 2, then the PCR taken from a component.
        Assert.Equal(7, ((TsAdapter.NewSvcIdType)read.m_gSvcAdaptations[0]).m_SvcId.m_SvcId);
        Assert.Equal(2, ((TsAdapter.NewSvcTypeType)read.m_gSvcAdaptations[1]).m_SvcType.m_SvcType);
        Assert.Equal(0x300, ((TsAdapter.NewPcrPidType)read.m_gPcrAdaptations.Single()).m_Pid.m_Pid);
        var pcrByComp = (TsAdapter.NewPcrByCompSelType)read.m_gSvcAdaptations[2];
        // The PCR component of that entry is chosen by the same tag selector, component tag 2,
        // that the component PID change uses.
        Assert.Equal(2, ((TagCompSelType)pcrByComp.m_gPcrCompSel).ComponentTag.m_ComponentTag);
    }
}
