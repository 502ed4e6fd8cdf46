/*
 * Composes one output CTs (TS id 10, logical TS 10) from two hand-built input TSs with
 * CTsComposition, then checks which services, components, EMMs and unreferenced streams it ends up
 * with. A TsWideCompositionType takes services from input TSs, filtered by service and component
 * subsets. Extra SvcFromTs and SvcFromScratch entries build services whose components can come
 * from different inputs. Svcs and Pids render the result as "logTs:svcId" and hex PID lists so
 * assertions stay compact.
 */
using System;
using System.Linq;
using GarleRio.Mux.CommonTypes;
using MultiplexConfig;
using TsComposer;
using Xunit;

public class TsComposerTests
{
    static readonly NwIdType Onw = new NwIdType(0x22);
    static readonly LogTsSelType In1 = new LogTsSelType(new LogTsIdType(1));
    static readonly LogTsSelType In2 = new LogTsSelType(new LogTsIdType(2));
    /// <summary>
    /// A negative subset with a null list excludes nothing, so every component and every CA
    /// component passes.
    /// </summary>
    static readonly CompSubsetSelType AllComps = new CompSubsetSelType(SelectionMethod.Negative, null);
    static readonly CaCompSubsetSelType AllCaComps = new CaCompSubsetSelType(SelectionMethod.Negative, null);
    /// <summary>
    /// Stream type 2 is the video and 3 the audio that InTs gives every service.
    /// </summary>
    static readonly CompSelType Video = new StrTypeCompSelType(new StreamTypeType(2));
    static readonly CompSelType Audio = new StrTypeCompSelType(new StreamTypeType(3));

    static SvcSelType Svc(int iLogTs, int id) { return new LogSvcSelType(new LogTsIdType(iLogTs), new SvcIdType(id)); }

    // Input TS iLogTs (TsId iLogTs): services with video (PID 0x100*id+1) and audio (0x100*id+2),
    // an EMM of CA system 0x100 + iLogTs on PID 0x1E0 and an unreferenced stream on PID 0x1F0
    static CTs InTs(int iLogTs, params int[] svcIds)
    {
        var tsId = new TsIdType(iLogTs);
        var logTs = new LogTsIdType(iLogTs);
        var ts = new CTs(Onw, tsId, logTs);
        foreach (int id in svcIds)
        {
            var svc = new CSvc(Onw, tsId, logTs, new SvcIdType(id));
            for (int i = 1; i <= 2; i++)
            {
                var comp = new CComp(new CElem(Onw, tsId, logTs, new PidType(0x100 * id + i)));
                comp.StreamType = new StreamTypeType(i + 1);
                svc.SvcComps.AddComp(comp);
            }
            ts.TsSvcs.AddSvc(svc);
        }
        var caDescr = new CDescr(new DescrTagType(9), PrivDataSpecifierType.Undefined, DescrTagScope.Public, new byte[] { 1, 0, 0xE1, 0xE0 }, false);
        ts.TsEmms.AddCaComp(new CCaComp(new CElem(Onw, tsId, logTs, new PidType(0x1E0)), new CasIdType(0x100 + iLogTs), caDescr));
        ts.TsUnrefElems.AddElem(new CElem(Onw, tsId, logTs, new PidType(0x1F0)));
        return ts;
    }

    static CTsCollection Inputs()
    {
        // Input 1 (logical TS 1) holds services 1, 2 and 3 and an EMM of CAS 0x101; input 2 holds
        // services 5 and 6 and CAS 0x102.
        var tss = new CTsCollection();
        tss.AddTs(InTs(1, 1, 2, 3));
        tss.AddTs(InTs(2, 5, 6));
        return tss;
    }

    static TsWideCompositionType Wide(TsSelType[] tsSels, SvcSubsetSelType svcsSubset, SvcSelType[] svcSels, CompSubsetSelType comps)
    {
        // Passes all CA components and leaves the EMM subsets and the unreferenced PID list null.
        return new TsWideCompositionType(tsSels, svcsSubset, svcSels, comps, AllCaComps, null, null);
    }

    static CTs Compose(CTsCollection tssIn, TsWideCompositionType tsWide, params ValueType[] svcWides)
    {
        // Services built from scratch take this output's logical TS id 10, as "10:9" in the last
        // test shows.
        var tsOut = new CTs(Onw, new TsIdType(10), new LogTsIdType(10));
        new CTsComposition(null, null, 0).TsComposition(tsOut, tssIn, new TsCompositionType(tsWide, svcWides));
        return tsOut;
    }

    static string Svcs(CTs ts)
    {
        // Each service is shown with its logical TS id and its service id, so both origin and
        // order show in one string.
        return string.Join(",", Enumerable.Range(0, ts.TsSvcs.NumSvcs).Select(i => ts.TsSvcs[i].LogTsId.m_LogTsId + ":" + ts.TsSvcs[i].SvcId.m_SvcId));
    }

