using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.IHandlers;
using GarleRio.RemuxCommon;
using MultiplexConfig;
using MuxXpert;
using RemuxConfigData;
using RemuxConfigDataTypes;
using RemuxControls;
using RoMuxXpert;
using RmxRemotingTsInfo;
using GarleRio.Mux.TsInfoItf;
using TableAssembler;
using TableDefinitions;
using TableProcessor00;
using Xunit;

// The engine stand-in is one object whose components (player, extractor, inserter of an index) the
// handler tests share: they run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PipelineTests
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
    static object Engine() => typeof(CLogTsIdMapper).Assembly.GetType("CSwMuxEngine").GetMethod("GetEngine", Any).Invoke(null, null);
    static object Call(object o, string m, params object[] a) => o.GetType().GetMethod(m, Any).Invoke(o, a);
    static object Field(object o, string name) => o.GetType().GetField(name, Any).GetValue(o);
    static readonly LogTsIdType Out = new LogTsIdType(101);

    // One TS packet holding one long-form section (version 0, current, CRC left 0)
    static IEnumerable<byte> Packet(int pid, int tid, int ext, params byte[] body)
    {
        int len = 5 + body.Length + 4;
        var p = new byte[188];
        for (int i = 0; i < 188; i++) p[i] = 0xFF;
        new byte[] { 0x47, (byte)(0x40 | pid >> 8), (byte)pid, 0x10, 0, (byte)tid, (byte)(0xB0 | len >> 8), (byte)len,
                     (byte)(ext >> 8), (byte)ext, 0xC1, 0, 0 }.CopyTo(p, 0);
        body.CopyTo(p, 13);
        Array.Clear(p, 13 + body.Length, 4);
        return p;
    }

    // TS tsId of network 1: services 1 ("One"), 2 ("Two") ..., each with PMT, video (s packets of 9 on PID
    // 0x100 * s + 1), EIT present event and SDT entry (unless withSdt is false); 1000 times, so that one
    // pass of the file (13.5 s at 1 Mbps for two services) outlasts a test
    static byte[] ServiceTs(int tsId, int nrSvcs, bool withSdt = true)
    {
        var pat = new List<byte> { 0, 0, 0xE0, 0x10 };
        var sdt = new List<byte> { 0, 1, 0xFF };
        IEnumerable<byte> ts = new byte[0];
        for (int s = 1; s <= nrSvcs; s++)
        {
            pat.AddRange(new byte[] { 0, (byte)s, (byte)(0xE0 | s), 0x00 });
            ts = ts.Concat(Packet(0x100 * s, 0x02, s, (byte)(0xE0 | s), 0x01, 0xF0, 0, 0x02, (byte)(0xE0 | s), 0x01, 0xF0, 0))
                   .Concat(Packet(0x12, 0x4E, s, 0, (byte)tsId, 0, 1, 0, 0x4E, 0, (byte)s, 0xC0, 0x79, 0x12, 0x45, 0, 1, 0x30, 0, 0x80, 0))
                   .Concat(Enumerable.Repeat(new byte[] { 0x47, (byte)s, 0x01, 0x10 }.Concat(Enumerable.Repeat((byte)0xFF, 184)), s).SelectMany(v => v));
            var name = Encoding.ASCII.GetBytes(new[] { "One", "Two", "Three" }[s - 1]);
            sdt.AddRange(new byte[] { 0, (byte)s, 0xFD, 0x80, (byte)(5 + name.Length), 0x48, (byte)(3 + name.Length), 0x01, 0, (byte)name.Length });
            sdt.AddRange(name);
        }
        var pass = Packet(0, 0x00, tsId, pat.ToArray()).Concat(ts).Concat(withSdt ? Packet(0x11, 0x42, tsId, sdt.ToArray()) : new byte[0]).ToArray();
        return Enumerable.Repeat(pass, 1000).SelectMany(b => b).ToArray();
    }

    // The handlers of one file input and one output, worked as RemuxMain's worker does
    class Pipeline
    {
        public CRemuxConfigData Config = CRemuxConfigData.CreateNewRemuxConfigData();
        public CLogTsIdMapper Mapper = new CLogTsIdMapper();
        public CTsCollection TssIn = new CTsCollection(), TssOut = new CTsCollection();
        public Form Form = new Form();
        public TsFileInControl InList = new TsFileInControl();
        public TsOutControl OutControl = new TsOutControl();
        public CTsFileInHandler FileIn = new CTsFileInHandler();
        public CTsOutHandler TsOut = new CTsOutHandler();
        public CTblExHandler TblEx = new CTblExHandler();
        public CTsComposer Composer = new CTsComposer();
        public CPidMapHandler PidMap = new CPidMapHandler();
        public CMuxHandler Mux = new CMuxHandler();
        public CTblInsHandler TblIns = new CTblInsHandler();
        public int InIdx, OutIdx;

        public Pipeline(Action<TableAsmAndGenType[]> instructions, byte[] tsIn = null)
        {
            Sample.InitAppConfigRegistry();
            // The sample configuration, its file input playing the two-service TS
            string ts = System.IO.Path.GetTempFileName(), xml = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllBytes(ts, tsIn ?? ServiceTs(1, 2));
            System.IO.File.WriteAllText(xml, System.IO.File.ReadAllText(Sample.ConfigPath()).Replace("config/sample.ts", ts));
            Config.Load(xml);
            // Each test gives the output's table instructions itself, in place of the sample's
            Configure(o =>
            {
                Array.Clear(o.m_TableAsmAndGenInstr, 0, o.m_TableAsmAndGenInstr.Length);
                instructions(o.m_TableAsmAndGenInstr);
                for (int t = 0; t < 0x70; t++)
                    o.m_TableCycleProps[t] = new TableCyclePropertiesType(new TableIdType(t), CycleRateType.Undefined, CycleRateType.Undefined,
                        SectionDistanceType.Undefined, TablePriority.Normal, VersionNrType.Undefined, new VersionTimeType(0));
                return o;
            });
            Mapper.SetLogTsIdPortMapping(Config.GetLogTsIdIoPortMappings());
            InIdx = Mapper.FileInIdx2TopoInIdx(0);
            OutIdx = Mapper.OutIdx2TopoOutIdx(0);

            var iunk = new IUnknownWrapper.CIUnknownRcw(Guid.Empty, 21);
            var actuals = new CTsCollection();
            Form.Controls.Add(InList);
            Form.Show();
            FileIn.Init(iunk, InList, Form, null, null, 0, Mapper, Config, InIdx);
            TblEx.Init(iunk, InList, TssIn, null, null, 0, Mapper, Config, InIdx);
            Composer.Init(iunk, OutControl, TssIn, TssOut, actuals, null, null, 0, Mapper, Config, OutIdx);
            PidMap.Init(iunk, TssOut, null, null, 0, Mapper, Config, OutIdx);
            TblIns.Init(iunk, OutControl, TssIn, TssOut, actuals, null, null, 0, Mapper, Config, OutIdx);
            Mux.Init(iunk, OutControl, TssOut, null, null, 0, Mapper, OutIdx);
            TsOut.Init(iunk, OutControl, TssIn, TssOut, actuals, null, null, 0, Mapper, Config, OutIdx);
            FileIn.InitWorker(iunk);
            TblEx.InitWorker(iunk);
            PidMap.InitWorker(iunk);
            Mux.InitWorker(iunk);
            TblIns.InitWorker(iunk);
            TsOut.InitWorker(iunk);
        }

        // A new configuration of the output
        public void Configure(Func<TsOutConfigType, TsOutConfigType> change)
        {
            LogTsIdDescrType[] ports = null;
            Dictionary<LogTsIdType, TsOutConfigType> outs = null;
            Dictionary<LogTsIdType, TsInConfigType> ins = null;
            Config.GetConfig(ref ports, ref outs, ref ins);
            outs[Out] = change(outs[Out]);
            Config.SetConfig(ports, outs, ins);
        }

        public void Step(RemuxChangeType change)
        {
            FileIn.DoSomethingWork(ref change);
            TblEx.DoSomethingWork(ref change);
            Composer.DoSomethingWork(ref change);
            PidMap.DoSomethingWork(ref change);
            Mux.DoSomethingWork(ref change);
            TblIns.DoSomethingWork1(ref change);
            TblIns.DoSomethingWork2(ref change);
            TblIns.DoSomethingWork3(ref change);
            TblIns.DoSomethingWork4(ref change);
            TsOut.DoSomethingWork(ref change);
            Application.DoEvents();
            TblEx.DoSomethingUI();
            Composer.DoSomethingUI();
        }

        // The input plays the TS until both services are in the output with their component and event
        public void Play()
        {
            Step(RemuxChangeType.ConfigChanged);
            Func<bool> composed = () => TssOut.GetTs(new LogTsSelType(Out))?.TsSvcs.Cast<CSvc>()
                .Count(s => s.SvcComps.Cast<CComp>().Any() && s.EitPfEvents.Cast<object>().Any()) == 2;
            for (int i = 0; i < 40 && !composed(); i++)
            {
                System.Threading.Thread.Sleep(100);
                Step(RemuxChangeType.NoChange);
            }
        }

        public ITblIns00.SubTableKeyType[] Cycled() => (ITblIns00.SubTableKeyType[])Field(Call(Engine(), "Inserter", OutIdx), "m_gCycleKeys");

        // The sections the inserter cycles for a table id, with their keys
        public IEnumerable<(SubTableKeyType, SectionHolderType[])> Inserted(int tid)
        {
            var subTables = (IDictionary)Field(Call(Engine(), "Inserter", OutIdx), "m_gSubTables");
            foreach (var k in Cycled().Where(k => k.iTableId == tid))
                yield return (new SubTableKeyType(k.iTableId, k.iTableIdExtension, k.iSubTableId1, k.iSubTableId2, k.iCurrentNextIndicator, k.iPid),
                              ((ITblIns00.SectionHolderType[])subTables[k]).Select(s => new SectionHolderType { m_gSectionData = s.gSectionData }).ToArray());
        }

        public TreeView Tree(Control c) => (TreeView)c.Controls.Find("SvcsTreeView", true)[0];

        // The sections that recording the output through the TS-out handler's record switch writes, with their PIDs
        public List<(int Pid, byte[] Section)> Record()
        {
            string rec = System.IO.Path.GetTempFileName();
            Action<bool> record = on => TsOut.GetType().GetMethod("OnTsRecordChanged", Any).Invoke(TsOut,
                new object[] { null, new TsRecorder.NewTsRecordEventArgs { TsRecordFile = rec, TsRecordOnOff = on } });
            record(true);
            System.Threading.Thread.Sleep(200);
            record(false);
            byte[] ts = System.IO.File.ReadAllBytes(rec);
            var sections = new List<(int, byte[])>();
            var open = new Dictionary<int, List<byte>>();
            for (int i = 0; i + 188 <= ts.Length; i += 188)
            {
                int pid = (ts[i + 1] & 0x1F) << 8 | ts[i + 2];
                if ((ts[i + 1] & 0x40) != 0)
                    open[pid] = ts.Skip(i + 5 + ts[i + 4]).Take(183 - ts[i + 4]).ToList();
                else if (open.ContainsKey(pid))
                    open[pid].AddRange(ts.Skip(i + 4).Take(184));
                if (open.TryGetValue(pid, out var d) && d.Count >= 3 + ((d[1] & 0x0F) << 8 | d[2]))
                {
                    sections.Add((pid, d.Take(3 + ((d[1] & 0x0F) << 8 | d[2])).ToArray()));
                    open.Remove(pid);
                }
            }
            return sections;
        }
    }

    // CRC_32 of MPEG-2 sections: 0 over a whole section that carries a valid one
    static uint Crc(byte[] data)
    {
        uint crc = 0xFFFFFFFF;
        foreach (byte b in data)
        {
            crc ^= (uint)b << 24;
            for (int i = 0; i < 8; i++)
                crc = (crc & 0x80000000) != 0 ? crc << 1 ^ 0x04C11DB7 : crc << 1;
        }
        return crc;
    }

    static void FromComposition(TableAsmAndGenType[] asm)
    {
        asm[0x00] = asm[0x02] = asm[0x42] = new TableFromTsCompositionType();
        asm[0x40] = new NitActualTableFromScratchType(null, null, new ValueType[] { new NativeNitTsDescriptionType(new LogTsSelType(Out), null) }, true);
        asm[0x4E] = new EitActualTableAsmInstrType(null, DefaultEitSubtable.Yes, -1, false);
        asm[0x70] = new TdtFromScratchType();
        asm[0x73] = new TotFromScratchType(new ValueType[0]);
    }

    [Fact]
    public void InputServicesAreComposedAllocatedAndInsertedAsTheOutputsTables()
    {
        var p = new Pipeline(FromComposition);
        p.Play();

        // The input's service list shows the two services with their names and components
        var inTs = p.TssIn.GetTs(new LogTsSelType(new LogTsIdType(1)));
        Assert.Equal(new[] { 1, 2 }, inTs.TsSvcs.Cast<CSvc>().Select(s => s.SvcId.m_SvcId).OrderBy(i => i));
        var inNodes = p.Tree(p.InList).Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToList();
        Assert.Contains(inNodes, t => t.StartsWith("One"));
        Assert.Contains(inNodes, t => t.StartsWith("Two"));

        // The output TS holds both, allocated, and its service list shows them
        var outTs = p.TssOut.GetTs(new LogTsSelType(Out));
        var outSvcs = outTs.TsSvcs.Cast<CSvc>().ToList();
        Assert.Equal(2, outSvcs.Count);
        Assert.Equal(2, p.Tree(p.OutControl).Nodes[0].Nodes.Cast<TreeNode>().Count(n => n.Text.StartsWith("One") || n.Text.StartsWith("Two")));

        // The inserter's tables read back to the allocated services
        var back = new CTsCollection();
        var lt = new LogTsIdType(200);
        foreach (var (k, s) in p.Inserted(0x00)) Assert.True(new CPatProcessor().ProcessPat(back, lt, k, s));
        foreach (var (k, s) in p.Inserted(0x02)) Assert.True(new CPmtProcessor().ProcessPmt(back, lt, k, s));
        bool onw = false, tsid = false, descr = false;
        var utc = DateTime.MinValue;
        foreach (var (k, s) in p.Inserted(0x42)) Assert.True(new CSdtProcessor().ProcessSdtActual(back, lt, k, s, ref onw, ref tsid));
        foreach (var (k, s) in p.Inserted(0x4E)) Assert.True(new CEitProcessor().ProcessEitActual(back, lt, k, s, TimeSpan.Zero, ref onw, ref tsid));
        Assert.True(new CNitProcessor().ProcessNit(back, lt, p.Inserted(0x40).Single().Item1, p.Inserted(0x40).Single().Item2));
        Assert.True(new CTotProcessor().ProcessTot(back, lt, p.Inserted(0x73).Single().Item1, p.Inserted(0x73).Single().Item2, ref descr));
        var backTs = back.GetTs(new LogTsSelType(lt));
        foreach (CSvc svc in outSvcs)
        {
            var read = backTs.TsSvcs.Cast<CSvc>().Single(s => s.SvcId == svc.AssignedSvcId);
            Assert.Equal(svc.AssignedPmtPid, read.PmtPid);
            Assert.Equal(svc.SvcComps.Cast<CComp>().Select(c => c.ElemStream.AssignedPid.m_Pid), read.SvcComps.Cast<CComp>().Select(c => c.ElemStream.Pid.m_Pid));
            Assert.Equal(1, read.SdtLoopDescrs.Cast<object>().Count());
            Assert.Equal(1, read.EitPfEvents.Cast<object>().Count());
        }

        // Recording the output a while after the tables were made writes those sections on their PIDs, each
        // with a valid CRC_32 but the TDT's, which has none and tells the current UTC time
        System.Threading.Thread.Sleep(2000);
        var start = DateTime.UtcNow;
        var recorded = p.Record();
        Assert.Equal(new[] { 0x00, 0x02, 0x40, 0x42, 0x4E, 0x70, 0x73 }, recorded.Select(r => (int)r.Section[0]).Distinct().OrderBy(t => t));
        foreach (int t in new[] { 0x00, 0x02, 0x40, 0x42, 0x4E })
            foreach (var (k, s) in p.Inserted(t))
                Assert.Contains(recorded, r => r.Pid == k.m_Pid && r.Section.Take(r.Section.Length - 4).SequenceEqual(s[0].m_gSectionData.Take(s[0].m_gSectionData.Length - 4)));
        Assert.All(recorded.Where(r => r.Section[0] != 0x70), r => Assert.Equal(0u, Crc(r.Section)));
        var tdt = new[] { new SectionHolderType { m_gSectionData = recorded.Last(r => r.Section[0] == 0x70).Section } };
        Assert.True(new CTdtProcessor().ProcessTdt(back, lt, p.Inserted(0x70).Single().Item1, tdt, ref utc));
        Assert.InRange(utc, start.AddSeconds(-1), DateTime.UtcNow);

        // Removing service 2 in the output's service list removes it from the output and its tables
        var svc2 = outSvcs.Single(s => s.SvcId.m_SvcId == 2);
        var list = (ServiceList)Field(p.OutControl, "serviceList1");
        list.AllowSvcRemove = true;
        var tree = p.Tree(p.OutControl);
        tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text.StartsWith("Two"));
        list.GetType().GetMethod("SvcsTreeView_KeyDown", Any).Invoke(list, new object[] { tree, new KeyEventArgs(Keys.Delete) });
        p.Step(RemuxChangeType.NoChange);
        Assert.Equal(new[] { 1 }, p.TssOut.GetTs(new LogTsSelType(Out)).TsSvcs.Cast<CSvc>().Select(s => s.SvcId.m_SvcId));
        Assert.DoesNotContain(p.Cycled(), k => k.iTableId == 2 && k.iTableIdExtension == svc2.AssignedSvcId.m_SvcId);
        back = new CTsCollection();
        foreach (var (k, s) in p.Inserted(0x00)) new CPatProcessor().ProcessPat(back, lt, k, s);
        Assert.Single(back.GetTs(new LogTsSelType(lt)).TsSvcs.Cast<CSvc>());
    }

    // The input follows the file it plays: after a Goto to another file of the play list, the input's
    // service list and the composed output hold that file's services and TS id only
    [Fact]
    public void InputServicesFollowTheFilePlayed()
    {
        var p = new Pipeline(FromComposition);
        p.Play();
        string a = System.IO.Path.GetTempFileName(), b = System.IO.Path.GetTempFileName();
        System.IO.File.WriteAllBytes(a, ServiceTs(1, 2));
        System.IO.File.WriteAllBytes(b, ServiceTs(2, 3));
        Func<string, int, ITsFileIn00.PlayListItemType> item = (f, iid) => new ITsFileIn00.PlayListItemType { gFilename = f, iFileIid = iid, iFileBitrate = 1000000 };
        Assert.True(Sample.PlayListEdit(p.InList, e => e.PlayList = new[] { item(a, 1), item(b, 2) }).Accepted);
        Func<CTs, string> svcs = ts => string.Join(",", ts.TsSvcs.Cast<CSvc>().Select(s => s.SvcId.m_SvcId).OrderBy(i => i));
        Func<string> shown = () => p.TssIn.GetTs(new LogTsSelType(new LogTsIdType(1))).TsId.m_TsId + ":" + svcs(p.TssIn.GetTs(new LogTsSelType(new LogTsIdType(1))))
                                   + "/" + svcs(p.TssOut.GetTs(new LogTsSelType(Out)));
        foreach (var (iid, expected) in new[] { (2, "2:1,2,3/1,2,3"), (1, "1:1,2/1,2") })
        {
            Assert.True(Sample.PlayListEdit(p.InList, e => e.FileIid = iid).Accepted);
            for (int i = 0; i < 40 && shown() != expected; i++)
            {
                System.Threading.Thread.Sleep(100);
                p.Step(RemuxChangeType.NoChange);
            }
            Assert.Equal(expected, shown());
        }
        System.IO.File.Delete(a); System.IO.File.Delete(b);
    }

    // The GUI's selections come on top of the composition: a service of an input the composition leaves
    // out comes in (its PIDs, the same as a composed service's, allocated apart); a removed one stays out
    // until added again
    [Fact]
    public void ServicesAddedAndRemovedInTheGuiChangeTheComposedOutput()
    {
        var p = new Pipeline(FromComposition);
        p.Step(RemuxChangeType.ConfigChanged);
        Func<int, LogTsIdType, CSvc> svc = (id, lt) =>
        {
            var s = new CSvc(NwIdType.Undefined, TsIdType.Undefined, lt, new SvcIdType(id));
            s.SvcComps.AddComp(new CComp(new CElem(NwIdType.Undefined, TsIdType.Undefined, lt, new PidType(0x101))));
            return s;
        };
        var in1 = p.TssIn.GetTs(new LogTsSelType(new LogTsIdType(1)));
        in1.TsSvcs.AddSvc(svc(1, in1.LogTsId));
        in1.TsSvcs.AddSvc(svc(2, in1.LogTsId));
        var in2 = new CTs(NwIdType.Undefined, TsIdType.Undefined, new LogTsIdType(2));
        in2.TsSvcs.AddSvc(svc(7, in2.LogTsId));
        p.TssIn.AddTs(in2);
        p.Mapper.SetLogTsIdPortMapping(p.Config.GetLogTsIdIoPortMappings()
            .Append(new LogTsIdDescrType(in2.LogTsId, new TsFilePortType(1, IoItfType.TsFileIn), "file 2")).ToArray());
        Func<string> outSvcs = () => string.Join(",", p.TssOut.GetTs(new LogTsSelType(Out)).TsSvcs.Cast<CSvc>()
            .Select(s => s.LogTsId.m_LogTsId + ":" + s.SvcId.m_SvcId).OrderBy(t => t));
        p.Step(RemuxChangeType.TsInfoChange);
        Assert.Equal("1:1,1:2", outSvcs());

        p.Composer.OnSvcAdd(null, new ServiceList.SvcSelEventArgs { Svc = (CSvc)in2.TsSvcs[0] });
        p.Composer.OnSvcRemove(null, new ServiceList.SvcSelEventArgs { Svc = (CSvc)in1.TsSvcs[0] });
        p.Step(RemuxChangeType.NoChange);
        Assert.Equal("1:2,2:7", outSvcs());
        var pids = p.TssOut.GetTs(new LogTsSelType(Out)).TsSvcs.Cast<CSvc>().Select(s => ((CComp)s.SvcComps[0]).ElemStream.AssignedPid.m_Pid);
        Assert.Equal(2, pids.Distinct().Count());

        p.Composer.OnSvcAdd(null, new ServiceList.SvcSelEventArgs { Svc = (CSvc)in1.TsSvcs[0] });
        p.Step(RemuxChangeType.NoChange);
        Assert.Equal("1:1,1:2,2:7", outSvcs());
    }

    // The input's and the output's service lists show each service's rate: its PIDs' share of what the
    // input plays (through the PID map, for the output), at the play rate set in the file input's group;
    // the remote API's TsInfo of the input has the same PID rates; a paused input plays none
    [Fact]
    public void ServiceRatesFollowThePlayRate()
    {
        var p = new Pipeline(FromComposition);
        p.Play();
        Func<Control, string> shown = c =>
        {
            p.Mux.GetType().GetField("m_LastTsBitrateUpdate", Any).SetValue(p.Mux, DateTime.MinValue);
            p.Mux.DoSomethingUI();
            p.FileIn.GetType().GetField("m_LastTsBitrateUpdate", Any).SetValue(p.FileIn, DateTime.MinValue);
            p.FileIn.DoSomethingUI();
            return string.Join(" | ", p.Tree(c).Nodes[0].Nodes.Cast<TreeNode>().Where(n => n.Text.StartsWith("One") || n.Text.StartsWith("Two"))
                .OrderBy(n => n.Text).Select(n => n.Text + ": " + n.Nodes.Cast<TreeNode>().Last().Text.Split('(')[1]));
        };
        string at1M = shown(p.OutControl);
        Assert.Matches(@"^One  \(\d.*\): 111 kbps\) \| Two  \(\d.*\): 222 kbps\)$", at1M);
        Assert.DoesNotContain("(0.00 kbps)", at1M);
        Assert.Equal("One  (222 kbps): 111 kbps) | Two  (333 kbps): 222 kbps)", shown(p.InList));
        TsRatesType rates = RoTsInfo.GetRoTsInfo().GetTsRates(new LogTsIdType(1));
        Assert.Equal((1000000, 111111, 222222), (rates.TsRate, rates.PidRates[0x101], rates.PidRates[0x201]));

        ((Control)Field(p.InList, "rate1")).Controls.OfType<TextBox>().Single().Text = "2,000,000";
        string at2M = shown(p.OutControl);
        Assert.Matches(@"^One  \(\d.*\): 222 kbps\) \| Two  \(\d.*\): 444 kbps\)$", at2M);
        Assert.NotEqual(at1M.Split(':')[0], at2M.Split(':')[0]);
        Assert.Equal("One  (444 kbps): 222 kbps) | Two  (667 kbps): 444 kbps)", shown(p.InList));

        ((ToolStripButton)Field(Field(p.InList, "filePlay1"), "PauseStripButton2")).PerformClick();
        Assert.Equal("One  (0.00 kbps): 0.00 kbps) | Two  (0.00 kbps): 0.00 kbps)", shown(p.InList));
        Assert.Equal(0, RoTsInfo.GetRoTsInfo().GetTsRates(new LogTsIdType(1)).PidRates.Sum());
    }

    // Each table as its instructions say: not generated, from the composition, from scratch; a new
    // configuration takes a table out of the inserter's cycle and brings another in
    [Fact]
    public void TablesAreInsertedAsTheAssemblyInstructionsSay()
    {
        var p = new Pipeline(asm =>
        {
            asm[0x00] = new TableNotGeneratedType();
            asm[0x42] = new TableFromTsCompositionType();
            asm[0x40] = new NitActualTableFromScratchType(null, null, new ValueType[] { new NativeNitTsDescriptionType(new LogTsSelType(Out), null) }, true);
        });
        p.Play();
        Assert.Equal(new[] { 0x40, 0x42 }, p.Cycled().Select(k => k.iTableId).Distinct().OrderBy(t => t));
        var back = new CTsCollection();
        var nit = p.Inserted(0x40).Single();
        Assert.True(new CNitProcessor().ProcessNit(back, new LogTsIdType(200), nit.Item1, nit.Item2));

        p.Configure(o =>
        {
            o.m_TableAsmAndGenInstr[0x00] = new TableFromTsCompositionType();
            o.m_TableAsmAndGenInstr[0x42] = new TableNotGeneratedType();
            return o;
        });
        p.Step(RemuxChangeType.ConfigChanged);
        Assert.Equal(new[] { 0x00, 0x40 }, p.Cycled().Select(k => k.iTableId).Distinct().OrderBy(t => t));
    }

    // A custom table that the configuration supplies goes out on its PID with the other tables, its
    // CRC_32 added, while a new configuration keeps it; one without it takes it out
    [Fact]
    public void ACustomTableGoesOutOnItsPidWhileConfigured()
    {
        var p = new Pipeline(FromComposition);
        // table_id_extension 7, version 0, current, section 0 of 0, two bytes of private data
        var data = new byte[] { 0x00, 0x07, 0xC1, 0x00, 0x00, 0xDE, 0xAD };
        p.Configure(o =>
        {
            o.m_CustomTable[0x80] = true;
            o.m_TableAsmAndGenInstr[0x80] = new TableExternallySuppliedType(new ExternalTablePropertiesType(new TableIdType(0x80), new PidType(8000),
                false, true, new FlagType(1), new FlagType(0)), new ValueType[] { new RawSubTableDataType(new[] { new RawSectionDataType(data, null) }) });
            o.m_TableCycleProps[0x80] = new TableCyclePropertiesType(new TableIdType(0x80), CycleRateType.Undefined, CycleRateType.Undefined,
                SectionDistanceType.Undefined, TablePriority.Normal, VersionNrType.Undefined, new VersionTimeType(0));
            return o;
        });
        p.Play();
        var custom = p.Record().First(r => r.Pid == 8000).Section;
        Assert.Equal(new byte[] { 0x80, 0xB0, (byte)(data.Length + 4) }.Concat(data), custom.Take(custom.Length - 4));
        Assert.Equal(0u, Crc(custom));

        // A new configuration that keeps it keeps it going out; one without it takes it out and leaves the
        // other tables
        p.Configure(o => o);
        p.Step(RemuxChangeType.ConfigChanged);
        Assert.Contains(p.Record(), r => r.Pid == 8000);
        p.Configure(o =>
        {
            o.m_CustomTable[0x80] = false;
            o.m_TableAsmAndGenInstr[0x80] = null;
            return o;
        });
        p.Step(RemuxChangeType.ConfigChanged);
        var recorded = p.Record();
        Assert.DoesNotContain(recorded, r => r.Pid == 8000 || r.Section[0] == 0x80);
        Assert.Equal(new[] { 0x00, 0x02, 0x40, 0x42, 0x4E, 0x70, 0x73 }, recorded.Select(r => (int)r.Section[0]).Distinct().OrderBy(t => t));
    }

    // A service that the input's SDT does not describe gets an SDT entry with its undefined fields 0:
    // EIT flags, running_status, free_CA_mode
    [Fact]
    public void AServiceWithoutSdtEntryGetsDefinedSdtFlags()
    {
        var p = new Pipeline(FromComposition, ServiceTs(2, 2, false));
        p.Play();
        byte[] sdt = p.Inserted(0x42).Single().Item2[0].m_gSectionData;
        Assert.Equal(new byte[] { 0, 1, 0xFC, 0x00, 0x00, 0, 2, 0xFC, 0x00, 0x00 }, sdt.Skip(11).Take(sdt.Length - 15));
    }

    // The output group shows the PSI/SI rate of the inserted tables; above the table assembly's maximum
    // bitrate their cycling is bound
    [Fact]
    public void TheOutputShowsThePsiSiRateAndStatus()
    {
        var p = new Pipeline(FromComposition);
        Func<int, string> show = maxBitrate =>
        {
            p.Configure(o => { o.m_TsTableParams = new TableParamsType(new BitrateType(maxBitrate)); return o; });
            p.Play();
            p.TblIns.DoSomethingUI();
            return (string)Field(Field(p.OutControl, "streamStatus1"), "m_StreamInfo");
        };
        string info = show(100000);
        Assert.Matches("PSI/SI rate\t\t: [1-9][0-9,]* bps", info);
        Assert.Contains("PSI/SI Status\t\t: Cycle rate lower than target. Max PSI/SI rate is too low.", info);
        info = show(10000000);
        Assert.Matches("PSI/SI rate\t\t: [1-9][0-9,]* bps", info);
        Assert.Contains("PSI/SI Status\t\t: OK", info);
    }
}
