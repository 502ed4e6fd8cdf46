using System;
using Logger;
using DescriptorUtils;
using TableCreators;
using TableDefinitions;
using MultiplexConfig;
using GarleRio.Mux.CommonTypes;

namespace TableAssembler
{
    #region CBatAssembler

    /// <summary>BAT assembler.</summary>
    public class CBatAssembler
    {
        #region Private fields

        private CLogging m_gLogging;

        private CDescriptorUtils m_gDescriptorUtils;

        private CExtTableAssembler m_gExtTableAssembler;

        private CBatCreator m_gBatCreator;

        private CTableVersion m_gBatVersions;

        private CTableUid m_gBatUids;

        private Guid m_BatFromScratchUid;

        #endregion

        #region Construction

        /// <summary>Constructor.</summary>
        /// <param name="gEventLogHandler">Event logger.</param>
        /// <param name="gDebugLogHandler">Debug logger.</param>
        /// <param name="iLogLevel">Log level.</param>
        public CBatAssembler(
            LogHandlerType gEventLogHandler,
            LogHandlerType gDebugLogHandler,
            int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gDescriptorUtils = new CDescriptorUtils(
                gEventLogHandler,
                gDebugLogHandler,
                iLogLevel);
            m_gExtTableAssembler = new CExtTableAssembler(
                gEventLogHandler,
                gDebugLogHandler,
                iLogLevel);
            m_gBatCreator = new CBatCreator(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gBatVersions = new CTableVersion();
            m_gBatUids = new CTableUid();
            m_BatFromScratchUid = Guid.NewGuid();
            GC.KeepAlive(this);
        }

        /// <summary>Constructor.</summary>
#pragma warning disable 169
#pragma warning disable 1591
        public CBatAssembler()
        {
            m_gLogging = new CLogging();
            m_gDescriptorUtils = new CDescriptorUtils();
            m_gExtTableAssembler = new CExtTableAssembler();
            m_gBatCreator = new CBatCreator();
            m_gBatVersions = new CTableVersion();
            m_gBatUids = new CTableUid();
            m_BatFromScratchUid = Guid.NewGuid();
            GC.KeepAlive(this);
        }
#pragma warning restore 169
#pragma warning restore 1591
        #endregion

        #region Public methods

        /// <summary>Set new log level.</summary>
        /// <param name="iLogLevel">Log level.</param>
        public void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
            m_gDescriptorUtils.SetLogLevel(iLogLevel);
            m_gBatCreator.SetLogLevel(iLogLevel);

            GC.KeepAlive(this);
        }

        #endregion

    }
    #endregion

}
