using System;

using Logger;
using TableCreators;
using TableDefinitions;
using DescriptorUtils;
using MultiplexConfig;
using GarleRio.Mux.CommonTypes;

namespace TableAssembler
{
    public class CPatAssembler
    {
        #region Private fields

        /// <summary>
        /// Logging object
        /// </summary>
        private CLogging m_gLogging;

        /// <summary>
        /// TableVersions of the PAT OPs
        /// </summary>
        private CTableVersion m_gPatVersions;

        /// <summary>
        /// Local ExtTableAssemlber object
        /// </summary>
        private CExtTableAssembler m_gExtTableAssembler;

        /// <summary>
        /// Local Pat creator object
        /// </summary>
        private CPatCreator m_gPatCreator;

         /// <summary>
        /// Keeps track of the table uids, for each new pp create a new one
        /// </summary>
        private CTableUid m_gPatUids;
  
        /// <summary>
        /// Store the creating instance
        /// </summary>
        private Guid m_PatCreatedFromCompostion;


        #endregion

        #region Constructors

        /// <summary>
        /// Constructor with logging information given as arguments
        /// </summary>
        /// <param name="gEventLogHandler">Pointer to the global Multiplex Event log</param>
        /// <param name="gDebugLogHandler">Pointer to the global Multiplex Debug log</param>
        /// <param name="iLogLevel">Requested Debug logging level</param>
        public CPatAssembler(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler,int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gPatVersions = new CTableVersion();
            m_gExtTableAssembler = new CExtTableAssembler(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gPatCreator = new CPatCreator(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gPatUids = new CTableUid();
            m_PatCreatedFromCompostion = Guid.NewGuid();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Constructor for local use
        /// </summary>
        public CPatAssembler()
        {
            m_gLogging = new CLogging();
            m_gPatVersions = new CTableVersion();
            m_gExtTableAssembler = new CExtTableAssembler();
            m_gPatCreator = new CPatCreator();
            m_gPatUids = new CTableUid();
            m_PatCreatedFromCompostion = Guid.NewGuid();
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
            m_gPatCreator.SetLogLevel(iLogLevel);
            GC.KeepAlive(this);
            return;
        }

        #endregion
    }
}
