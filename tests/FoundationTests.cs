/*
 * Tests the multiplex configuration model: allocating service ids, component tags and PIDs for an
 * output TS whose services come from different inputs, selecting services by id, and building a
 * descriptor loop. Two services from separate inputs deliberately share ids and PIDs, so the
 * allocator must separate them and record where each source PID went. The descriptor test checks
 * relocation of a PID field, a new component tag, sort order, and an added specifier descriptor.
 */
using System;
using System.Linq;
using Allocator;
using DescriptorUtils;
using GarleRio.Mux.CommonTypes;
using MultiplexConfig;
using Xunit;

public class FoundationTests
{
    // A service of input logTsId with its PMT on PID 0x100 and one component on PID 0x101.
    static CSvc Service(int logTsId, int svcId)
    {
        // Every service made here uses network 1, the same PMT PID and the same component PID, so
        // two of them clash unless their logTsIds tell them apart.
        var svc = new CSvc(new NwIdType(1), new TsIdType(logTsId), new LogTsIdType(logTsId), new SvcIdType(svcId));
        svc.PmtPid = new PidType(0x100);
        var comp = new CComp(new CElem(new NwIdType(1), new TsIdType(logTsId), new LogTsIdType(logTsId), new PidType(0x101)));
        svc.SvcComps.AddComp(comp);
        return svc;
    }

    static CTs Compose(params CSvc[] svcs)
    {
        // The output TS, on logTsId 100, collects the given services.
        var ts = new CTs(new NwIdType(1), new TsIdType(100), new LogTsIdType(100));
        foreach (var svc in svcs)
            ts.TsSvcs.AddSvc(svc);
        return ts;
    }

    [Fact]
    public void ClashingServicesGetDistinctIdsPidsAndMappings()
    {
        var ts = Compose(Service(1, 5), Service(2, 5));
        var allocator = new CAllocator();
        // PID 0x200 is reserved, and no assigned PID may take it.
        allocator.SetReservedPids(new[] { new PidType(0x200) });

        // Service ids, then component tags, then PIDs are allocated on the same TS.
        allocator.SvcIdAllocation(ts);
        allocator.ComponentTagAllocation(ts);
        allocator.PidAllocation(ts);

        var svcs = ts.TsSvcs.Cast<CSvc>().ToArray();
        Assert.NotEqual(svcs[0].AssignedSvcId, svcs[1].AssignedSvcId);
        var pids = svcs.SelectMany(s => new[] { s.AssignedPmtPid.m_Pid, s.SvcComps[0].ElemStream.AssignedPid.m_Pid }).ToArray();
        // Two PMT PIDs and two component PIDs, all four distinct although the sources share 0x100
        // and 0x101.
        Assert.Equal(4, pids.Distinct().Count());
        Assert.DoesNotContain(0x200, pids);
        // Each assigned PID must lie in the range 32 to 8190.
        Assert.All(pids, p => Assert.True(p >= 32 && p < 8191));

        PidMappingType[] mappings = allocator.GetPidMappings();
        foreach (var svc in svcs)
        {
            var elem = svc.SvcComps[0].ElemStream;
            // Both components come from source PID 0x101, so only the source logTsId tells the two
            // mappings apart.
            Assert.Contains(mappings, m => m.m_SrcLogTsId == svc.LogTsId && m.m_SrcPid == elem.Pid && m.m_DstPid == elem.AssignedPid);
        }
        PidRemoveLevelType[] levels = allocator.GetRemoveLevels(ts);
        Assert.Contains(levels, l => l.m_Pid == svcs[0].SvcComps[0].ElemStream.AssignedPid);
    }

    [Fact]
    public void ClashingMandatoryValuesCannotBeAllocated()
    {
        var svc1 = Service(1, 5);
        var svc2 = Service(2, 6);
        // Both components demand PID 0x300, which cannot be met.
        svc1.SvcComps[0].ElemStream.NewMandatoryPid = new PidType(0x300);
        svc2.SvcComps[0].ElemStream.NewMandatoryPid = new PidType(0x300);
        Assert.Throws<AllocationException>(() => new CAllocator().PidAllocation(Compose(svc1, svc2)));

        var clash1 = Service(1, 5);
        var clash2 = Service(2, 6);
        // Both services demand service id 9.
        clash1.NewMandatorySvcId = new SvcIdType(9);
        clash2.NewMandatorySvcId = new SvcIdType(9);
        Assert.Throws<AllocationException>(() => new CAllocator().SvcIdAllocation(Compose(clash1, clash2)));
    }

