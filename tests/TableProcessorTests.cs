/*
 * Builds raw long-form DVB/MPEG-2 sections byte by byte, feeds them to the PAT, PMT, SDT and EIT
 * processors, and reads back the service model they leave in a CTsCollection. Each test starts
 * from ProcessPatPmt, which processes the PAT before the PMT it points to. Later calls then do one
 * of three things: replace that content with a new version, remove a subtable by its key, or are
 * refused with false or an exception. All sections target one logical TS, whose CTs the assertions
 * then inspect.
 */
using System;
using System.Text;
using GarleRio.Mux.CommonTypes;
using MultiplexConfig;
using TableDefinitions;
using TableProcessor00;
using Xunit;

public class TableProcessorTests
{
    /// <summary>
    /// Every section here goes to this one logical input TS, and GetTs and the service selectors
    /// read it back by the same id.
    /// </summary>
    static readonly LogTsIdType LogTs = new LogTsIdType(1);

    // One long-form section: header (version, current), payload and a CRC the processors do not check
    static SectionHolderType[] Section(int iTableId, int iExt, int iVersion, params byte[] payload)
    {
        // section_length counts everything after the length field: 5 header bytes (extension,
        // version byte, section_number, last_section_number), the payload and 4 CRC bytes. For
        // example, a 12-byte PAT payload gives 21 and a 24-byte array.
        int iLen = 5 + payload.Length + 4;
        byte[] data = new byte[3 + iLen];
        data[0] = (byte)iTableId;
        // 0xB0 sets section_syntax_indicator and the two reserved bits; the length's top bits go
        // into the low nibble.
        data[1] = (byte)(0xB0 | (iLen >> 8));
        data[2] = (byte)iLen;
        data[3] = (byte)(iExt >> 8);
        data[4] = (byte)iExt;
        // Version occupies bits 1 to 5 above current_next_indicator = 1, so version 1 gives 0xC3.
        // section_number and last_section_number stay 0.
        data[5] = (byte)(0xC1 | (iVersion << 1));
        // The payload starts after the 8-byte long header; the last 4 bytes are left zero for the
        // CRC.
        payload.CopyTo(data, 8);
        return new[] { new SectionHolderType { m_gSectionData = data } };
    }

    static SubTableKeyType Key(int iTableId, int iExt) { return new SubTableKeyType(iTableId, iExt, 1, 0); }

    // PAT of TS 1: NIT on 0x10, service 1 on PMT PID 0x100, service 2 on 0x200
    static SectionHolderType[] Pat(int iVersion, bool bSvc2)
    {
        // Each PAT entry is program_number, then 0xE0 with the high PID bits, then the low PID
        // byte. Program 0 carries the NIT PID 0x10, not a service, so the model ends up with two
        // services rather than three.
        byte[] programs = { 0, 0, 0xE0, 0x10, 0, 1, 0xE1, 0x00, 0, 2, 0xE2, 0x00 };
        return Section(0x00, 1, iVersion, bSvc2 ? programs : new byte[] { 0, 0, 0xE0, 0x10, 0, 1, 0xE1, 0x00 });
    }

    // PMT of service 1: PCR 0x101, video 0x101 (component tag 1), English audio 0x102 (version 0)
    // or only the video (version 1)
    static SectionHolderType[] Pmt(int iVersion)
    {
        // ES entry layout: stream_type, 13-bit PID under reserved bits, 0xF0 plus ES_info_length,
        // then descriptors. Here a stream identifier descriptor (0x52) supplies component tag 1.
        byte[] video = { 0x02, 0xE1, 0x01, 0xF0, 0x03, 0x52, 0x01, 0x01 };
        // ISO 639 language descriptor (0x0A) of length 4: the code "eng" followed by an audio type
        // byte.
        byte[] audio = { 0x03, 0xE1, 0x02, 0xF0, 0x06, 0x0A, 0x04, (byte)'e', (byte)'n', (byte)'g', 0x00 };
        byte[] payload = new byte[4 + video.Length + (iVersion == 0 ? audio.Length : 0)];
        // program_info_length is 0, so the ES loop starts at payload offset 4.
        payload[0] = 0xE1; payload[1] = 0x01; payload[2] = 0xF0; payload[3] = 0x00;
        video.CopyTo(payload, 4);
        if (iVersion == 0)
            audio.CopyTo(payload, 4 + video.Length);
        return Section(0x02, 1, iVersion, payload);
    }

