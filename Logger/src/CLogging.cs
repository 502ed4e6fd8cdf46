using System;

namespace Logger
{
    /// <summary>Receives one log message</summary>
    public delegate void LogHandlerType(String gMessage);

    /// <summary>Hands event messages and, filtered by level, debug messages on to the
    /// handlers it was given. A handler that is null drops its messages.</summary>
    public class CLogging
    {
        /// <summary>Named debug levels</summary>
        public enum DebugLoggingLevel
        {
            NORMAL = 3,
            DETAIL = 4,
            FULL = 5
        }

        public const int LOG_LEVEL_ERRORS = 0;
        public const int LOG_LEVEL_CONTENT_METADATA = 3;
        public const int LOG_LEVEL_METADATA = 4;

        private LogHandlerType m_gEventLog;
        private LogHandlerType m_gDebugLog;
        private int m_iLogLevel;

        public CLogging()
            : this(null, null, 0)
        {
        }

        public CLogging(LogHandlerType gEventLog, LogHandlerType gDebugLog, int iLogLevel)
        {
            m_gEventLog = gEventLog;
            m_gDebugLog = gDebugLog;
            m_iLogLevel = iLogLevel;
        }

        public void SetLogLevel(int iLogLevel)
        {
            m_iLogLevel = iLogLevel;
        }

        /// <summary>True when messages of this level are passed on</summary>
        public bool IsInLevel(int iLevel)
        {
            return (m_gDebugLog != null) && (iLevel <= m_iLogLevel);
        }

        public void DebugLog(int iLevel, String gMessage)
        {
            LogHandlerType gDebugLog = m_gDebugLog;
            if ((gDebugLog != null) && (iLevel <= m_iLogLevel))
                gDebugLog(gMessage);
        }

        public void EventLog(String gMessage)
        {
            LogHandlerType gEventLog = m_gEventLog;
            if (gEventLog != null)
                gEventLog(gMessage);
        }
    }
}
