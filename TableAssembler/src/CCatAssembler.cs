/*
 * Builds the CAT sub-table of an output TS from its composition and decides whether fresh sections
 * need to go out. A CTableVersion keeps the version counter and the last stored sections for each
 * sub-table key, and a CTableUid records which source each key was last built from. The
 * constructor picks a GUID for "built from the composition", so once the CAT has been assembled,
 * later calls rebuild only when the caller forces a new assembly. SetLogLevel passes one level on
 * to every helper.
 */
using System;
using Logger;
using DescriptorUtils;
using TableCreators;
using TableDefinitions;
using MultiplexConfig;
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

        /// <summary>
        /// Fixed for this instance's lifetime; stored against the CAT key once a sub-table is
        /// built, then compared with the stored value to decide whether to rebuild.
        /// </summary>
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
            // Keeps this instance reachable until the constructor has finished.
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
            // Each helper keeps its own level, so each must be set here for a change to take
            // effect everywhere.
            m_gLogging.SetLogLevel(iLogLevel);
            m_gExtTableAssembler.SetLogLevel(iLogLevel);
            m_gCatCreator.SetLogLevel(iLogLevel);
            m_gDescriptorUtils.SetLogLevel(iLogLevel);

            GC.KeepAlive(this);
        }

        /// <summary>Assembles the CAT of an output TS from its composition (its EMMs).</summary>
        /// <param name="gTssOut">Output TS collection</param>
        /// <param name="gTsOut">Output TS</param>
        /// <param name="catVersionNr">Version number to use if not undefined</param>
        /// <param name="ForceNewAsm">Force a new assembly</param>
        /// <param name="gCatAsmInstr">Instructions how to generate the CAT</param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="rgCatSubTables">CAT subtable, no sections if not changed</param>
        /// <param name="rgCatSubTableKeys">CAT subtable key</param>
        public void AssembleCatTable(CTsCollection gTssOut, CTs gTsOut, VersionNrType catVersionNr, ForceNewAsmGenType ForceNewAsm,
                                     TableAsmAndGenType gCatAsmInstr, DescrSortOrderType[] gDescrSorting,
                                     ref SubTableHolderType[] rgCatSubTables, ref SubTableKeyType[] rgCatSubTableKeys)
        {
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "Assembling CAT");

            if (gTsOut == null)
            {
                if (m_gLogging.IsInLevel(0))
                    m_gLogging.DebugLog(0, "AssembleCatTable() Invalid TS");
                throw new TableAssemblingException("AssembleCatTable() Invalid TS");
            }
            // Reset before the instruction check, so a caller whose instruction is not a
            // composition type gets two empty arrays rather than stale ones.
            rgCatSubTables = new SubTableHolderType[0];
            rgCatSubTableKeys = new SubTableKeyType[0];
            if (!(gCatAsmInstr is TableFromTsCompositionType))
                return;

            // The CAT has a single sub-table, so this one key, built from the CAT table id and PID
            // constants, indexes both the version store and the UID store.
            SubTableKeyType gSubTableKey = new SubTableKeyType(TableIdConst.Cat, 1, PidConst.Cat);
            SectionHolderType[] rgCatSections = new SectionHolderType[0];
            // Rebuild when the UID store does not hold this instance's GUID for the key, as on the
            // first call, or when the caller sets the Assembly flag. Otherwise rgCatSections stays
            // empty.
            if ((m_gCatUids.GetUid(gSubTableKey) != m_CatCreatedFromCompostion) || ((ForceNewAsm & ForceNewAsmGenType.Assembly) != 0))
            {
                int iVersionNr;
                // A version number from the caller overrides the counter, so the counter is only
                // advanced when none is given.
                if (!catVersionNr.IsUndefined)
                    iVersionNr = catVersionNr.m_VersionNr;
                else
                    iVersionNr = m_gCatVersions.GetNewVersion(gSubTableKey);

                SubTableKeyType gNewKey = new SubTableKeyType();
                m_gCatCreator.CreateCatSubTable(gTssOut, gTsOut, iVersionNr, gDescrSorting, true, ref rgCatSections, ref gNewKey);

                // Same as the last one: nothing to send, keep the version number
                if (m_gCatVersions.CompareSubTables(rgCatSections, m_gCatVersions.GetCachedSubTable(gSubTableKey), catVersionNr.IsUndefined))
                {
                    rgCatSections = new SectionHolderType[0];
                    m_gCatVersions.UndoNewVersion(gSubTableKey);
                }
                else
                    m_gCatVersions.StoreSubTable(gSubTableKey, rgCatSections);
            }
            // Recorded even when nothing was rebuilt, so the next call without the Assembly flag
            // takes the empty path.
            m_gCatUids.SetUid(gSubTableKey, m_CatCreatedFromCompostion);

            // Whenever a composition instruction is given, the caller gets exactly one sub-table
            // and one key. An empty section array means the CAT is unchanged and nothing needs to
            // be sent.
            rgCatSubTables = new SubTableHolderType[1];
            rgCatSubTables[0].m_gSectionHolders = rgCatSections;
            rgCatSubTableKeys = new SubTableKeyType[1];
            rgCatSubTableKeys[0] = gSubTableKey;
            GC.KeepAlive(this);
        }

        #endregion
    }

    #endregion

}