    // EIT of service 1, TS 1, ONW 0x22: event 7 at 1993-10-13 12:45:00 for 1:30, no descriptors
    static SectionHolderType[] Eit(int iTableId)
    {
        // Payload layout: transport_stream_id, original_network_id, segment_last_section_number 1
        // and last_table_id equal to the table id. Then one event: a 16-bit MJD and BCD hh mm ss
        // start, a BCD duration, and 0x80 0x00 for running status 4 with an empty descriptor loop.
        return Section(iTableId, 1, 0, 0x00, 0x01, 0x00, 0x22, 0x01, (byte)iTableId,
            0x00, 0x07, 0xC0, 0x79, 0x12, 0x45, 0x00, 0x01, 0x30, 0x00, 0x80, 0x00);
    }

    /// <summary>
    /// Each key's extension matches the section's table_id_extension: TS id 1 for the PAT, program
    /// 1 for the PMT.
    /// </summary>
    static CTs ProcessPatPmt(CTsCollection gInTss)
    {
        Assert.True(new CPatProcessor().ProcessPat(gInTss, LogTs, Key(0x00, 1), Pat(0, true)));
        Assert.True(new CPmtProcessor().ProcessPmt(gInTss, LogTs, Key(0x02, 1), Pmt(0)));
        return gInTss.GetTs(new LogTsSelType(LogTs));
    }

    static CSvc Svc(CTs gTs, int iSvcId) { return gTs.TsSvcs.GetSvc(new LogSvcSelType(LogTs, new SvcIdType(iSvcId))); }

    [Fact]
    public void PatPmtSdtBecomeServicesWithComponentsAndNames()
    {
        var gInTss = new CTsCollection();
        CTs gTs = ProcessPatPmt(gInTss);
        // SDT actual: ONW 0x22, service 1 is a TV service "One" of provider "P"
        byte[] sdt = { 0x00, 0x22, 0xFF, 0x00, 0x01, 0xFD, 0x80, 0x09,
                       0x48, 0x07, 0x01, 0x01, (byte)'P', 0x03, (byte)'O', (byte)'n', (byte)'e' };
        bool onwIdChanged = false, tsIdChanged = false;
        // After ONW 0x22 and a reserved byte, the service loop entry holds: service 1, 0xFD for
        // the EIT flags, and 0x80 0x09 for running status 4 and a 9-byte loop with one service
        // descriptor (0x48).
        Assert.True(new CSdtProcessor().ProcessSdtActual(gInTss, LogTs, Key(0x42, 1), Section(0x42, 1, 0, sdt), ref onwIdChanged, ref tsIdChanged));

        Assert.Equal(1, gTs.TsId.m_TsId);
        Assert.Equal(0x22, gTs.OnwId.m_NwId);
        // The TS had no ONW before this SDT, so taking 0x22 reports a change.
        Assert.True(onwIdChanged);
        Assert.Equal(2, gTs.TsSvcs.NumSvcs);
        CSvc gSvc = Svc(gTs, 1);
        Assert.Equal(0x100, gSvc.PmtPid.m_Pid);
        Assert.Equal(0x101, gSvc.Pcr.Pid.m_Pid);
        Assert.Equal(2, gSvc.SvcComps.NumComps);
        Assert.Equal(0x02, gSvc.SvcComps[0].StreamType.m_StreamType);
        Assert.Equal(1, gSvc.SvcComps[0].ComponentTag.m_ComponentTag);
        Assert.Equal(0x102, gSvc.SvcComps[1].ElemStream.Pid.m_Pid);
        Assert.True(gSvc.SvcComps[1].LanguageCodes[0] == new LanguageCodeType("eng"));
        Assert.Equal(1, gSvc.SvcType.m_SvcType);
        // DescrData holds the body without tag and length: service type, provider name length,
        // "P", name length 3 at index 3, then the name from index 4.
        byte[] svcDescr = gSvc.SdtLoopDescrs[0].DescrData;
        Assert.Equal("One", Encoding.ASCII.GetString(svcDescr, 4, svcDescr[3]));
        Assert.Equal(0x200, Svc(gTs, 2).PmtPid.m_Pid);
        // Service 2 comes only from the PAT and no PMT was processed for it, so it has a PMT PID
        // but no components.
        Assert.Equal(0, Svc(gTs, 2).SvcComps.NumComps);
    }

    [Fact]
    public void NewVersionReplacesTheOldContent()
    {
        var gInTss = new CTsCollection();
        CTs gTs = ProcessPatPmt(gInTss);

        // PAT version 1 without service 2 and PMT version 1 with only the video replace the
        // version 0 content rather than merging with it.
        Assert.True(new CPatProcessor().ProcessPat(gInTss, LogTs, Key(0x00, 1), Pat(1, false)));
        Assert.True(new CPmtProcessor().ProcessPmt(gInTss, LogTs, Key(0x02, 1), Pmt(1)));

        Assert.Equal(1, gTs.TsSvcs.NumSvcs);
        Assert.Null(Svc(gTs, 2));
        Assert.Equal(1, Svc(gTs, 1).SvcComps.NumComps);
    }