    static string Pids(CSvc svc)
    {
        return string.Join(",", Enumerable.Range(0, svc.SvcComps.NumComps).Select(i => svc.SvcComps[i].ElemStream.Pid.m_Pid.ToString("X")));
    }

    [Fact]
    public void OutputTsIsComposedFromTwoInputs()
    {
        CTsCollection tssIn = Inputs();
        // Only input 2's EMMs of CA system 0x102 are wanted; input 1's EMM (0x101) is not
        // selected.
        var emms = new[] { new TsEmmSubsetType(In2, new CaCompSubsetSelType(SelectionMethod.Positive, new CaCompSelType[] { new DvbCaCompSelType(new CasIdType(0x102)) })) };
        // Takes all services of input 1 (a negative subset with nothing excluded), service 5 of
        // input 2 selected on its own, and the unreferenced PID 0x1F0 of logical TS 2 only.
        var tsWide = new TsWideCompositionType(new TsSelType[] { In1 }, new SvcSubsetSelType(SelectionMethod.Negative, null),
            new[] { Svc(2, 5) }, AllComps, AllCaComps, emms, new PidSelType[] { new LogPidSelType(new LogTsIdType(2), new PidType(0x1F0)) });

        CTs tsOut = Compose(tssIn, tsWide);

        // The whole of input 1 comes first in input order, then the separately selected 2:5.
        Assert.Equal("1:1,1:2,1:3,2:5", Svcs(tsOut));
        Assert.Equal("501,502", Pids(tsOut.TsSvcs[3]));
        Assert.Equal(0x102, tsOut.TsEmms[0].CasId.m_CasId);
        Assert.Equal(1, tsOut.TsEmms.NumCaComps);
        Assert.Equal(2, tsOut.TsUnrefElems[0].LogTsId.m_LogTsId);
        Assert.Equal(1, tsOut.TsUnrefElems.NumElems);
        // The output holds copies: composing changes nothing in the inputs
        tsOut.TsSvcs[0].SvcComps.CleanComps();
        Assert.Equal(2, tssIn[0].TsSvcs[0].SvcComps.NumComps);
    }

    [Fact]
    public void ServicesOfAnInputAreSelectedOrExcluded()
    {
        CTsCollection tssIn = Inputs();
        var svc2 = new SvcSelType[] { Svc(1, 2) };

        // The positive subset keeps only 1:2. The negative subset over both inputs keeps every
        // other service, and excluding Audio leaves each of those only its video PID.
        CTs selected = Compose(tssIn, Wide(new TsSelType[] { In1 }, new SvcSubsetSelType(SelectionMethod.Positive, svc2), null, AllComps));
        CTs excluded = Compose(tssIn, Wide(new TsSelType[] { In1, In2 }, new SvcSubsetSelType(SelectionMethod.Negative, svc2), null,
            new CompSubsetSelType(SelectionMethod.Negative, new[] { Audio })));

        Assert.Equal("1:2", Svcs(selected));
        Assert.Equal("1:1,1:3,2:5,2:6", Svcs(excluded));
        Assert.Equal("101", Pids(excluded.TsSvcs[0]));
    }

    [Fact]
    public void ServiceIsTakenFromTwoInputs()
    {
        CTsCollection tssIn = Inputs();
        var audioOf5 = new[] { new SvcCompSelType(Svc(2, 5), Audio) };
        var fromTs = new SvcFromTsCompositionType(Svc(1, 1), new CompSubsetSelType(SelectionMethod.Negative, new[] { Audio }), AllCaComps, audioOf5);
        var fromScratch = new SvcFromScratchType(new NewSvcSelType(new SvcIdType(9)),
            new[] { new SvcCompSelType(Svc(1, 3), Video), audioOf5[0] });

        // The TS-wide part selects no TS, so only the two explicitly built services appear: 1:1
        // keeps its identity, and 9 is created in the output's logical TS 10.
        CTs tsOut = Compose(tssIn, Wide(null, new SvcSubsetSelType(SelectionMethod.Negative, null), null, AllComps), fromTs, fromScratch);

        Assert.Equal("1:1,10:9", Svcs(tsOut));
        // Service 1's own audio is excluded and replaced by the audio of 2:5, which still reports
        // logical TS 2 as its origin.
        Assert.Equal("101,502", Pids(tsOut.TsSvcs[0]));
        Assert.Equal(2, tsOut.TsSvcs[0].SvcComps[1].ElemStream.LogTsId.m_LogTsId);
        // The scratch service combines the video of 1:3 (0x301) with the same audio of 2:5.
        Assert.Equal("301,502", Pids(tsOut.TsSvcs[1]));
    }
}
