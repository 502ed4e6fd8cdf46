/*
 * Builds an in-memory transport stream model of services, components, events, EMMs and network
 * data, runs the table assemblers on it to get PSI/SI sections, and feeds those sections to the
 * input table processors to check what comes back. ComposedTs and Service build the models; the
 * Output class keeps one assembler per table across calls, so a second assembly can be compared
 * with the first. ReadBack sends each non-empty subtable to the processor for its table ID and
 * returns the TS that was rebuilt. The other tests check section splitting at the size limit,
 * version numbering, descriptor sort order, EIT schedule segmentation, and BAT, CAT and EMM
 * handling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DescriptorUtils;
using GarleRio.Mux.CommonTypes;
using MultiplexConfig;
using TableAssembler;
using TableDefinitions;
using TableProcessor00;
using Xunit;

public class TableAssemblerTests
{
    /// <summary>
    /// Every test TS uses these IDs, and ReadBack finds the rebuilt TS again through LogTs.
    /// </summary>
    static readonly NwIdType Onw = new NwIdType(0x22);
    static readonly TsIdType TsId = new TsIdType(1);
    static readonly LogTsIdType LogTs = new LogTsIdType(1);
    /// <summary>
    /// A fixed UTC time, so that TDT, TOT and event start times compare exactly after the round
    /// trip.
    /// </summary>
    static readonly DateTime Now = new DateTime(2026, 12, 18, 12, 0, 0, DateTimeKind.Utc);

    static CDescr Descr(int iTag, params byte[] data)
    {
        // A public descriptor with no private data specifier, built from its tag and raw payload
        // bytes.
        return new CDescr(new DescrTagType(iTag), PrivDataSpecifierType.Undefined, DescrTagScope.Public, data, false);
    }

    // service_descriptor: digital TV service of provider "P"
    static CDescr SvcDescr(string name)
    {
        // The payload is service type 1, a provider name length of 1, 'P', then the name's length
        // and its ASCII bytes.
        return Descr(0x48, new byte[] { 1, 1, (byte)'P', (byte)name.Length }.Concat(Encoding.ASCII.GetBytes(name)).ToArray());
    }

    static string SvcName(CSvc gSvc)
    {
        byte[] data = gSvc.SdtLoopDescrs[0].DescrData;
        // This reverses SvcDescr: the name length is at byte 3 and the name starts at byte 4,
        // which holds only while the provider name is one character long.
        return Encoding.ASCII.GetString(data, 4, data[3]);
    }

    static CSvc Service(CTs ts, int id, int iNrComps)
    {
        // For service id 2 with two components, the PMT PID is 0x200 and the components sit on
        // 0x201 and 0x202.
        var svc = new CSvc(Onw, TsId, LogTs, new SvcIdType(id));
        svc.PmtPid = new PidType(0x100 * id);
        for (int i = 1; i <= iNrComps; i++)
        {
            var comp = new CComp(new CElem(Onw, TsId, LogTs, new PidType(0x100 * id + i)));
            // The first component gets stream type 2 and every later one stream type 3.
            comp.StreamType = new StreamTypeType(i == 1 ? 2 : 3);
            svc.SvcComps.AddComp(comp);
        }
        // The PCR is carried on the first component.
        svc.Pcr = svc.SvcComps[0].ElemStream;
        svc.SvcType = new SvcTypeType(1);
        svc.EitPfFlag = new FlagType(1);
        svc.EitSchedFlag = new FlagType(0);
        svc.RunningStatus = new RunningStatusType(4);
        svc.FreeCaMode = new FlagType(0);
        svc.SdtLoopDescrs.AddDescr(SvcDescr("Service " + id));
        // Each SDT-bearing service gets its own SdtUid; the rename in the first test sets a new
        // one next to the changed descriptor.
        svc.SdtUid = Guid.NewGuid();
        ts.TsSvcs.AddSvc(svc);
        return svc;
    }

    // Output TS 1 of ONW 0x22 in network 0x3001: services 1 and 2 with video and English audio,
    // a present event (id 10*svc) and a following one (10*svc+1)
    static CTs ComposedTs()
    {
        var ts = new CTs(Onw, TsId, LogTs);
        ts.NwId = new NwIdType(0x3001);
        for (int id = 1; id <= 2; id++)
        {
            // Both services get two components, with an ISO 639 language descriptor for "eng" on
            // the second one.
            CSvc svc = Service(ts, id, 2);
            svc.SvcComps[1].Pmt2LoopDescrs.AddDescr(Descr(0x0A, (byte)'e', (byte)'n', (byte)'g', 0));
            svc.EitPfUid = Guid.NewGuid();
            for (int i = 0; i < 2; i++)
            {
                // Event 10*id starts at Now and is running (status 4); event 10*id+1 follows one
                // hour later (status 1). Both last 0x010000, which is 01:00:00 in BCD hhmmss.
                var ev = new CEvent(new EventIdType(10 * id + i), i == 0 ? EitEventType.Present : EitEventType.Following,
                    TimeType.FromDateTime(Now.AddHours(i)), new DurationType(0x010000), new RunningStatusType(i == 0 ? 4 : 1), new FlagType(0));
                // A short event descriptor: "eng", a name length of 2, "E0" or "E1", and an empty
                // text. That is 7 bytes, the length checked when the following event is read back.
                ev.EventLoopDescrs.AddDescr(Descr(0x4D, (byte)'e', (byte)'n', (byte)'g', 2, (byte)'E', (byte)('0' + i), 0));
                svc.EitPfEvents.AddEvent(ev);
            }
        }
        return ts;
    }

    static NewDescriptorType NewDescr(int iTag, string data)
    {
        // The descriptor is added to the from-scratch table in Add mode, with the given string as
        // its ASCII payload.
        return new NewDescriptorType(new DescrTagType(iTag), PrivDataSpecifierType.Undefined, DescrTagScope.Public,
            DescrInsertMode.Add, Encoding.ASCII.GetBytes(data), null);
    }

    // The assemblers of one output, as the table insertion keeps them
    class Output
    {
        /// <summary>
        /// The assemblers live as long as the Output object, so calling Assemble again on the same
        /// TS reuses them, and the second assembly in the first test gives back only the changed
        /// SDT.
        /// </summary>
        CPatAssembler m_gPat = new CPatAssembler();
        CPmtAssembler m_gPmt = new CPmtAssembler();
        CSdtAssembler m_gSdt = new CSdtAssembler();
        CNitAssembler m_gNit = new CNitAssembler();
        CEitAssembler m_gEit = new CEitAssembler();
        CTdtAssembler m_gTdt = new CTdtAssembler();
        CTotAssembler m_gTot = new CTotAssembler();

        public List<KeyValuePair<SubTableKeyType, SectionHolderType[]>> Assemble(CTs ts)
        {
            var tss = new CTsCollection();
            tss.AddTs(ts);
            var none = ForceNewAsmGenType.None;
            var undef = VersionNrType.Undefined;
            var composition = new TableFromTsCompositionType();
            var tables = new List<KeyValuePair<SubTableKeyType, SectionHolderType[]>>();
            SubTableHolderType[] subs = null;
            SubTableKeyType[] keys = null;
            // The closure reads subs and keys at the moment it runs, so it has to run straight
            // after each assembler call, before the next call overwrites them.
            Action add = () => tables.AddRange(keys.Select((k, i) => new KeyValuePair<SubTableKeyType, SectionHolderType[]>(k, subs[i].m_gSectionHolders)));

            // Tables are assembled in the order PAT, PMT, SDT, NIT, EIT p/f, TDT, TOT, which is
            // the order the ID check in the first test expects.
            m_gPat.AssemblePatTable(ts, undef, none, composition, ref subs, ref keys); add();
            m_gPmt.AssemblePmtTable(tss, ts, undef, none, composition, null, ref subs, ref keys); add();
            m_gSdt.AssembleSdtActualTable(null, tss, ts, undef, none, composition, null, ref subs, ref keys); add();
            // The NIT from scratch gets the network name "Net" and a TS description of the native
            // TS; the service list descriptor read back is made from that description.
            var nit = new NitActualTableFromScratchType(new ValueType[] { NewDescr(0x40, "Net") }, null,
                new ValueType[] { new NativeNitTsDescriptionType(new LogTsSelType(LogTs), null) }, true);
            m_gNit.AssembleNitActualTable(null, tss, ts, undef, none, nit, null, ref subs, ref keys); add();
            var eit = new EitActualTableAsmInstrType(null, DefaultEitSubtable.Yes, -1, false);
            m_gEit.AssembleEitPfActualTable(null, tss, ts, undef, none, eit, null, TimeSpan.Zero, ref subs, ref keys); add();
            m_gTdt.AssembleTdtTable(none, new TdtFromScratchType(), Now, ref subs, ref keys); add();
            // local_time_offset_descriptor: NLD region 0, +1:00
            var lto = new NewDescriptorType(new DescrTagType(0x58), PrivDataSpecifierType.Undefined, DescrTagScope.Public, DescrInsertMode.Add,
                new byte[] { (byte)'N', (byte)'L', (byte)'D', 0x02, 0x01, 0x00, 0xE7, 0x8C, 0x01, 0x00, 0x00, 0x02, 0x00 }, null);
            // The TOT is built from scratch with only the local time offset descriptor, at time
            // Now.
            m_gTot.AssembleTotTable(null, tss, ts, none, new TotFromScratchType(new ValueType[] { lto }), null, Now, ref subs, ref keys); add();
            return tables;
        }
    }

    // Feed the subtables to the input table processors, as for an input TS
    static CTs ReadBack(CTsCollection gInTss, IEnumerable<KeyValuePair<SubTableKeyType, SectionHolderType[]>> tables, ref DateTime tdtTime)
    {
        // The processors' flag outputs go into these two shared dummies and are not checked.
        bool b1 = false, b2 = false;
        // Empty subtables are skipped; a second assembly gives back unchanged tables empty.
        foreach (var table in tables.Where(t => t.Value.Length > 0))
        {
            SubTableKeyType key = table.Key;
            // The cases are PAT 0x00, PMT 0x02, SDT actual 0x42, NIT actual 0x40, EIT p/f actual
            // 0x4E, TDT 0x70 and TOT 0x73.
            switch (key.m_TableId)
            {
                case 0x00: Assert.True(new CPatProcessor().ProcessPat(gInTss, LogTs, key, table.Value)); break;
                case 0x02: Assert.True(new CPmtProcessor().ProcessPmt(gInTss, LogTs, key, table.Value)); break;
                case 0x42: Assert.True(new CSdtProcessor().ProcessSdtActual(gInTss, LogTs, key, table.Value, ref b1, ref b2)); break;
                case 0x40: Assert.True(new CNitProcessor().ProcessNit(gInTss, LogTs, key, table.Value)); break;
                case 0x4E: Assert.True(new CEitProcessor().ProcessEitActual(gInTss, LogTs, key, table.Value, TimeSpan.Zero, ref b1, ref b2)); break;
                case 0x70: Assert.True(new CTdtProcessor().ProcessTdt(gInTss, LogTs, key, table.Value, ref tdtTime)); break;
                case 0x73: Assert.True(new CTotProcessor().ProcessTot(gInTss, LogTs, key, table.Value, ref b1)); break;
                default: Assert.Fail("unexpected table " + key.m_TableId); break;
            }
        }
        return gInTss.GetTs(new LogTsSelType(LogTs));
    }

    static CSvc Svc(CTs gTs, int iSvcId) { return gTs.TsSvcs.GetSvc(new LogSvcSelType(LogTs, new SvcIdType(iSvcId))); }

    /// <summary>
    /// Byte 5 of a section holds the version in bits 1 to 5, so 0xC3 gives (0xC3 &gt;&gt; 1) &amp;
    /// 0x1F = 1.
    /// </summary>
    static int Version(SectionHolderType[] sections) { return (sections[0].m_gSectionData[5] >> 1) & 0x1F; }

    [Fact]
    public void ComposedTsRoundTripsThroughTheInputProcessors()
    {
        CTs ts = ComposedTs();
        var output = new Output();
        var gInTss = new CTsCollection();
        DateTime tdtTime = DateTime.MinValue;

        var tables = output.Assemble(ts);
        // Nine subtables: one PAT, a PMT and an EIT p/f for each of the two services, and one each
        // of SDT, NIT, TDT and TOT.
        Assert.Equal(new[] { 0x00, 0x02, 0x02, 0x42, 0x40, 0x4E, 0x4E, 0x70, 0x73 }, tables.Select(t => t.Key.m_TableId));
        CTs gTs = ReadBack(gInTss, tables, ref tdtTime);

        Assert.Equal(1, gTs.TsId.m_TsId);
        Assert.Equal(0x22, gTs.OnwId.m_NwId);
        Assert.Equal(2, gTs.TsSvcs.NumSvcs);
        for (int id = 1; id <= 2; id++)
        {
            CSvc gSvc = Svc(gTs, id);
            Assert.Equal(0x100 * id, gSvc.PmtPid.m_Pid);
            Assert.Equal(0x100 * id + 1, gSvc.Pcr.Pid.m_Pid);
            Assert.Equal(new[] { 0x100 * id + 1, 0x100 * id + 2 }, gSvc.SvcComps.Cast<CComp>().Select(c => c.ElemStream.Pid.m_Pid));
            Assert.Equal(new[] { 2, 3 }, gSvc.SvcComps.Cast<CComp>().Select(c => c.StreamType.m_StreamType));
            Assert.True(gSvc.SvcComps[1].LanguageCodes[0] == new LanguageCodeType("eng"));
            Assert.Equal("Service " + id, SvcName(gSvc));
            Assert.Equal(1, gSvc.EitPfFlag.m_Flag);
            Assert.Equal(4, gSvc.RunningStatus.m_RunningStatus);
            CEvent present = gSvc.EitPfEvents.Cast<CEvent>().Single(e => e.EventType == EitEventType.Present);
            CEvent following = gSvc.EitPfEvents.Cast<CEvent>().Single(e => e.EventType == EitEventType.Following);
            Assert.Equal(10 * id, present.EventId.m_EventId);
            Assert.Equal(Now, present.StartTime.ToDateTime());
            Assert.Equal(10 * id + 1, following.EventId.m_EventId);
            Assert.Equal(7, following.EventLoopDescrs[0].DescrData.Length);
        }
        Assert.Equal(0x3001, gTs.NwId.m_NwId);
        CNw gNw = gTs.TsNws.GetNw(new DvbNwSelType(new NwIdType(0x3001)));
        Assert.Equal("Net", Encoding.ASCII.GetString(gNw.Nit1LoopDescrs[0].DescrData));
        // service_list_descriptor made for the native TS: services 1 and 2, digital TV
        Assert.Equal(new byte[] { 0, 1, 1, 0, 2, 1 }, gNw.Nit2LoopDescrs[0].DescrData);
        Assert.Equal(Now, tdtTime);
        Assert.Equal(0x58, gTs.TsTotDescrs[0].DescrTag.m_DescrTag);

        // A second assembly after service 2 is renamed sends only a new SDT, with the next version number
        CSvc gSvc2 = ts.TsSvcs[1];
        gSvc2.SdtLoopDescrs.CleanDescrs();
        gSvc2.SdtLoopDescrs.AddDescr(SvcDescr("Renamed"));
        gSvc2.SdtUid = Guid.NewGuid();
        // Only the SDT comes back non-empty. tables[3] is the first SDT, and the new one carries
        // the version after it.
        var changed = output.Assemble(ts).Where(t => t.Value.Length > 0).ToArray();
        Assert.Equal(0x42, changed.Single().Key.m_TableId);
        Assert.Equal(Version(tables[3].Value) + 1, Version(changed[0].Value));
        ReadBack(gInTss, changed, ref tdtTime);
        // The old gTs reference shows the new name, so the processor updated the TS already held
        // in gInTss and did not replace it.
        Assert.Equal("Renamed", SvcName(Svc(gTs, 2)));
        Assert.Equal("Service 1", SvcName(Svc(gTs, 1)));
    }

    [Fact]
    public void LoopsAreSplitOverSectionsAtTheSizeLimit()
    {
        var ts = new CTs(Onw, TsId, LogTs);
        for (int id = 1; id <= 30; id++)
        {
            CSvc svc = Service(ts, id, 1);
            svc.SdtLoopDescrs.CleanDescrs();
            // Padding each name to 40 characters makes the 30 SDT entries too large for one
            // section, so the loop has to split.
            svc.SdtLoopDescrs.AddDescr(SvcDescr(("Service " + id).PadRight(40, '.')));
        }
        var tss = new CTsCollection();
        tss.AddTs(ts);
        SubTableHolderType[] subs = null;
        SubTableKeyType[] keys = null;
        var tables = new List<KeyValuePair<SubTableKeyType, SectionHolderType[]>>();
        new CPatAssembler().AssemblePatTable(ts, VersionNrType.Undefined, ForceNewAsmGenType.None, new TableFromTsCompositionType(), ref subs, ref keys);
        // keys[0] and subs[0] are read before the SDT call below replaces both arrays.
        tables.Add(new KeyValuePair<SubTableKeyType, SectionHolderType[]>(keys[0], subs[0].m_gSectionHolders));
        new CSdtAssembler().AssembleSdtActualTable(null, tss, ts, VersionNrType.Undefined, ForceNewAsmGenType.None, new TableFromTsCompositionType(), null, ref subs, ref keys);
        tables.Add(new KeyValuePair<SubTableKeyType, SectionHolderType[]>(keys[0], subs[0].m_gSectionHolders));

        SectionHolderType[] sdt = subs[0].m_gSectionHolders;
        Assert.Equal(2, sdt.Length);
        for (int i = 0; i < sdt.Length; i++)
        {
            byte[] data = sdt[i].m_gSectionData;
            // An SDT section may be at most 1024 bytes.
            Assert.True(data.Length <= 1024);
            // section_length, in the low 12 bits of bytes 1 and 2, counts every byte after byte 2,
            // so a 1024-byte section holds 1021.
            Assert.Equal(data.Length - 3, ((data[1] & 0x0F) << 8) | data[2]);
            // Byte 6 is this section's number and byte 7 the last section number, here 1 for two
            // sections.
            Assert.Equal(i, data[6]);
            Assert.Equal(1, data[7]);
        }
        DateTime tdtTime = DateTime.MinValue;
        CTs gTs = ReadBack(new CTsCollection(), tables, ref tdtTime);
        Assert.Equal(30, gTs.TsSvcs.NumSvcs);
        Assert.StartsWith("Service 30.", SvcName(Svc(gTs, 30)));

        // A PMT must fit one section
        var big = new CTs(Onw, TsId, LogTs);
        // 250 components need ES loop entries of at least 5 bytes each, over 1250 bytes in all,
        // which is more than one section can hold.
        Service(big, 1, 250);
        Assert.Throws<TableAssemblingException>(() => new CPmtAssembler().AssemblePmtTable(tss, big, VersionNrType.Undefined,
            ForceNewAsmGenType.None, new TableFromTsCompositionType(), null, ref subs, ref keys));
    }

    [Fact]
    public void VersionNumberChangesOnlyWithTheContent()
    {
        var ts = new CTs(Onw, TsId, LogTs);
        CSvc svc = Service(ts, 1, 1);
        var pat = new CPatAssembler();
        SubTableHolderType[] subs = null;
        SubTableKeyType[] keys = null;
        Func<ForceNewAsmGenType, VersionNrType, SectionHolderType[]> assemble = (force, version) =>
        {
            pat.AssemblePatTable(ts, version, force, new TableFromTsCompositionType(), ref subs, ref keys);
            return subs[0].m_gSectionHolders;
        };
        var forced = ForceNewAsmGenType.Assembly;

        // The first assembly gets version 0; after that, the same content gives back no sections,
        // even when assembly is forced.
        Assert.Equal(0, Version(assemble(ForceNewAsmGenType.None, VersionNrType.Undefined)));
        Assert.Empty(assemble(ForceNewAsmGenType.None, VersionNrType.Undefined));
        Assert.Empty(assemble(forced, VersionNrType.Undefined));
        svc.PmtPid = new PidType(0x1FF);
        SectionHolderType[] sections = assemble(forced, VersionNrType.Undefined);
        Assert.Equal(1, Version(sections));
        // Bytes 8 to 11 are the first PAT entry: program number 1, then 0xE1 0xFF, the PID 0x1FF
        // under three set reserved bits.
        Assert.Equal(new byte[] { 0, 1, 0xE1, 0xFF }, sections[0].m_gSectionData.Skip(8).Take(4));
        Assert.Empty(assemble(forced, VersionNrType.Undefined));
        svc.PmtPid = new PidType(0x1FE);
        Assert.Equal(2, Version(assemble(forced, VersionNrType.Undefined)));
        svc.PmtPid = new PidType(0x1FD);
        // When a version number is given, it is used as it stands and not counted on from the last
        // one.
        Assert.Equal(7, Version(assemble(forced, new VersionNrType(7))));

        // NIT actual from scratch sends a forced version of the same content, and keeps its number
        var tss = new CTsCollection();
        tss.AddTs(ts);
        var nitAsm = new CNitAssembler();
        Func<ForceNewAsmGenType, string, SectionHolderType[]> nit = (force, name) =>
        {
            var fromScratch = new NitActualTableFromScratchType(new ValueType[] { NewDescr(0x40, name) }, null, null, false);
            nitAsm.AssembleNitActualTable(null, tss, ts, VersionNrType.Undefined, force, fromScratch, null, ref subs, ref keys);
            return subs[0].m_gSectionHolders;
        };
        Assert.Equal(0, Version(nit(ForceNewAsmGenType.None, "Net")));
        // Unlike the PAT above, the NIT from scratch sends forced same content again, with the
        // next version.
        Assert.Equal(1, Version(nit(forced, "Net")));
        Assert.Equal(2, Version(nit(forced, "Net 2")));
    }

    [Fact]
    public void DescriptorLoopsFollowTheSortOrder()
    {
        var ts = new CTs(Onw, TsId, LogTs);
        CSvc svc = Service(ts, 1, 1);
        CDescrCollection descrs = svc.SvcComps[0].Pmt2LoopDescrs;
        // A private descriptor under a private data specifier; in the output it comes after a
        // private data specifier descriptor.
        descrs.AddDescr(new CDescr(new DescrTagType(0x80), new PrivDataSpecifierType(0x28), DescrTagScope.Private, new byte[] { 0xE0, 0x00 }, false));
        descrs.AddDescr(Descr(0x0A, (byte)'e', (byte)'n', (byte)'g', 0));
        descrs.AddDescr(Descr(0x52, 7));
        // Only public tags 0x52 and 0x0A are listed: 0x52 is placed before 0x0A, although it was
        // added after it.
        var order = new[] { new DescrSortOrderType(DescrTagScope.Public, PrivDataSpecifierType.Undefined,
            new[] { new DescrTagType(0x52), new DescrTagType(0x0A) }) };
        var tss = new CTsCollection();
        tss.AddTs(ts);
        SubTableHolderType[] subs = null;
        SubTableKeyType[] keys = null;

        new CPmtAssembler().AssemblePmtTable(tss, ts, VersionNrType.Undefined, ForceNewAsmGenType.None, new TableFromTsCompositionType(), order, ref subs, ref keys);

        // ES loop of the video: stream_type, PID, ES_info_length, then the sorted descriptors with the
        // private_data_specifier_descriptor before the private one
        byte[] data = subs[0].m_gSectionHolders[0].m_gSectionData;
        // Skip(12) passes the eight-byte section header, the PCR PID and program_info_length.
        // ES_info_length 19 is 3 + 6 + 6 + 4, the four descriptors' sizes.
        Assert.Equal(new byte[] { 0x02, 0xE1, 0x01, 0xF0, 19, 0x52, 1, 7, 0x0A, 4, (byte)'e', (byte)'n', (byte)'g', 0,
                                  0x5F, 4, 0, 0, 0, 0x28, 0x80, 2, 0xE0, 0x00 }, data.Skip(12).Take(24));
        // The 12 header bytes, the single 24-byte ES entry and a four-byte CRC make 40.
        Assert.Equal(36 + 4, data.Length);
    }

    [Fact]
    public void EitScheduleEventsGoToTheirSegmentAndTable()
    {
        var ts = new CTs(Onw, TsId, LogTs);
        CSvc svc = Service(ts, 1, 1);
        svc.EitSchedUid = Guid.NewGuid();
        DateTime today = DateTime.UtcNow.Date;
        // One event at 13:00 today and one four days and one hour later, at hour 97.
        foreach (int iHours in new[] { 13, 4 * 24 + 1 })
            svc.EitSchedEvents.AddEvent(new CEvent(new EventIdType(iHours), EitEventType.Schedule, TimeType.FromDateTime(today.AddHours(iHours)),
                new DurationType(0x003000), new RunningStatusType(0), new FlagType(0)));
        var tss = new CTsCollection();
        tss.AddTs(ts);
        SubTableHolderType[] subs = null;
        SubTableKeyType[] keys = null;

        new CEitAssembler().AssembleEitSchedActualTable(null, tss, ts, VersionNrType.Undefined, ForceNewAsmGenType.None,
            new EitActualTableAsmInstrType(null, DefaultEitSubtable.Yes, -1, false), null, TimeSpan.Zero, ref subs, ref keys);

        // Table 0x50 takes the event of the first four days and 0x51 the one at hour 97.
        Assert.Equal(new[] { 0x50, 0x51 }, keys.Select(k => k.m_TableId));
        // Table 0x50: segments 0-4 (the event at 13:00 in segment 4), one section each; last_table_id 0x51
        SectionHolderType[] table0 = subs[0].m_gSectionHolders;
        // Segments are three hours long with eight section numbers each, so 13:00 falls in segment
        // 4, section 32. Empty segments 0 to 3 still get a section each.
        Assert.Equal(new[] { 0, 8, 16, 24, 32 }, table0.Select(s => (int)s.m_gSectionData[6]));
        Assert.All(table0, s => Assert.Equal(32, s.m_gSectionData[7]));
        // Byte 12, the segment's last section number, equals the section's own number because
        // every segment holds one section.
        Assert.All(table0, s => Assert.Equal(s.m_gSectionData[6], s.m_gSectionData[12]));
        Assert.All(table0, s => Assert.Equal(0x51, s.m_gSectionData[13]));
        // An EIT section with no events is 18 bytes including the CRC, and one event entry adds
        // 12.
        Assert.Equal(18 + 12, table0[4].m_gSectionData.Length);
        Assert.Single(subs[1].m_gSectionHolders);

        // Read back after the PAT that makes the service
        var gInTss = new CTsCollection();
        SubTableHolderType[] patSubs = null;
        SubTableKeyType[] patKeys = null;
        new CPatAssembler().AssemblePatTable(ts, VersionNrType.Undefined, ForceNewAsmGenType.None, new TableFromTsCompositionType(), ref patSubs, ref patKeys);
        // The PAT has to go in first so that the service exists when the EIT processor adds its
        // events.
        Assert.True(new CPatProcessor().ProcessPat(gInTss, LogTs, patKeys[0], patSubs[0].m_gSectionHolders));
        bool b1 = false, b2 = false;
        for (int i = 0; i < keys.Length; i++)
            Assert.True(new CEitProcessor().ProcessEitActual(gInTss, LogTs, keys[i], subs[i].m_gSectionHolders, TimeSpan.Zero, ref b1, ref b2));
        Assert.Equal(new[] { 13, 4 * 24 + 1 }, Svc(gInTss.GetTs(new LogTsSelType(LogTs)), 1).EitSchedEvents.Cast<CEvent>().Select(e => e.EventId.m_EventId).OrderBy(x => x));
    }

    [Fact]
    public void BatAndCatFromScratchAndEmmsReadBack()
    {
        CTs ts = ComposedTs();
        // EMM of CA system 0x0B00, its PID reassigned from 0x50 to 0x60
        var emm = new CElem(Onw, TsId, LogTs, new PidType(0x50));
        emm.NewPid = new PidType(0x60);
        // The CA descriptor names CA system 0x0B00 and the old PID 0x50 under reserved bits; the
        // read-back checks for the new PID.
        ts.TsEmms.AddCaComp(new CCaComp(emm, new CasIdType(0x0B00), Descr(0x09, 0x0B, 0x00, 0xE0, 0x50)));
        var tss = new CTsCollection();
        tss.AddTs(ts);
        // The bouquet 0x1234 is built from scratch with the name "Bq" and a TS description that
        // selects only service 2.
        var bat = new BatTableAsmInstrType(new BatSubTableAsmInstrType[] { new BatSubTableFromScratchType(new BouquetIdType(0x1234),
            new ValueType[] { NewDescr(0x47, "Bq") },
            new ValueType[] { new NativeBatTsDescriptionType(new LogTsSelType(LogTs), new SvcSelType[] { new LogSvcSelType(LogTs, new SvcIdType(2)) }, null) },
            null) });
        SubTableHolderType[] subs = null;
        SubTableKeyType[] keys = null;
        var gInTss = new CTsCollection();
        DateTime tdtTime = DateTime.MinValue;
        // PAT, PMTs and SDT first: the input TS has its ids, so the BAT entry of the TS lands in it
        CTs gTs = ReadBack(gInTss, new Output().Assemble(ts).Take(4), ref tdtTime);

        new CBatAssembler().AssembleBatTable(tss, ts, VersionNrType.Undefined, ForceNewAsmGenType.None, bat, null, ref subs, ref keys);
        // A BAT's table ID extension is its bouquet ID.
        Assert.Equal(0x1234, keys[0].m_TableIdExtension);
        Assert.True(new CBatProcessor().ProcessBat(gInTss, LogTs, keys[0], subs[0].m_gSectionHolders));
        // The CAT is built from the TS's composition, which brings in the EMM added above.
        new CCatAssembler().AssembleCatTable(tss, ts, VersionNrType.Undefined, ForceNewAsmGenType.None, new TableFromTsCompositionType(), null, ref subs, ref keys);
        Assert.True(new CCatProcessor().ProcessCat(gInTss, LogTs, keys[0], subs[0].m_gSectionHolders));

        CBouquet gBouquet = gTs.TsBouquets.GetBouquet(new DvbBouquetSelType(new BouquetIdType(0x1234)));
        Assert.Equal("Bq", Encoding.ASCII.GetString(gBouquet.Bat1LoopDescrs[0].DescrData));
        // service_list_descriptor of the selected service only
        Assert.Equal(new byte[] { 0, 2, 1 }, gBouquet.Bat2LoopDescrs[0].DescrData);
        // The EMM is read back on the PID it was reassigned to.
        Assert.Equal(0x60, gTs.TsEmms[0].ElemStream.Pid.m_Pid);
        Assert.Equal(0x0B00, gTs.TsEmms[0].CasId.m_CasId);
    }
}
