using System;
using GarleRio.Mux.CommonTypes;
using Logger;
using DescriptorUtils;
using TableCreators;

namespace TableAssembler
{
    /// <summary>TDT assembler.</summary>
    public class CTdtAssembler
    {
        #region Private fields

        private CLogging m_gLogging;

        private CExtTableAssembler m_gExtTableAssembler;

        private CTdtCreator m_gTdtCreator;

        private CTableUid m_gTdtUids;

        private CTableVersion m_gTdtVersions;

        private Guid m_TdtCreatedFromScratch;
        #endregion

        #region Construction

        /// <summary>Constructor.</summary>
        /// <param name="gEventLogHandler">Event logger.</param>
        /// <param name="gDebugLogHandler">Debug logger.</param>
        /// <param name="iLogLevel">Log level.</param>
        public CTdtAssembler(
            LogHandlerType gEventLogHandler,
            LogHandlerType gDebugLogHandler,
            int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gExtTableAssembler = new CExtTableAssembler(
                gEventLogHandler,
                gDebugLogHandler,
                iLogLevel);
            m_gTdtCreator = new CTdtCreator(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gTdtUids = new CTableUid();
            m_gTdtVersions = new CTableVersion();
            m_TdtCreatedFromScratch = Guid.NewGuid();
            GC.KeepAlive(this);
        }

        /// <summary>Constructor.</summary>
#pragma warning disable 169
#pragma warning disable 1591
        public CTdtAssembler()
        {
            m_gLogging = new CLogging();
            m_gExtTableAssembler = new CExtTableAssembler();
            m_gTdtCreator = new CTdtCreator();
            m_gTdtUids = new CTableUid();
            m_gTdtVersions = new CTableVersion();
            m_TdtCreatedFromScratch = Guid.NewGuid();
            GC.KeepAlive(this);
        }
#pragma warning restore 169
#pragma warning restore 1591
        #endregion

        #region Helper methods

        /// <summary>Set a new log level.</summary>
        /// <param name="iLogLevel">Log level.</param>
        public void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
            m_gTdtCreator.SetLogLevel(iLogLevel);

            GC.KeepAlive(this);
        }
        #endregion
    }
}
