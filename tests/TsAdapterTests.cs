/*
 * Builds a small TS model by hand, runs CTsAdaptation on it, and checks that requested changes
 * land in the New* and AssignedPcr members while the original members keep their values. Adapt
 * wraps component, service-wide, service and PCR adaptation lists into one TsAdaptationType, with
 * its other three parts null. Selectors pick services by ONW, TS id and service id, and components
 * by PID or stream type. The tests show which of the selected items each kind of adaptation
 * actually reaches: one component, the first match in a service, or all of them.
 */
using System;
using GarleRio.Mux.CommonTypes;
using MultiplexConfig;
using TsAdapter;
using Xunit;

public class TsAdapterTests
{
    static readonly NwIdType Onw = new NwIdType(0x22);
    static readonly TsIdType TsId = new TsIdType(1);
    static readonly LogTsIdType LogTs = new LogTsIdType(1);
    /// <summary>
    /// A negative subset listing nothing excludes nothing, so every existing descriptor is kept
    /// before new ones are inserted.
    /// </summary>
    static readonly DescrSubsetSelType KeepAll = new DescrSubsetSelType(SelectionMethod.Negative, new DescrSelType[0]);

    static CDescr Descr(int iTag, byte data)
    {
        return new CDescr(new DescrTagType(iTag), PrivDataSpecifierType.Undefined, DescrTagScope.Public, new byte[] { data }, false);
    }

    static SvcSelType Sel(int id)
    {
        return SvcSel.DvbSvcSel(Onw, TsId, new SvcIdType(id));
    }

    // Services 1 and 2: video on PID 0x100*id+1 (also the PCR) and audio (stream types 3) on the PIDs after it
    static CTs Ts(int iNrAudios = 1)
    {
        // By default, service 1 gets PIDs 0x101 (video) and 0x102, and service 2 gets 0x201 and
        // 0x202. Each component carries descriptor 0x0A holding its index, and each SDT loop holds
        // 0x48 then 0x5D.
        var ts = new CTs(Onw, TsId, LogTs);
        for (int id = 1; id <= 2; id++)
        {
            var svc = new CSvc(Onw, TsId, LogTs, new SvcIdType(id));
            for (int i = 1; i <= 1 + iNrAudios; i++)
            {
                var comp = new CComp(new CElem(Onw, TsId, LogTs, new PidType(0x100 * id + i)));
                comp.StreamType = new StreamTypeType(i == 1 ? 2 : 3);
                comp.Pmt2LoopDescrs.AddDescr(Descr(0x0A, (byte)i));
                svc.SvcComps.AddComp(comp);
            }
            // The PCR is the same CElem object as the first component's stream, so a new PCR PID
            // shows up on SvcComps[0].ElemStream.
            svc.Pcr = svc.SvcComps[0].ElemStream;
            svc.SdtLoopDescrs.AddDescr(Descr(0x48, 1));
            svc.SdtLoopDescrs.AddDescr(Descr(0x5D, 1));
            ts.TsSvcs.AddSvc(svc);
        }
        return ts;
    }

    static void Adapt(CTs ts, ComponentAdaptationType[] tsWideComps = null, ValueType[] svcWideComps = null,
                      SvcAdaptationType[] svcs = null, PcrAdaptationType[] pcrs = null)
    {
        new CTsAdaptation().TsAdaptation(ts, new TsAdaptationType(tsWideComps, svcWideComps, svcs, pcrs, null, null, null));
    }

    static ValueType[] NewDescr(int iTag, DescrInsertMode mode)
    {
        // One new descriptor with body { 9 }; the insert mode decides whether it is appended to
        // the kept descriptors or replaces those with its tag.
        return new ValueType[] { new NewDescriptorType(new DescrTagType(iTag), PrivDataSpecifierType.Undefined,
                                                       DescrTagScope.Public, mode, new byte[] { 9 }, null) };
    }