    [Fact]
    public void RemovedSubtablesLeaveTheModel()
    {
        var gInTss = new CTsCollection();
        CTs gTs = ProcessPatPmt(gInTss);
        bool onwIdChanged = false, tsIdChanged = false;
        Assert.True(new CEitProcessor().ProcessEitActual(gInTss, LogTs, Key(0x50, 1), Eit(0x50),
            TimeSpan.Zero, ref onwIdChanged, ref tsIdChanged));
        Assert.Equal(1, Svc(gTs, 1).EitSchedEvents.NumEvents);

        // Table 0x50 is EIT actual schedule, so the event went to EitSchedEvents; removing the
        // subtable empties it again.
        new CEitProcessor().RemoveEitActual(gInTss, LogTs, Key(0x50, 1));
        Assert.Equal(0, Svc(gTs, 1).EitSchedEvents.NumEvents);
        new CPmtProcessor().RemovePmt(gInTss, LogTs, Key(0x02, 1));
        Assert.Equal(0, Svc(gTs, 1).SvcComps.NumComps);
        // Removing the PMT also clears the PCR, while the service created by the PAT stays.
        Assert.Null(Svc(gTs, 1).Pcr);

        // SDT other of TS 5 in ONW 0x33 (the actual TS has no ONW yet): removed by its key's ONW
        Assert.True(new CSdtProcessor().ProcessSdtOther(gInTss, LogTs, Key(0x46, 5),
            Section(0x46, 5, 0, 0x00, 0x33, 0xFF, 0x00, 0x01, 0xFD, 0x80, 0x00)));
        var otherTs = new DvbTsSelType(new NwIdType(0x33), new TsIdType(5));
        Assert.NotNull(gTs.GetOtherTs(otherTs));
        new CSdtProcessor().RemoveSdtOther(gInTss, LogTs, new SubTableKeyType(0x46, 5, 0x33, 0, 1, 0));
        Assert.Null(gTs.GetOtherTs(otherTs));

        new CPatProcessor().RemovePat(gInTss, LogTs, Key(0x00, 1));
        // Removing the PAT drops every service and resets PatUid to Guid.Empty.
        Assert.Equal(0, gTs.TsSvcs.NumSvcs);
        Assert.Equal(Guid.Empty, gTs.PatUid);
    }

    [Fact]
    public void MalformedSectionsAndKeysAreRefused()
    {
        var gInTss = new CTsCollection();
        CTs gTs = ProcessPatPmt(gInTss);
        SectionHolderType[] badPmt = Pmt(1);
        badPmt[0].m_gSectionData[2] += 1; // section_length one more than the data

        // A refused PMT does not leave the earlier content in place: service 1 loses its
        // components and its PmtUid is reset.
        Assert.False(new CPmtProcessor().ProcessPmt(gInTss, LogTs, Key(0x02, 1), badPmt));
        Assert.Equal(0, Svc(gTs, 1).SvcComps.NumComps);
        Assert.Equal(Guid.Empty, Svc(gTs, 1).PmtUid);
        // A table id the processor does not handle (0x42 given to the PMT processor) or an
        // undefined logical TS throws instead of returning false.
        Assert.Throws<TableProcessingException>(() => new CPmtProcessor().ProcessPmt(gInTss, LogTs, Key(0x42, 1), Pmt(0)));
        Assert.Throws<TableProcessingException>(() => new CPatProcessor().ProcessPat(gInTss, LogTsIdType.Undefined, Key(0x00, 1), Pat(0, true)));
    }

    [Fact]
    public void EitEventsTakeTheTimeOffset()
    {
        var gInTss = new CTsCollection();
        CTs gTs = ProcessPatPmt(gInTss);
        bool onwIdChanged = false, tsIdChanged = false;

        // Table 0x4E is EIT actual present/following; section 0 carries the present event, and the
        // one-hour offset moves the 12:45 start to 13:45.
        Assert.True(new CEitProcessor().ProcessEitActual(gInTss, LogTs, Key(0x4E, 1), Eit(0x4E),
            TimeSpan.FromHours(1), ref onwIdChanged, ref tsIdChanged));

        CEvent gEvent = Svc(gTs, 1).EitPfEvents[0];
        Assert.Equal(7, gEvent.EventId.m_EventId);
        Assert.Equal(EitEventType.Present, gEvent.EventType);
        Assert.Equal(new DateTime(1993, 10, 13, 13, 45, 0), gEvent.StartTime.ToDateTime());
    }
}
