/*
 * Drives the remux user interface controls in-process: it creates them, fills their inner text
 * boxes, lists and trees, and calls their private event handlers by reflection with hand-made
 * event arguments. It then checks the events the controls raise and what they display. Controls
 * whose layout needs a window handle are first put on a shown form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using GarleRio.Mux.CommonTypes;
using MultiplexConfig;
using RemuxControls;
using Xunit;

public class ControlsTests
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, Any).GetValue(o);
    static void Call(object o, string name, params object[] args) =>
        o.GetType().GetMethod(name, Any, null, args.Select(a => a.GetType() == typeof(KeyEventArgs) ? typeof(KeyEventArgs) : a.GetType()).ToArray(), null).Invoke(o, args);
    /// <summary>
    /// Invokes the first method of that name with two parameters; among several such overloads the
    /// choice follows reflection order.
    /// </summary>
    static void Handler(object o, string name, object sender, EventArgs e) =>
        o.GetType().GetMethods(Any).First(m => m.Name == name && m.GetParameters().Length == 2).Invoke(o, new[] { sender, e });
    /// <summary>
    /// Sets the Text of the control's one inner TextBox, which triggers the control's own change
    /// handling; Single throws if there is none or more than one.
    /// </summary>
    static void Type(Control rate, string text) => rate.Controls.OfType<TextBox>().Single().Text = text;

    [Fact]
    public void EveryControlAndFormOpens()
    {
        var failed = new List<string>();
        foreach (var t in typeof(ServiceList).Assembly.GetTypes().Where(t => t.Namespace == "RemuxControls"
                     && typeof(Control).IsAssignableFrom(t) && !t.IsAbstract && t.IsPublic))
        {
            try
            {
                // These two types have no parameterless constructor and get fixed arguments;
                // Activator.CreateInstance wraps a constructor failure in
                // TargetInvocationException, hence InnerException in the message.
                Control c = t == typeof(AsiSpiSettings) ? new AsiSpiSettings(IoItfType.SpiOut)
                          : t == typeof(PlayListItemForm) ? new PlayListItemForm("Item", null, null)
                          : (Control)Activator.CreateInstance(t);
                (c as LoggingForm)?.InitLoggingForm(new LogDisplay());
                // A plain control is hosted on a new form so Show creates its handle; DoEvents
                // lets queued load and layout messages run before the check.
                Form f = c as Form ?? new Form { Controls = { c } };
                f.Show();
                Application.DoEvents();
                Assert.True(c.Controls.Count > 0 || c is AdvRichTextBox, t.Name + " shows no fields");
                f.Close();
            }
            catch (Exception e) { failed.Add(t.Name + ": " + (e.InnerException ?? e).Message); }
        }
        // Failures are collected rather than thrown at once, so one run names every type that
        // fails to open.
        Assert.Empty(failed);
    }

    [Fact]
    public void UserEditsRaiseTheirEventsWithTheTypedValues()
    {
        // A new rate: accepted values are kept, text that is no number raises nothing
        var rate = new Rate();
        rate.InitRate(false, "Rate", "bps", false, true, 0);
        var rates = new List<int>();
        rate.NewRateSet += (s, e) => { rates.Add(e.NewRate); e.Accepted = true; };
        // The group separators are accepted, so the event carries 1234567.
        Type(rate, "1,234,567");
        Type(rate, "12x");
        int kept = 0;
        rate.GetRate(ref kept);
        Assert.Equal(new[] { 1234567 }, rates);
        Assert.Equal(1234567, kept);

        // An RF frequency in a modulator's settings form
        var atsc = new AtscSettings();
        int rf = 0;
        atsc.SetRfRateChangedEventHandler((s, e) => { rf = e.NewRate; e.Accepted = true; });
        // Find with false searches only the form's direct children for the control named rfRate.
        Type(atsc.Controls.Find("rfRate", false)[0], "474000");
        Assert.Equal(474000, rf);

        // An IP address, committed with Enter
        var ip = new IpAddress();
        byte[] addr = null;
        ip.NewIpAddrSet += (s, e) => { addr = new[] { e.IpAddr0, e.IpAddr1, e.IpAddr2, e.IpAddr3 }; e.Accepted = true; };
        for (int i = 1; i <= 4; i++)
            Field<TextBox>(ip, "ipTextBox" + i).Text = new[] { "239", "1", "2", "3" }[i - 1];
        Handler(ip, "textBox1_KeyPress", ip, new KeyPressEventArgs('\r'));
        Assert.Equal(new byte[] { 239, 1, 2, 3 }, addr);

        // A record start with the chosen file, then the record status of the driver
        var rec = new TsRecorder();
        string recFile = null;
        rec.OnNewTsRecord += (s, e) => { recFile = e.TsRecordOnOff ? e.TsRecordFile : null; e.Accepted = true; };
        // The private file name is set directly, so the click handler finds a file already chosen.
        rec.GetType().GetField("m_Filename", Any).SetValue(rec, "/tmp/out.ts");
        Handler(rec, "btRecord_Click", rec, EventArgs.Empty);
        // 3L << 20 is 3,145,728 bytes, which the size box shows as "3", a unit of 2^20 bytes;
        // Overflow shows as "Error".
        rec.SetRecordStatus(RecordStatus.Overflow, 3L << 20);
        Assert.Equal("/tmp/out.ts", recFile);
        Assert.Equal("3", Field<TextBox>(rec, "tbRecSize").Text);
        Assert.Equal("Error", Field<Label>(rec, "lblError").Text);
    }

    static ITsFileIn00.FilePlayInfoType Info(string file, int iid) =>
        new ITsFileIn00.FilePlayInfoType { gFilename = file, iFileIid = iid, FilePlayingStatus = ITsFileIn00.FilePlayingStatusType.Waiting };

    [Fact]
    public void PlayListShowsItsFilesAndRaisesTheEditedList()
    {
        var list = new PlayList();
        // The list is on a shown form so its items get real bounds, used as the right-click
        // position below.
        new Form { Controls = { list } }.Show();
        list.SetMaxPlayListSize(4);
        list.SetPlayListInfo(new[] { Info("/ts/a.ts", 1), Info("/ts/b.ts", 2) });
        var view = Field<ListView>(list, "PlayListView");
        // Items show the file name without its directory.
        Assert.Equal(new[] { "a.ts", "b.ts" }, view.Items.Cast<ListViewItem>().Select(i => i.Text));

        // Right click on the first file freezes the list; new info waits until the edit is done
        ITsFileIn00.PlayListItemType[] edited = null;
        list.NewFilePlayListSet += (s, e) => edited = e.PlayList;
        var at = view.Items[0].Bounds;
        Handler(list, "PlayListView_MouseDown", view, new MouseEventArgs(MouseButtons.Right, 1, at.X + 2, at.Y + 2, 0));
        list.SetPlayListInfo(new[] { Info("/ts/c.ts", 3) });
        Assert.Equal(2, view.Items.Count);
        // Removing the first item ends the edit: the raised list holds only b.ts, and the view
        // then shows c.ts from the info given while frozen.
        Handler(list, "removeToolStripMenuItem_Click", list, EventArgs.Empty);
        Assert.Equal(new[] { "/ts/b.ts" }, edited.Select(i => i.gFilename));
        Assert.Equal("c.ts", view.Items.Cast<ListViewItem>().Single().Text);
    }

    /// <summary>
    /// One TS with service 101, whose PMT is on PID 0x100 and whose only component, video on PID
    /// 0x101, also carries the PCR.
    /// </summary>
    static CTs MakeTs(byte[] svcName)
    {
        var onw = new NwIdType(1); var tsid = new TsIdType(2); var log = new LogTsIdType(1);
        var ts = new CTs(onw, tsid, log);
        var svc = new CSvc(onw, tsid, log, new SvcIdType(101)) { SvcType = new SvcTypeType(1), PmtPid = new PidType(0x100) };
        var video = new CComp(new CElem(onw, tsid, log, new PidType(0x101))) { StreamType = new StreamTypeType(2) };
        svc.SvcComps.AddComp(video);
        svc.Pcr = video.ElemStream;
        // The body with tag 0x48 is a type byte, the provider name "Pro" after its length, then
        // the service name after its length; the name bytes go in unchanged, including a leading
        // table byte.
        var body = new List<byte> { 0x01, 3 };
        body.AddRange(Encoding.ASCII.GetBytes("Pro"));
        body.Add((byte)svcName.Length);
        body.AddRange(svcName);
        svc.SdtLoopDescrs.AddDescr(new CDescr(new DescrTagType(0x48), PrivDataSpecifierType.Undefined, DescrTagScope.Public, body.ToArray(), false));
        ts.TsSvcs.AddSvc(svc);
        return ts;
    }

    [Fact]
    public void ServiceListShowsTheTsWithDecodedNamesAndPassesServicesOn()
    {
        // ISO/IEC 8859-7 selected by the name itself (0x03): Greek
        var input = new ServiceList();
        input.InsertTsInfo(MakeTs(new byte[] { 0x03, 0xC5, 0xD1, 0xD4 }));
        // Bitrates are indexed by PID, one slot for each 13-bit PID; the video's 2,000,000 bps
        // shows as "2.00 Mbps" and PID 0x101 as 257.
        var rates = new int[8192];
        rates[0x100] = 1000; rates[0x101] = 2000000;
        input.UpdateTsBitrateInfo(rates);
        var tree = Field<TreeView>(input, "SvcsTreeView");
        var svcNode = tree.Nodes[0].Nodes[0];
        Assert.Equal("ΕΡΤ  (2.00 Mbps)", svcNode.Text);
        Assert.Contains(svcNode.Nodes.Cast<TreeNode>(), n => n.Text == "PID: 257  MPEG-2 Video  (2.00 Mbps)");

        // The chosen character table wins over the one the text selects
        input.SetCharCodeTable(DvbCharTable.char_table_iso8859_5);
        input.InsertTsInfo(MakeTs(new byte[] { 0x03, 0xC5 }));
        // Under ISO 8859-5 the byte 0xC5 is U+0425, and the leading 0x03 does not appear in the
        // name.
        Assert.StartsWith("\u0425", tree.Nodes[0].Nodes[0].Text);

        // A service dragged from an input list onto an output list is added there
        var output = new ServiceList { AllowSvcAdd = true, AllowSvcRemove = true };
        CSvc added = null, removed = null;
        output.OnSvcSelAdd += (s, e) => added = e.Svc;
        output.OnSvcSelRemove += (s, e) => removed = e.Svc;
        Handler(output, "SvcsTreeView_DragDrop", output, new DragEventArgs(new DataObject(tree.Nodes[0].Nodes[0].Nodes[1]), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
        Assert.Equal(101, added.SvcId.m_SvcId);

        // ... and removed with the Delete key
        output.InsertTsInfo(MakeTs(new byte[] { 0x41 }));
        var outTree = Field<TreeView>(output, "SvcsTreeView");
        // The Delete key acts on the selected node, the first child of the output's service node.
        outTree.SelectedNode = outTree.Nodes[0].Nodes[0].Nodes[0];
        Handler(output, "SvcsTreeView_KeyDown", outTree, new KeyEventArgs(Keys.Delete));
        Assert.Equal(101, removed.SvcId.m_SvcId);
    }

    [Fact]
    public void FecModeSelectionsMapToTheirRowsAndColumns()
    {
        var fec = new FecMode();
        fec.InitFecMode(false);
        fec.AllowFullFecModeSelection(true);
        var got = new List<string>();
        fec.NewFecModeSet += (s, e) => { got.Add(e.FecMode + " " + e.NumRows + "x" + e.NumCols); e.Accepted = true; };
        var box = fec.Controls.OfType<ComboBox>().Single();
        // Index 1 raises "Fec2D 4x1" and index 0 raises "Disable 0x0"; SetFecMode raises nothing,
        // yet GetFecMode returns its 5 rows and 20 columns.
        box.SelectedIndex = 1;
        box.SelectedIndex = 0;
        fec.SetFecMode(IpFecMode.Fec2D, 5, 20);
        IpFecMode mode = IpFecMode.Disable; int rows = 0, cols = 0;
        fec.GetFecMode(ref mode, ref rows, ref cols);
        Assert.Equal(new[] { "Fec2D 4x1", "Disable 0x0" }, got);
        Assert.Equal((IpFecMode.Fec2D, 5, 20), (mode, rows, cols));

        // An input only knows "FEC 2D": it must not fall back to "No FEC"
        var input = new FecMode();
        input.InitFecMode(true);
        input.AllowFullFecModeSelection(true);
        // The input control takes Fec2D with zero rows and columns, while the output control
        // refuses a 3 by 3 matrix.
        input.SetFecMode(IpFecMode.Fec2D, 0, 0);
        input.GetFecMode(ref mode, ref rows, ref cols);
        Assert.Equal(IpFecMode.Fec2D, mode);
        Assert.Throws<RemuxControlsException>(() => fec.SetFecMode(IpFecMode.Fec2D, 3, 3));
    }

    [Fact]
    public void DvbS2OffersOnlyTheCodeRatesOfItsModulation()
    {
        var s2 = new DvbsSettings();
        // Allowed code rates follow the standard and modulation set before them: 8PSK takes 3/5
        // but not 1/2, QPSK takes 1/4, and 32APSK takes 2/3 only under DVB-S2X.
        s2.SetModStandard(IoItfType.Dvbs2Out, true);
        s2.SetDvbsModType(IoItfType.Dvbs2Out, ModType.Dvbs2_8PSK);
        s2.SetDvbsCodeRate(ModCodeRate.CR_3_5);
        Assert.Throws<RemuxControlsException>(() => s2.SetDvbsCodeRate(ModCodeRate.CR_1_2));
        s2.SetDvbsModType(IoItfType.Dvbs2Out, ModType.Dvbs2_QPSK);
        s2.SetDvbsCodeRate(ModCodeRate.CR_1_4);
        s2.SetModStandard(IoItfType.Dvbs2XOut, true);
        s2.SetDvbsModType(IoItfType.Dvbs2XOut, ModType.Dvbs2_32APSK);
        s2.SetDvbsCodeRate(ModCodeRate.CR_2_3);
        s2.SetModStandard(IoItfType.Dvbs2Out, true);
        s2.SetDvbsModType(IoItfType.Dvbs2Out, ModType.Dvbs2_32APSK);
        Assert.Throws<RemuxControlsException>(() => s2.SetDvbsCodeRate(ModCodeRate.CR_2_3));
    }

    [Fact]
    public void DvbT2SettingsCollectedOnOkAreChecked()
    {
        var t2 = new Dvbt2Settings();
        var pars = new Dvbt2Settings.Dvbt2ParsType();
        // A fresh control yields parameters for which CheckValidity returns 0, no invalid flag
        // set.
        t2.GetModControl(ref pars);
        Assert.Equal(0u, pars.CheckValidity());

        pars.General.FftMode = Dvbt2FftMode.FFT_2K;
        pars.General.GuardInterval = Dvbt2GuardInterval.G_1_128;
        pars.General.ExtBandwidth = true;
        t2.SetModControl(pars);
        t2.GetModControl(ref pars);
        // CheckValidity returns a bit mask: a 2K FFT with a 1/128 guard interval and extended
        // bandwidth sets two flags, and a 32K FFT clears both.
        Assert.Equal(Dvbt2Settings.Dvbt2ParsType.InvalidGuardInterval | Dvbt2Settings.Dvbt2ParsType.InvalidExtBandwidth, pars.CheckValidity());
        pars.General.FftMode = Dvbt2FftMode.FFT_32K;
        Assert.Equal(0u, pars.CheckValidity());
    }
}