    [Fact]
    public void AdaptationRenumbersServiceMovesComponentSetsPcrPidAndInsertsDescriptor()
    {
        CTs ts = Ts();
        Adapt(ts,
            tsWideComps: new ComponentAdaptationType[] {
                new NewCompPidType(CompSel.PidCompSel(new PidType(0x102), TsSel.DvbTsSel(Onw, TsId)), new PidType(0x302), AssignmentType.Mandatory) },
            svcWideComps: new ValueType[] { new SvcComponentAdaptationType(Sel(2), new ComponentAdaptationType[] {
                new NewPmtEsInfoDescrsType(CompSel.StrTypeCompSel(new StreamTypeType(3)), KeepAll, NewDescr(0x52, DescrInsertMode.Add)) }) },
            svcs: new SvcAdaptationType[] { new NewSvcIdType(Sel(1), new SvcIdType(11), AssignmentType.Mandatory) },
            pcrs: new PcrAdaptationType[] { new NewPcrPidType(Sel(2), new PidType(0x3FF), AssignmentType.Mandatory) });

        // PID 0x102 exists only in service 1, so only that audio gets 0x302. The service-wide
        // entry for service 2 reaches only its stream type 3 component. The PCR PID 0x3FF lands on
        // service 2's video through the shared CElem.
        CSvc svc1 = ts.TsSvcs[0], svc2 = ts.TsSvcs[1];
        Assert.Equal(11, svc1.NewMandatorySvcId.m_SvcId);
        Assert.True(svc2.NewMandatorySvcId.IsUndefined);
        Assert.Equal(0x302, svc1.SvcComps[1].ElemStream.NewMandatoryPid.m_Pid);
        Assert.True(svc2.SvcComps[1].ElemStream.NewMandatoryPid.IsUndefined);
        Assert.Equal(0x3FF, svc2.SvcComps[0].ElemStream.NewMandatoryPid.m_Pid);
        Assert.True(svc1.SvcComps[0].ElemStream.NewMandatoryPid.IsUndefined);
        // Kept descriptors come first (0x0A), then the added 0x52. A component that was not
        // adapted keeps null here, and the original loop still has one descriptor.
        CDescrCollection descrs = svc2.SvcComps[1].NewPmt2LoopDescrs;
        Assert.Equal(new[] { 0x0A, 0x52 }, new[] { descrs[0].DescrTag.m_DescrTag, descrs[1].DescrTag.m_DescrTag });
        Assert.Null(svc1.SvcComps[1].NewPmt2LoopDescrs);
        Assert.Equal(1, svc2.SvcComps[1].Pmt2LoopDescrs.NumDescrs);
    }

    [Fact]
    public void MandatoryPidGoesToOneComponentPreferredPidToAllSelected()
    {
        CTs ts = Ts();
        Adapt(ts, tsWideComps: new ComponentAdaptationType[] {
            new NewCompPidType(CompSel.StrTypeCompSel(new StreamTypeType(3)), new PidType(0x400), AssignmentType.Mandatory),
            new NewCompPidType(CompSel.StrTypeCompSel(new StreamTypeType(3)), new PidType(0x500), AssignmentType.Preferred) });

        // Both audios match stream type 3, yet the mandatory 0x400 goes only to the first, in
        // service 1, while the preferred 0x500 goes to both.
        Assert.Equal(0x400, ts.TsSvcs[0].SvcComps[1].ElemStream.NewMandatoryPid.m_Pid);
        Assert.True(ts.TsSvcs[1].SvcComps[1].ElemStream.NewMandatoryPid.IsUndefined);
        Assert.Equal(0x500, ts.TsSvcs[0].SvcComps[1].ElemStream.NewPreferredPid.m_Pid);
        Assert.Equal(0x500, ts.TsSvcs[1].SvcComps[1].ElemStream.NewPreferredPid.m_Pid);
    }

