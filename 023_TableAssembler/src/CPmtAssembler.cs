using System;

using Logger;
using TableCreators;
using TableDefinitions;
using DescriptorUtils;
using MultiplexConfig;
using GarleRio.Mux.CommonTypes;

namespace TableAssembler
{
    public class CPmtAssembler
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
        /// ExtTable Assembler object
        /// </summary>
        private CExtTableAssembler m_gExtTableAssembler;

        /// <summary>
        /// Pmt creator object
        /// </summary>
        private CPmtCreator m_gPmtCreator;

        /// <summary>
        /// TableVersions of the Pmt OPs
        /// </summary>
        private CTableVersion m_gPmtVersions;

        /// <summary>
        /// Keeps track of the table uids, for each new pp create a new one
        /// </summary>
        private CTableUid m_gPmtUids;
 
        /// <summary>
        /// Store the creating instance
        /// </summary>
        private Guid m_PmtFromCompositionUid;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor with logging information given as arguments
        /// </summary>
        /// <param name="gEventLogHandler">Pointer to the global Multiplex Event log</param>
        /// <param name="gDebugLogHandler">Pointer to the global Multiplex Debug log</param>
        /// <param name="iLogLevel">Requested Debug logging level</param>
        public CPmtAssembler(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gDescriptorUtils = new CDescriptorUtils(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gExtTableAssembler = new CExtTableAssembler(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gPmtCreator = new CPmtCreator(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gPmtVersions = new CTableVersion();
            m_gPmtUids = new CTableUid();
            m_PmtFromCompositionUid = Guid.NewGuid();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Constructor for local use
        /// </summary>
        public CPmtAssembler()
        {
            m_gLogging = new CLogging ();
            m_gDescriptorUtils = new CDescriptorUtils();
            m_gExtTableAssembler = new CExtTableAssembler();
            m_gPmtCreator = new CPmtCreator();
            m_gPmtVersions = new CTableVersion();
            m_gPmtUids = new CTableUid();
            m_PmtFromCompositionUid = Guid.NewGuid();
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
            m_gPmtCreator.SetLogLevel(iLogLevel);
            GC.KeepAlive(this);
            return;
        }


        #endregion
    }
}
