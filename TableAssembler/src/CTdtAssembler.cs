/*
 * Builds the TDT subtable from scratch, keyed by one fixed subtable key. A per-instance Guid
 * stands for the from-scratch content, and a uid table remembers which Guid was last recorded for
 * the key. AssembleTdtTable creates sections through the TDT creator only when the recorded uid
 * differs or a new assembly is forced. In every other case it returns the key with an empty
 * section array, so repeated calls yield sections at most once unless forced.
 */
using System;
using GarleRio.Mux.CommonTypes;
using Logger;
using DescriptorUtils;
using TableCreators;
using TableDefinitions;
using MultiplexConfig;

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

        /// <summary>
        /// Identity of the from-scratch TDT content for this instance; it is compared with the uid
        /// recorded in m_gTdtUids to decide whether sections must be made again.
        /// </summary>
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
            // A fresh Guid per instance, so a new assembler never matches a uid recorded by
            // another one.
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
            m_gExtTableAssembler.SetLogLevel(iLogLevel);
            m_gTdtCreator.SetLogLevel(iLogLevel);

            GC.KeepAlive(this);
        }
        /// <summary>Assembles the TDT from scratch. The table inserter keeps its time up to date, so it is made once (or when forced).</summary>
        /// <param name="ForceNewAsm">Force a new assembly</param>
        /// <param name="gTdtAsmInstr">Instructions how to generate the TDT</param>
        /// <param name="CurrentUtcTime">UTC time to put in the TDT</param>
        /// <param name="rgTdtSubTables">TDT subtable, no sections if not made anew</param>
        /// <param name="rgTdtSubTableKeys">TDT subtable key</param>
        public void AssembleTdtTable(ForceNewAsmGenType ForceNewAsm, TableAsmAndGenType gTdtAsmInstr, DateTime CurrentUtcTime,
                                     ref SubTableHolderType[] rgTdtSubTables, ref SubTableKeyType[] rgTdtSubTableKeys)
        {
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "Assembling TDT");

            rgTdtSubTables = new SubTableHolderType[0];
            rgTdtSubTableKeys = new SubTableKeyType[0];
            // Any other instruction type returns with both output arrays empty, which is different
            // from the one-entry, no-section result below.
            if (!(gTdtAsmInstr is TdtFromScratchType))
                return;

            // The key is built here and returned in the output, not the one filled in by
            // CreateTdtSubTable, which is discarded.
            SubTableKeyType gSubTableKey = new SubTableKeyType(TableIdConst.Tdt, 1, PidConst.Tdt);
            SectionHolderType[] rgTdtSections = new SectionHolderType[0];
            // Sections are made when the recorded uid is not this instance's Guid or the Assembly
            // flag is set; the Generation flag alone has no effect here. For example, once a first
            // call has recorded the Guid, a second call without Assembly leaves rgTdtSections
            // empty.
            if ((m_gTdtUids.GetUid(gSubTableKey) != m_TdtCreatedFromScratch) || ((ForceNewAsm & ForceNewAsmGenType.Assembly) != 0))
            {
                SubTableKeyType gNewKey = new SubTableKeyType();
                m_gTdtCreator.CreateTdtSubTable(CurrentUtcTime, ref rgTdtSections, ref gNewKey);
            }
            // Recording the uid after the check is what makes later unforced calls skip creation.
            m_gTdtUids.SetUid(gSubTableKey, m_TdtCreatedFromScratch);

            // One subtable entry is always returned for a from-scratch TDT, even when its section
            // array is empty.
            rgTdtSubTables = new SubTableHolderType[1];
            rgTdtSubTables[0].m_gSectionHolders = rgTdtSections;
            rgTdtSubTableKeys = new SubTableKeyType[1];
            rgTdtSubTableKeys[0] = gSubTableKey;
            GC.KeepAlive(this);
        }

        #endregion
    }
}