    [Fact]
    public void SelectionMatchesByIdsAndSubsetMethod()
    {
        var ts = Compose(Service(1, 5), Service(2, 6));
        // Picks service 6 of input 2; Positive keeps only it, and Negative keeps the other
        // service.
        var pick = new SvcSelType[] { new LogSvcSelType(new LogTsIdType(2), new SvcIdType(6)) };
        Assert.Equal(6, ts.TsSvcs.GetSvcs(new SvcSubsetSelType(SelectionMethod.Positive, pick)).Cast<CSvc>().Single().SvcId.m_SvcId);
        Assert.Equal(5, ts.TsSvcs.GetSvcs(new SvcSubsetSelType(SelectionMethod.Negative, pick)).Cast<CSvc>().Single().SvcId.m_SvcId);
        // A DVB selector must match network and TS id as well as the service id.
        Assert.Null(ts.TsSvcs.GetSvc(new DvbSvcSelType(new NwIdType(2), new TsIdType(1), new SvcIdType(5))));
        Assert.NotNull(ts.TsSvcs.GetSvc(new DvbSvcSelType(new NwIdType(1), new TsIdType(1), new SvcIdType(5))));
        // Two separate selectors with the same logTsId compare equal by value.
        Assert.True(new LogTsSelType(new LogTsIdType(3)).AreEqual(new LogTsSelType(new LogTsIdType(3))));
    }

    [Fact]
    public void LoopDescriptorsAreRelocatedResolvedAndSorted()
    {
        var comp = new CComp(new CElem(new NwIdType(1), new TsIdType(1), new LogTsIdType(1), new PidType(0x101)));
        comp.ComponentTag = new ComponentTagType(7);
        // The component's tag changes from 7 to 9.
        comp.NewComponentTag = new ComponentTagType(9);
        var ts = Compose();
        var elem = new CElem(new NwIdType(1), new TsIdType(1), new LogTsIdType(1), new PidType(0x120));
        // This unreferenced element, on PID 0x120, moves to 0x345.
        elem.NewPid = new PidType(0x345);
        ts.TsUnrefElems.AddElem(elem);

        var descrs = new CDescrCollection();
        descrs.AddDescr(new CDescr(new DescrTagType(0x80), new PrivDataSpecifierType(0x28), DescrTagScope.Private, new byte[] { 0xE0, 0x00 }, false));
        descrs.AddDescr(new CDescr(new DescrTagType(0x52), PrivDataSpecifierType.Undefined, DescrTagScope.Public, new byte[] { 7 }, true));
        descrs.AddDescr(new CDescr(new DescrTagType(0x0A), PrivDataSpecifierType.Undefined, DescrTagScope.Public, new byte[] { 0x65, 0x6E, 0x67, 0 }, false));
        // The first descriptor's data holds a PID of the element on logTsId 1, PID 0x120, to be
        // rewritten.
        descrs[0].AttrResolutions = new AttrResolutionType[] {
            new ElemAttrResolutionType(new LogPidSelType(new LogTsIdType(1), new PidType(0x120)), 3, 13) };
        // Only public descriptors with no specifier are ordered here: 0x0A first, then 0x52.
        var order = new[] { new DescrSortOrderType(DescrTagScope.Public, PrivDataSpecifierType.Undefined,
            new[] { new DescrTagType(0x0A), new DescrTagType(0x52) }) };

        CDescr[] loop = null;
        int length = 0;
        new CDescriptorUtils().CreateLoopDescrs(null, ts, null, comp, descrs, true, order, ref loop, ref length);

        // Public descriptors in the given order, then the private one behind its specifier.
        Assert.Equal("10,82,95,128", string.Join(",", loop.Select(d => d.DescrTag.m_DescrTag)));
        // The added descriptor carries specifier 0x28 as four bytes, high byte first.
        Assert.Equal(new byte[] { 0, 0, 0, 0x28 }, loop[2].DescrData);
        // The 0x52 descriptor's byte now holds the new component tag 9 instead of 7.
        Assert.Equal(9, loop[1].DescrData[0]);
        // E0 00 becomes E3 45: the top three bits 111 of the first byte are kept, and the next
        // thirteen bits take 0x345, the new PID of element 0x120.
        Assert.Equal(new byte[] { 0xE3, 0x45 }, loop[3].DescrData);
        // Data of 4 + 1 + 4 + 2 = 11 bytes plus 2 bytes for each of the four descriptors gives a
        // length of 19.
        Assert.Equal(loop.Sum(d => d.DescrData.Length + 2), length);
        // The collection handed in keeps its input values.
        Assert.Equal(7, descrs[1].DescrData[0]);
    }
}
