using System.Collections.Generic;
using Logger;
using Xunit;

public class LoggingTests
{
    [Fact]
    public void MessagesReachTheHandlersByLevel()
    {
        var events = new List<string>();
        var debug = new List<string>();
        var logging = new CLogging(m => events.Add(m), m => debug.Add(m), 3);

        logging.EventLog("started");
        logging.DebugLog(CLogging.LOG_LEVEL_ERRORS, "error");
        logging.DebugLog((int)CLogging.DebugLoggingLevel.NORMAL, "normal");
        logging.DebugLog((int)CLogging.DebugLoggingLevel.FULL, "full");
        Assert.False(logging.IsInLevel((int)CLogging.DebugLoggingLevel.DETAIL));

        logging.SetLogLevel(5);
        logging.DebugLog((int)CLogging.DebugLoggingLevel.FULL, "full again");

        Assert.Equal(new[] { "started" }, events);
        Assert.Equal(new[] { "error", "normal", "full again" }, debug);
        // A logger without handlers drops everything.
        new CLogging().DebugLog(0, "dropped");
    }
}