    [Theory]
    [InlineData(CompSelMode.Group, 0x11)]
    [InlineData(CompSelMode.Single, -1)]
    public void SingleSelectionAdaptsOnlyTheFirstMatchingComponentOfAService(CompSelMode mode, int iSecondStreamType)
    {
        // With two audios, service 1 has PIDs 0x101, 0x102 and 0x103. Only service 1 is selected,
        // so service 2's audio stays undefined.
        CTs ts = Ts(iNrAudios: 2);
        Adapt(ts, svcWideComps: new ValueType[] { new SvcComponentAdaptationType(Sel(1), new ComponentAdaptationType[] {
            new NewCompStreamTypeType(new StrTypeCompSelType(new StreamTypeType(3), mode), new StreamTypeType(0x11)) }) });

        CCompCollection comps = ts.TsSvcs[0].SvcComps;
        Assert.Equal(3, comps.NumComps);
        Assert.Equal(0x11, comps[1].NewStreamType.m_StreamType);
        // Group mode retypes both audios, while Single stops after the first match and leaves the
        // second at -1.
        Assert.Equal(iSecondStreamType, comps[2].NewStreamType.m_StreamType);
        Assert.True(ts.TsSvcs[1].SvcComps[1].NewStreamType.IsUndefined);
    }

    [Theory]
    [InlineData(DescrInsertMode.Add, new[] { 0x48, 0x48 })]
    [InlineData(DescrInsertMode.Replace, new[] { 0x48 })]
    public void SubsetKeepsSelectedDescriptorsAndReplaceRemovesThoseWithTheSameTag(DescrInsertMode mode, int[] tags)
    {
        CTs ts = Ts();
        // The negative subset naming tag 0x5D drops that descriptor and keeps 0x48. Add then
        // appends the new 0x48 after the kept one, whereas Replace first removes the kept 0x48.
        var dropLinkage = new DescrSubsetSelType(SelectionMethod.Negative, new DescrSelType[] { DescrSel.TagDescrSel(new DescrTagType(0x5D)) });
        Adapt(ts, svcs: new SvcAdaptationType[] { new NewSdtSvcDescrsType(Sel(1), dropLinkage, NewDescr(0x48, mode)) });

        CDescrCollection descrs = ts.TsSvcs[0].NewSdtLoopDescrs;
        Assert.Equal(tags.Length, descrs.NumDescrs);
        for (int i = 0; i < tags.Length; i++)
            Assert.Equal(tags[i], descrs[i].DescrTag.m_DescrTag);
        // The inserted descriptor is always last, recognisable by data byte 9; the original SDT
        // loop still holds both descriptors.
        Assert.Equal(9, descrs[tags.Length - 1].DescrData[0]);
        Assert.Equal(2, ts.TsSvcs[0].SdtLoopDescrs.NumDescrs);
    }

    [Fact]
    public void PcrFromAnotherServicesComponentIsACopyAndPcrNoneIsPid8191()
    {
        CTs ts = Ts();
        // Service 1 takes its PCR from service 2's stream type 3 component (PID 0x202), and
        // service 2 is set to have no PCR.
        Adapt(ts, svcs: new SvcAdaptationType[] {
            new NewPcrByCompSelType(Sel(1), Sel(2), CompSel.StrTypeCompSel(new StreamTypeType(3))),
            new NewPcrNoneType(Sel(2)) });

        CElem pcr = ts.TsSvcs[0].AssignedPcr;
        Assert.Equal(0x202, pcr.Pid.m_Pid);
        // The assigned PCR carries the same PID but is a different CElem object from service 2's
        // audio stream.
        Assert.NotSame(ts.TsSvcs[1].SvcComps[1].ElemStream, pcr);
        // No PCR is expressed as PID 8191 (0x1FFF), the MPEG-2 null packet PID.
        Assert.Equal(8191, ts.TsSvcs[1].AssignedPcr.Pid.m_Pid);
    }
}
