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
            m_gExtTableAssembler.SetLogLevel(iLogLevel);
            m_gPatCreator.SetLogLevel(iLogLevel);
            GC.KeepAlive(this);
            return;
        }

        /// <summary>
        /// Assembles the PAT of an output TS from its composition: one program per service
        /// </summary>
        /// <param name="gTsOut">Output TS</param>
        /// <param name="patVersionNr">Version number to use if not undefined</param>
        /// <param name="ForceNewAsm">Force a new assembly</param>
        /// <param name="gPatAsmInstr">Instructions how to generate the PAT</param>
        /// <param name="rgPatSubTables">PAT subtable, no sections if not changed</param>
        /// <param name="rgPatSubTableKeys">PAT subtable key</param>
        public void AssemblePatTable(CTs gTsOut, VersionNrType patVersionNr, ForceNewAsmGenType ForceNewAsm, TableAsmAndGenType gPatAsmInstr,
                                     ref SubTableHolderType[] rgPatSubTables, ref SubTableKeyType[] rgPatSubTableKeys)
        {
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "Assembling PAT");

            if (gTsOut == null)
            {
                if (m_gLogging.IsInLevel(0))
                    m_gLogging.DebugLog(0, "AssemblePatTable() Invalid TS");
                throw new TableAssemblingException("AssemblePatTable() Invalid TS");
            }
            rgPatSubTables = new SubTableHolderType[0];
            rgPatSubTableKeys = new SubTableKeyType[0];
            if (!(gPatAsmInstr is TableFromTsCompositionType))
                return;

            SubTableKeyType gSubTableKey = new SubTableKeyType(TableIdConst.Pat, 1, PidConst.Pat);
            SectionHolderType[] rgPatSections = new SectionHolderType[0];
            if ((m_gPatUids.GetUid(gSubTableKey) != m_PatCreatedFromCompostion) || ((ForceNewAsm & ForceNewAsmGenType.Assembly) != 0))
            {
                int iVersionNr;
                if (!patVersionNr.IsUndefined)
                    iVersionNr = patVersionNr.m_VersionNr;
                else
                    iVersionNr = m_gPatVersions.GetNewVersion(gSubTableKey);

                SubTableKeyType gNewKey = new SubTableKeyType();
                m_gPatCreator.CreatePatSubTable(gTsOut, iVersionNr, ref rgPatSections, ref gNewKey);

                // Same as the last one: nothing to send, keep the version number
                if (m_gPatVersions.CompareSubTables(rgPatSections, m_gPatVersions.GetCachedSubTable(gSubTableKey), patVersionNr.IsUndefined))
                {
                    rgPatSections = new SectionHolderType[0];
                    m_gPatVersions.UndoNewVersion(gSubTableKey);
                }
                else
                    m_gPatVersions.StoreSubTable(gSubTableKey, rgPatSections);
            }
            m_gPatUids.SetUid(gSubTableKey, m_PatCreatedFromCompostion);

            rgPatSubTables = new SubTableHolderType[1];
            rgPatSubTables[0].m_gSectionHolders = rgPatSections;
            rgPatSubTableKeys = new SubTableKeyType[1];
            rgPatSubTableKeys[0] = gSubTableKey;
            GC.KeepAlive(this);
        }

        #endregion
    }
}
