using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Forms;
using MuxXpert;
using RemuxControls;
using Xunit;
using Xunit.Abstractions;

// The program registers its remote API service once per process: its start runs first, and
// RemoteApiTests then reach what it registered.
[assembly: TestCollectionOrderer("StartTestsFirst", "Remux.Tests")]

public class StartTests
{
    // Closes every message box the program opens while 'action' runs; returns their captions.
    static List<string> AnswerMessageBoxes(Action action)
    {
        var captions = new List<string>();
        var timer = new Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                if (f.GetType().Name == "MessageBoxForm") { captions.Add(f.Text); f.Close(); }
        };
        timer.Start();
        try { action(); } finally { timer.Stop(); }
        return captions;
    }

    // The shipped sample with its play list naming the shipped TS file by its full path.
    static string SampleConfig()
    {
        string sample = Sample.ConfigPath(), config = Path.Combine(Path.GetTempPath(), "StartSample.xml");
        File.WriteAllText(config, File.ReadAllText(sample)
            .Replace("config/sample.ts", Path.Combine(Path.GetDirectoryName(sample), "sample.ts")));
        return config;
    }

    [Fact]
    public void ProgramStartsOnTheSampleConfiguration()
    {
        var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        int rmcPort = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // The remote-control port as the settings in the registry give it, and no code table: read
        // as "", as a fresh registry gives it
        using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\Remux"))
        {
            key.SetValue("RmcIpPort", rmcPort.ToString());
            key.SetValue("CharCodeTable", "");
        }
        Assert.True(new StartUpParams().ParseStartUpParams(new[] { "-cf", SampleConfig() }));

        RemuxMainForm form = null;
        var captions = AnswerMessageBoxes(() =>
        {
            form = new RemuxMainForm();
            form.Show();
            DateTime end = DateTime.Now.AddSeconds(30);
            while (DateTime.Now < end && !(form.m_RemuxMain.HandlersRunning
                       && form.Controls.OfType<TsFileInControl>().Single().Controls.Count > 0))
                Application.DoEvents();
            for (int i = 0; i < 100; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
        });
        try
        {
            Assert.Empty(captions);
            Assert.Equal("MuxXpert  --  StartSample", form.Text);
            Assert.Single(form.Controls.OfType<TsFileInControl>());
            Assert.Single(form.Controls.OfType<TsOutControl>());
            // With no table stored, service names are decoded by the table each name gives
            var services = (ServiceList)form.Controls.OfType<TsFileInControl>().Single().Controls.Find("serviceList1", true).Single();
            Assert.Equal(DvbCharTable.char_table_auto_detect, services.CharCodeTable);
            Assert.True(form.m_RemuxMain.HandlersRunning);
            Assert.Equal(ISwe00.AvailabilityStatus.ASI_OK, form.m_RemuxMain.GetCurrentStatus());
            // The remote control listens on that port once the handlers run.
            using (var client = new TcpClient())
                client.Connect("127.0.0.1", rmcPort);
        }
        finally
        {
            form.StopRemux();
            form.Dispose();
        }
    }

    // Runs 'start' in a domain of its own (the program registers its remote API service once per
    // domain) and gives back what it recorded as "result"
    static object[] InOwnDomain(CrossAppDomainDelegate start)
    {
        var domain = AppDomain.CreateDomain(start.Method.Name, null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            domain.DoCallBack(start);
            return (object[])domain.GetData("result");
        }
        finally
        {
            AppDomain.Unload(domain);
        }
    }

    [Fact]
    public void ARefusedConfigurationOpensTheWindowWithoutIt()
    {
        Assert.Equal(new object[] { new[] { "Configuration file error" }, "MuxXpert  --  (No configuration file loaded)", 0 },
            InOwnDomain(StartOnARefusedConfiguration));
    }

    static void StartOnARefusedConfiguration()
    {
        // An output on a NIC that is not on this machine: the port check refuses it, nothing is sent
        string config = Path.Combine(Path.GetTempPath(), "StartRefused.xml");
        File.WriteAllText(config, File.ReadAllText(SampleConfig()).Replace("<NIC IpAddress=\"127.0.0.1\" />", "<NIC IpAddress=\"10.99.99.99\" />"));
        new StartUpParams().ParseStartUpParams(new[] { "-cf", config });
        RemuxMainForm form = null;
        var captions = AnswerMessageBoxes(() => form = new RemuxMainForm());
        AppDomain.CurrentDomain.SetData("result", new object[] { captions.ToArray(), form.Text, form.Controls.OfType<TsOutControl>().Count() });
        form.StopRemux();
        form.Dispose();
    }

    [Fact]
    public void TrayModeOnAFreshRegistrySeedsTheDefaultsAndEndsAfterTheLicenceRefusal()
    {
        const string ioLocations = "SOFTWARE\\GarleRio\\SwMux\\AppConfig\\IoLocations";
        Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(ioLocations, false);
        // Only the refusal is shown, and the tray mode ends by itself
        Assert.Equal(new object[] { new[] { "Error" }, true }, InOwnDomain(StartTrayMode));
        using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ioLocations))
            Assert.NotNull(key);
    }

    static void StartTrayMode()
    {
        // A tray mode that goes on playing is ended by this guard after 20 s
        bool ended = true;
        var guard = new Timer { Interval = 20000 };
        guard.Tick += (s, e) => { ended = false; guard.Stop(); Application.ExitThread(); };
        guard.Start();
        var main = typeof(RemuxMainForm).Assembly.GetType("Module1").GetMethod("Main", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        var captions = AnswerMessageBoxes(() => main.Invoke(null, new object[] { new[] { "-am", "-cf", SampleConfig() } }));
        guard.Stop();
        AppDomain.CurrentDomain.SetData("result", new object[] { captions.ToArray(), ended });
    }

    [Fact]
    public void SwitchesAreParsedAndBadOnesShowTheUsage()
    {
        var parser = new StartUpParams();
        Assert.True(parser.ParseStartUpParams(new[] { "-sc", "-am", "-g10", "-ap", "5000", "-rmc", "6000", "-cf", "x.xml" }));
        Assert.True(StartUpParams.StoreConfig && StartUpParams.NoGui && StartUpParams.Gui10);
        Assert.Equal(5000, StartUpParams.RmxApiTcpPortNr);
        Assert.Equal(6000, StartUpParams.RmcIpPortNr);
        Assert.Equal("x.xml", StartUpParams.ConfigFilename);

        bool result = true;
        Assert.Equal(new[] { "Error" }, AnswerMessageBoxes(() => result = new StartUpParams().ParseStartUpParams(new[] { "-ap", "70000" })));
        Assert.False(result);
        Assert.Equal(new[] { "Error" }, AnswerMessageBoxes(() => result = new StartUpParams().ParseStartUpParams(new[] { "-x" })));
        Assert.Equal(new[] { "Usage" }, AnswerMessageBoxes(() => result = new StartUpParams().ParseStartUpParams(new[] { "-h" })));
        Assert.False(result);
        new StartUpParams();
    }
}

public class StartTestsFirst : ITestCollectionOrderer
{
    public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
        => collections.OrderBy(c => c.DisplayName.Contains(nameof(StartTests)) ? 0 : 1);
}
