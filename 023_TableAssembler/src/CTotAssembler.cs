using System;
using GarleRio.Mux.CommonTypes;
using Logger;
using DescriptorUtils;
using TableCreators;

namespace TableAssembler
{
    /// <summary>TOT assembler.</summary>
    public class CTotAssembler
    {
        #region Private fields

        private CLogging m_gLogging;

        private CDescriptorUtils m_gDescriptorUtils;

        private CExtTableAssembler m_gExtTableAssembler;

        private CTotCreator m_gTotCreator;

        private CTableUid m_gTotUids;

        private CTableVersion m_gTotVersions;

        private Guid m_TotFromScratchUid;

        #endregion

        #region Construction

        /// <summary>Constructor.</summary>
        /// <param name="gEventLogHandler">Event logger.</param>
        /// <param name="gDebugLogHandler">Debug logger.</param>
        /// <param name="iLogLevel">Log level.</param>
        public CTotAssembler(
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
            m_gTotCreator = new CTotCreator(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_TotFromScratchUid = Guid.NewGuid();
            m_gTotVersions = new CTableVersion();
            m_gTotUids = new CTableUid();
        }

        /// <summary>Constructor.</summary>
#pragma warning disable 169
#pragma warning disable 1591
        public CTotAssembler()
        {
            m_gLogging = new CLogging();
            m_gDescriptorUtils = new CDescriptorUtils();
            m_gExtTableAssembler = new CExtTableAssembler();
            m_gTotCreator = new CTotCreator();
            m_TotFromScratchUid = Guid.NewGuid();
            m_gTotVersions = new CTableVersion();
            m_gTotUids = new CTableUid();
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
            m_gTotCreator.SetLogLevel(iLogLevel);

            GC.KeepAlive(this);
        }
        #endregion
    }
}
