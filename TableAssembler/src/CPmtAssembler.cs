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
            m_gExtTableAssembler.SetLogLevel(iLogLevel);
            m_gPmtCreator.SetLogLevel(iLogLevel);
            GC.KeepAlive(this);
            return;
        }


        /// <summary>
        /// Assembles the PMTs of an output TS from its composition: one subtable per service, on its PMT PID
        /// </summary>
        /// <param name="gTssOut">Output TS collection</param>
        /// <param name="gTsOut">Output TS</param>
        /// <param name="pmtVersionNr">Version number to use if not undefined</param>
        /// <param name="ForceNewAsm">Force a new assembly</param>
        /// <param name="gPmtAsmInstr">Instructions how to generate the PMTs</param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="rgPmtSubTables">PMT subtables, no sections for one that did not change</param>
        /// <param name="rgPmtSubTableKeys">PMT subtable keys</param>
        public void AssemblePmtTable(CTsCollection gTssOut, CTs gTsOut, VersionNrType pmtVersionNr, ForceNewAsmGenType ForceNewAsm,
                                     TableAsmAndGenType gPmtAsmInstr, DescrSortOrderType[] gDescrSorting,
                                     ref SubTableHolderType[] rgPmtSubTables, ref SubTableKeyType[] rgPmtSubTableKeys)
        {
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "Assembling PMT");

            if (gTsOut == null)
            {
                if (m_gLogging.IsInLevel(0))
                    m_gLogging.DebugLog(0, "AssemblePmtTable() Invalid TS");
                throw new TableAssemblingException("AssemblePmtTable() Invalid TS");
            }
            rgPmtSubTables = new SubTableHolderType[0];
            rgPmtSubTableKeys = new SubTableKeyType[0];
            if (!(gPmtAsmInstr is TableFromTsCompositionType))
                return;

            CTableUid gNewPmtUids = new CTableUid();
            rgPmtSubTables = new SubTableHolderType[gTsOut.TsSvcs.NumSvcs];
            rgPmtSubTableKeys = new SubTableKeyType[gTsOut.TsSvcs.NumSvcs];
            for (int i = 0; i < gTsOut.TsSvcs.NumSvcs; i++)
            {
                CSvc gSvc = gTsOut.TsSvcs[i];
                SubTableKeyType gSubTableKey = new SubTableKeyType(TableIdConst.Pmt, gSvc.AssignedSvcId.m_SvcId, 1, gSvc.AssignedPmtPid.m_Pid);
                SectionHolderType[] rgPmtSections = new SectionHolderType[0];
                if ((m_gPmtUids.GetUid(gSubTableKey) != m_PmtFromCompositionUid) || ((ForceNewAsm & ForceNewAsmGenType.Assembly) != 0))
                {
                    int iVersionNr;
                    if (!pmtVersionNr.IsUndefined)
                        iVersionNr = pmtVersionNr.m_VersionNr;
                    else
                        iVersionNr = m_gPmtVersions.GetNewVersion(gSubTableKey);

                    SubTableKeyType gNewKey = new SubTableKeyType();
                    m_gPmtCreator.CreatePmtSubTable(gTssOut, gTsOut, gSvc, iVersionNr, gDescrSorting, true, ref rgPmtSections, ref gNewKey);

                    // Same as the last one: nothing to send, keep the version number
                    if (m_gPmtVersions.CompareSubTables(rgPmtSections, m_gPmtVersions.GetCachedSubTable(gSubTableKey), pmtVersionNr.IsUndefined))
                    {
                        rgPmtSections = new SectionHolderType[0];
                        m_gPmtVersions.UndoNewVersion(gSubTableKey);
                    }
                    else
                        m_gPmtVersions.StoreSubTable(gSubTableKey, rgPmtSections);
                }
                gNewPmtUids.SetUid(gSubTableKey, m_PmtFromCompositionUid);
                rgPmtSubTables[i].m_gSectionHolders = rgPmtSections;
                rgPmtSubTableKeys[i] = gSubTableKey;
            }
            // Services that left the TS are assembled anew when they come back
            m_gPmtUids = gNewPmtUids;
            GC.KeepAlive(this);
        }

        #endregion
    }
}
