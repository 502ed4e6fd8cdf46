/*
 * Builds the TOT subtable either from scratch or from the TOT of a selected input TS, plus newly
 * created loop descriptors. Each source has a Guid: a per-instance one for the from-scratch case,
 * or the TotUid of the input TS. The Guid last used is recorded under one fixed subtable key. The
 * TOT creator is called, with attribute relocation on, only when that recorded Guid changes or a
 * new assembly is forced; otherwise the key comes back with no sections.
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

        /// <summary>
        /// Stands for the from-scratch TOT content. Because it stays the same for the life of the
        /// instance, a change only in the from-scratch descriptors keeps the uid and makes new
        /// sections only with ForceNewAsm.
        /// </summary>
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
            // New per instance, so it never matches a uid recorded by another assembler.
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
            m_gExtTableAssembler.SetLogLevel(iLogLevel);
            m_gTotCreator.SetLogLevel(iLogLevel);

            GC.KeepAlive(this);
        }
        /// <summary>
        /// Assembles the TOT from scratch or from the TOT of an input TS. The table inserter keeps its time
        /// up to date, so it is made anew only when its descriptors change (or when forced).
        /// </summary>
        /// <param name="gTssIn">Input TS collection</param>
        /// <param name="gTssOut">Output TS collection</param>
        /// <param name="gTsOut">Output TS</param>
        /// <param name="ForceNewAsm">Force a new assembly</param>
        /// <param name="gTotAsmInstr">Instructions how to generate the TOT</param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="CurrentUtcTime">UTC time to put in the TOT</param>
        /// <param name="rgTotSubTables">TOT subtable, no sections if not made anew</param>
        /// <param name="rgTotSubTableKeys">TOT subtable key</param>
        public void AssembleTotTable(CTsCollection gTssIn, CTsCollection gTssOut, CTs gTsOut, ForceNewAsmGenType ForceNewAsm,
                                     TableAsmAndGenType gTotAsmInstr, DescrSortOrderType[] gDescrSorting, DateTime CurrentUtcTime,
                                     ref SubTableHolderType[] rgTotSubTables, ref SubTableKeyType[] rgTotSubTableKeys)
        {
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "Assembling TOT");

            // Both outputs start empty, which is what the caller gets for an unknown instruction
            // type or a selected TS without a TOT.
            rgTotSubTables = new SubTableHolderType[0];
            rgTotSubTableKeys = new SubTableKeyType[0];

            Guid TotUid;
            CDescrCollection gTotDescrs;
            if (gTotAsmInstr is TotFromScratchType)
            {
                // From scratch, the descriptors are only the newly created ones.
                TotUid = m_TotFromScratchUid;
                gTotDescrs = m_gExtTableAssembler.CreateDescrs(((TotFromScratchType)gTotAsmInstr).m_gNewTotLoopDescrs);
            }
            else if (gTotAsmInstr is TotFromTotType)
            {
                TotFromTotType gTotFromTot = (TotFromTotType)gTotAsmInstr;
                CTs gTsIn = null;
                if (gTssIn != null)
                    gTsIn = gTssIn.GetTs(gTotFromTot.m_gTsSel);
                // A missing input collection, an unknown TS or an empty TotUid all mean there is
                // no TOT to copy; the recorded uid is left unchanged in that case.
                if ((gTsIn == null) || (gTsIn.TotUid == Guid.Empty))
                {
                    m_gLogging.EventLog("AssembleTotTable() Selected TS: " + gTotFromTot.m_gTsSel.ToString() + " has no TOT");
                    return;
                }
                // Taking over the input TS's uid means a new input TOT, or switching between input
                // TSs, produces a different uid and therefore new sections.
                TotUid = gTsIn.TotUid;
                // The selected subset of the input TOT descriptors comes first, and the newly
                // created descriptors are appended after it.
                gTotDescrs = gTsIn.TsTotDescrs.GetDescrs(gTotFromTot.m_DescrSubsetSel);
                gTotDescrs.AddDescrs(m_gExtTableAssembler.CreateDescrs(gTotFromTot.m_gNewTotLoopDescrs));
            }
            else
                return;

            SubTableKeyType gSubTableKey = new SubTableKeyType(TableIdConst.Tot, 1, PidConst.Tot);
            SectionHolderType[] rgTotSections = new SectionHolderType[0];
            // For example, if the recorded uid is an input TS's TotUid and the instruction
            // switches to from scratch, the uids differ and sections are made. A following
            // unforced from-scratch call finds them equal and makes none.
            if ((m_gTotUids.GetUid(gSubTableKey) != TotUid) || ((ForceNewAsm & ForceNewAsmGenType.Assembly) != 0))
            {
                SubTableKeyType gNewKey = new SubTableKeyType();
                // The key filled in by the creator is discarded; the locally built key is the one
                // returned.
                m_gTotCreator.CreateTotSubTable(gTssOut, gTsOut, gTotDescrs, CurrentUtcTime, gDescrSorting, true, ref rgTotSections, ref gNewKey);
            }
            // The uid is recorded whether or not sections were made, so later calls compare
            // against the latest source.
            m_gTotUids.SetUid(gSubTableKey, TotUid);

            // One subtable entry is returned on every path that reaches here, with an empty
            // section array when nothing was rebuilt.
            rgTotSubTables = new SubTableHolderType[1];
            rgTotSubTables[0].m_gSectionHolders = rgTotSections;
            rgTotSubTableKeys = new SubTableKeyType[1];
            rgTotSubTableKeys[0] = gSubTableKey;
            GC.KeepAlive(this);
        }

        #endregion
    }
}
