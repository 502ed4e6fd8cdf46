using System;
using System.Linq;
using System.Reflection;
using GarleRio.Mux.CommonTypes;
using MultiplexConfig;
using RemuxControls;
using TableDefinitions;
using TableProcessor00;
using Xunit;

public class LoggingTests
{
    // The window's log handler, its debug log on, hands its delegates and the chosen level to the table
    // processors (as the table extractor handler does); a new level passes on the messages up to it
    [Fact]
    public void DebugMessagesReachTheLogsUpToTheChosenLevel()
    {
        var display = new LogDisplay();
        var type = typeof(CTdtProcessor).Assembly.GetType("CLogHandler");
        var handler = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { display }, null);
        type.GetMethod("EnableDebugLog").Invoke(handler, new object[] { true });
        Func<string, Logger.LogHandlerType> log = name => (Logger.LogHandlerType)type.GetProperty(name).GetValue(handler);
        var tdt = new CTdtProcessor(log("SendEventLog"), log("SendDebugLog"), 2);
        Func<int> logged = () =>
        {
            var utc = DateTime.MinValue;
            var section = new SectionHolderType { m_gSectionData = new byte[] { 0x70, 0x70, 0x05, 0xC0, 0x79, 0x12, 0x45, 0x00 } };
            Assert.True(tdt.ProcessTdt(new CTsCollection(), new LogTsIdType(1), new SubTableKeyType(0x70, 0, 1, 0), new[] { section }, ref utc));
            type.GetMethod("ShowMessages").Invoke(handler, null);
            return display.Controls.Find("LogsRichTextBox", true)[0].Text.Split('\n').Count(l => l.Contains("Processing TDT"));
        };

        Assert.Equal(1, logged());
        tdt.SetLogLevel(3);
        Assert.Equal(3, logged());
    }
}
