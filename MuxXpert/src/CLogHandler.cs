/*
 * Buffers timestamped event and debug messages and forwards them in batches to output delegates
 * obtained from tabs of a LogDisplay. Callers reach the private EventLog and DebugLog methods
 * through the SendEventLog and SendDebugLog delegate properties, and these methods append to two
 * StringBuilders. ShowMessages later hands each non-empty buffer to its tab and starts a fresh
 * buffer. The debug tab exists only between EnableDebugLog(true) and EnableDebugLog(false), and
 * debug messages sent while it is absent are dropped. Buffer and delegate access runs under the
 * lock on m_Lock.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using msclr;
using Logger;
using RemuxControls;

internal class CLogHandler
{
    /// <summary>
    /// Capacities passed to AddTabPage for the Events tab and the Logs tab respectively.
    /// </summary>
    private const int cMaxNumEventMsgs = 1000;
    private const int cMaxNumLogMsgs = 10000;

    private LogHandlerType m_gSendEventLog;

    private LogHandlerType m_gSendDebugLog;

    private LogDisplay m_gLogDisplay;
    private LogDisplay.SendLogType m_gEventLogOutput;
    private LogDisplay.SendLogType m_gDebugLogOutput;

    /// <summary>
    /// Guards both buffers and m_gDebugLogOutput against logging, flushing and enabling happening
    /// at the same time.
    /// </summary>
    private readonly Object m_Lock;
    private StringBuilder m_gLogMsgs;
    private StringBuilder m_gEventMsgs;

    public LogHandlerType SendEventLog
    {
        get
        {
            return m_gSendEventLog;
        }
        set
        {
            this.m_gSendEventLog = value;
        }
    }
    public LogHandlerType SendDebugLog
    {
        get
        {
            return m_gSendDebugLog;
        }
        set
        {
            this.m_gSendDebugLog = value;
        }
    }

    public CLogHandler(LogDisplay gLogDisplay)
    {
        m_Lock = new Object();

        m_gLogDisplay = gLogDisplay;
        
        // The Events tab is created once here and never reassigned, while the Logs tab waits for
        // EnableDebugLog.
        m_gEventLogOutput = gLogDisplay.AddTabPage("Events", cMaxNumEventMsgs);
        m_gDebugLogOutput = null;
        
        // Default handlers are bound to this instance's buffers, and the property setters can
        // replace them.
        m_gSendDebugLog = DebugLog;
        m_gSendEventLog = EventLog;

        m_gLogMsgs = new StringBuilder();
        m_gEventMsgs = new StringBuilder();
    }

    public void EnableDebugLog([MarshalAs(UnmanagedType.U1)] bool bEnableDebugLog)
    {
        // Lock access to the thread stuff
        using (@lock alock = new @lock(m_Lock))
        {
            if (bEnableDebugLog)
            {
                // A second enable does nothing, so the Logs tab is never added twice.
                if (m_gDebugLogOutput == null)
                {
                    m_gDebugLogOutput = m_gLogDisplay.AddTabPage("Logs", cMaxNumLogMsgs);
                }
            }
            else
            {
                // Disable debug log
                if (m_gDebugLogOutput != null)
                {
                    m_gLogDisplay.RemoveTabPage("Logs");
                    // Clearing the delegate makes DebugLog drop new messages, but text already
                    // buffered stays in m_gLogMsgs until a later enable lets ShowMessages flush
                    // it.
                    m_gDebugLogOutput = null;
                }
            }
        }
    }

    private void DebugLog(String gMessage)
    {
        // Lock access to the thread stuff
        using (@lock alock = new @lock(m_Lock))
        {
            if (m_gDebugLogOutput != null)
            {
                DateTime gDateTime = DateTime.Now;
                // Format "G" gives the culture's general date and long time, so each entry reads
                // like "<date> <time> : message" followed by a newline.
                m_gLogMsgs.Append(gDateTime.ToString("G") + " : " + gMessage + System.Environment.NewLine);
            }
        }

        GC.KeepAlive(this);
    }

    private void EventLog(String gMessage)
    {
        // Lock access to the thread stuff
        using (@lock alock = new @lock(m_Lock))
        {
            if (m_gEventLogOutput != null)
            {
                var time = DateTime.Now;
                m_gEventMsgs.Append(time.ToString("G") + " : " + gMessage + System.Environment.NewLine);
            }
        }

        GC.KeepAlive(this);
    }

    public void ShowMessages()
    {
        // Lock access to the thread stuff
        using (@lock alock = new @lock(m_Lock))
        {
            // Show pending log events
            if (m_gDebugLogOutput != null)
            {
                if (m_gLogMsgs.Length > 0)
                {
                    m_gDebugLogOutput(m_gLogMsgs.ToString());
                    // The buffer is replaced after the delegate receives its string, so the next
                    // batch starts empty, and the output delegate is invoked while the lock is
                    // still held.
                    m_gLogMsgs = new StringBuilder();
                }
            }

            // Show pending events
            if (m_gEventLogOutput != null)
            {
                if (m_gEventMsgs.Length > 0)
                {
                    m_gEventLogOutput(m_gEventMsgs.ToString());
                    m_gEventMsgs = new StringBuilder();
                }
            }
        }
    }
}
