using System;

using Logger;
using MultiplexConfig;
using DescriptorUtils;
using TableDefinitions;
using GarleRio.Mux.CommonTypes;

namespace TableAssembler
{
    public class CCustomAssembler
    {
        #region Private fields

        /// <summary>
        /// Logging object
        /// </summary>
        private CLogging m_gLogging;

        /// <summary>
        /// Local Descriptor utils object
        /// </summary>
        private CDescriptorUtils m_gDescriptorUtils;

        /// <summary>
        /// Local ExtTable Assembler object
        /// </summary>
        private CExtTableAssembler m_gExtTableAssembler;

        /// <summary>
        /// TableVersions of the Custom OPs
        /// </summary>
        private CTableVersion m_gCustomVersions;

        /// <summary>
        /// Keeps track of the table uids, for each new pp create a new one
        /// </summary>
        private CTableUid m_gCustomUids;

        /// <summary>
        /// Store the creating instance
        /// </summary>
        private Guid m_CustomCreatedFromCompostion;

        #endregion
        #region Constructors

        /// <summary>
        /// Constructor with logging information given as arguments
        /// </summary>
        /// <param name="gEventLogHandler">Pointer to the global Multiplex Event log</param>
        /// <param name="gDebugLogHandler">Pointer to the global Multiplex Debug log</param>
        /// <param name="iLogLevel">Requested Debug logging level</param>
        public CCustomAssembler(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gDescriptorUtils = new CDescriptorUtils(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gExtTableAssembler = new CExtTableAssembler(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gCustomVersions = new CTableVersion();
            m_gCustomUids = new CTableUid();
            m_CustomCreatedFromCompostion = Guid.NewGuid();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Constructor for local use
        /// </summary>
        public CCustomAssembler()
        {
            m_gLogging = new CLogging ();
            m_gDescriptorUtils = new CDescriptorUtils ();
            m_gExtTableAssembler = new CExtTableAssembler();
            m_gCustomVersions = new CTableVersion();
            m_gCustomUids = new CTableUid();
            m_CustomCreatedFromCompostion = Guid.NewGuid();
            GC.KeepAlive(this);
        }

        #endregion

        #region Public methods
        
        /// <summary>
        /// Changes the logging level of the component during runtime
        /// </summary>
        /// <param name="iLogLevel">Logging level</param>
        public void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
            m_gDescriptorUtils.SetLogLevel(iLogLevel);
            GC.KeepAlive(this);
            return;
        }

        #endregion
    }
}
