using System;
using Logger;
using DescriptorUtils;
using TableCreators;
using GarleRio.Mux.CommonTypes;

namespace TableAssembler
{
    #region CCatAssembler

    /// <summary>CAT assembler.</summary>
    public class CCatAssembler
    {
        #region Private fields

        private CLogging m_gLogging;

        private CDescriptorUtils m_gDescriptorUtils;

        private CExtTableAssembler m_gExtTableAssembler;

        private CCatCreator m_gCatCreator;

        private CTableVersion m_gCatVersions;

        private CTableUid m_gCatUids;

        private Guid m_CatCreatedFromCompostion;

        #endregion

        #region Construction

        /// <summary>Constructor.</summary>
        /// <param name="gEventLogHandler">Event logger.</param>
        /// <param name="gDebugLogHandler">Debug logger.</param>
        /// <param name="iLogLevel">Log level.</param>
        public CCatAssembler(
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
            m_gCatCreator = new CCatCreator(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gCatVersions = new CTableVersion();
            m_gCatUids = new CTableUid();
            m_CatCreatedFromCompostion = Guid.NewGuid();
            GC.KeepAlive(this);
        }

        /// <summary>Constructor.</summary>
        public CCatAssembler()
        {
            m_gLogging = new CLogging();
            m_gDescriptorUtils = new CDescriptorUtils();
            m_gExtTableAssembler = new CExtTableAssembler();
            m_gCatCreator = new CCatCreator();
            m_gCatVersions = new CTableVersion();
            m_gCatUids = new CTableUid();
            m_CatCreatedFromCompostion = Guid.NewGuid();
            GC.KeepAlive(this);
        }

        #endregion

        #region Public methods

        /// <summary>Set new log level.</summary>
        /// <param name="iLogLevel">Log level.</param>
        public void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
            m_gCatCreator.SetLogLevel(iLogLevel);
            m_gDescriptorUtils.SetLogLevel(iLogLevel);

            GC.KeepAlive(this);
        }

        #endregion
    }

    #endregion

}
