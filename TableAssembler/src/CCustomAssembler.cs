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
            m_gExtTableAssembler.SetLogLevel(iLogLevel);
            GC.KeepAlive(this);
            return;
        }

        /// <summary>
        /// Assembles a table whose sections are supplied from outside (TableExternallySuppliedType): one subtable
        /// per raw subtable, with its key read from the section data
        /// </summary>
        /// <param name="gTssOut">Output TS collection, to resolve attributes in the data</param>
        /// <param name="gTsOut">Output TS</param>
        /// <param name="ValidFields">Header fields that make up the subtable key</param>
        /// <param name="TablePid">PID of the table</param>
        /// <param name="ForceNewAsm">Force a new assembly</param>
        /// <param name="gCustomAsmInstr">Instructions how to generate the table</param>
        /// <param name="rgCustomSubTables">Subtables, no sections for one that did not change</param>
        /// <param name="rgCustomSubTableKeys">Subtable keys</param>
        public void AssembleCustomTable(CTsCollection gTssOut, CTs gTsOut, SubTableFieldType ValidFields, PidType TablePid, ForceNewAsmGenType ForceNewAsm,
                                        TableAsmAndGenType gCustomAsmInstr,
                                        ref SubTableHolderType[] rgCustomSubTables, ref SubTableKeyType[] rgCustomSubTableKeys)
        {
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "Assembling custom table");

            rgCustomSubTables = new SubTableHolderType[0];
            rgCustomSubTableKeys = new SubTableKeyType[0];
            if (!(gCustomAsmInstr is TableExternallySuppliedType))
                return;

            TableExternallySuppliedType gSupplied = (TableExternallySuppliedType)gCustomAsmInstr;
            ExternalTablePropertiesType gProperties = gSupplied.m_ExternalTableProperties;
            int iNumSubTables = (gSupplied.m_gRawTableData == null) ? 0 : gSupplied.m_gRawTableData.Length;
            rgCustomSubTables = new SubTableHolderType[iNumSubTables];
            rgCustomSubTableKeys = new SubTableKeyType[iNumSubTables];
            CTableUid gNewCustomUids = new CTableUid();
            for (int i = 0; i < iNumSubTables; i++)
            {
                RawSectionDataType[] gRawSections = ((RawSubTableDataType)gSupplied.m_gRawTableData[i]).m_gRawSubTableData;
                SubTableKeyType gSubTableKey = m_gExtTableAssembler.GetSubTableKey(gTssOut, gTsOut, gProperties.m_TableId, ValidFields, TablePid, gRawSections);
                SectionHolderType[] rgSections = new SectionHolderType[0];
                if ((m_gCustomUids.GetUid(gSubTableKey) != m_CustomCreatedFromCompostion) || ((ForceNewAsm & ForceNewAsmGenType.Assembly) != 0))
                {
                    int iVersionNr = m_gCustomVersions.GetNewVersion(gSubTableKey);
                    m_gExtTableAssembler.AssembleExtSubTable(gTssOut, gTsOut, gProperties.m_TableId, gProperties.m_SyntaxIndicator, gProperties.m_PrivateIndicator,
                                                             gProperties.m_bAddCrc, gProperties.m_bVersionMgmt, iVersionNr, gRawSections, ref rgSections);

                    // Same as the last one: nothing to send, keep the version number
                    if (m_gCustomVersions.CompareSubTables(rgSections, m_gCustomVersions.GetCachedSubTable(gSubTableKey), gProperties.m_bVersionMgmt))
                    {
                        rgSections = new SectionHolderType[0];
                        m_gCustomVersions.UndoNewVersion(gSubTableKey);
                    }
                    else
                        m_gCustomVersions.StoreSubTable(gSubTableKey, rgSections);
                }
                gNewCustomUids.SetUid(gSubTableKey, m_CustomCreatedFromCompostion);
                rgCustomSubTables[i].m_gSectionHolders = rgSections;
                rgCustomSubTableKeys[i] = gSubTableKey;
            }
            m_gCustomUids = gNewCustomUids;
            GC.KeepAlive(this);
        }

        #endregion
    }
}
