/*
 * Builds the BAT subtables that an assembly instruction asks for, one per bouquet made from
 * scratch. AssembleBatTable walks the sub-instructions and builds a bouquet description for each
 * through AssembleBatFromScratch and CreateBatLoopTs. CBatCreator then turns that description into
 * sections. m_gBatVersions hands out version numbers and caches the last sections per subtable
 * key, so an unchanged subtable yields no sections and keeps its version. m_gBatUids holds the
 * keys built in the previous call and is replaced at the end of each call, so a key already built
 * is skipped unless assembly is forced. Logging goes to the two handlers given at construction,
 * and SetLogLevel passes a new level to every helper.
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
    #region CBatAssembler

    /// <summary>BAT assembler.</summary>
    public class CBatAssembler
    {
        #region Private fields

        private CLogging m_gLogging;

        private CDescriptorUtils m_gDescriptorUtils;

        private CExtTableAssembler m_gExtTableAssembler;

        private CBatCreator m_gBatCreator;

        /// <summary>
        /// Per subtable key, it holds the version numbers and the last section list stored, used
        /// for version choice and change detection.
        /// </summary>
        private CTableVersion m_gBatVersions;

        /// <summary>
        /// It holds the keys of the subtables built in the previous AssembleBatTable call, each
        /// mapped to m_BatFromScratchUid.
        /// </summary>
        private CTableUid m_gBatUids;

        /// <summary>
        /// One Guid per assembler instance. It marks keys produced by from-scratch assembly, and it
        /// is compared against m_gBatUids to decide whether to rebuild.
        /// </summary>
        private Guid m_BatFromScratchUid;

        #endregion

        #region Construction

        /// <summary>Constructor.</summary>
        /// <param name="gEventLogHandler">Event logger.</param>
        /// <param name="gDebugLogHandler">Debug logger.</param>
        /// <param name="iLogLevel">Log level.</param>
        public CBatAssembler(
            LogHandlerType gEventLogHandler,
            LogHandlerType gDebugLogHandler,
            int iLogLevel)
        {
            // Every helper receives the same handlers and level, so they log consistently.
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gDescriptorUtils = new CDescriptorUtils(
                gEventLogHandler,
                gDebugLogHandler,
                iLogLevel);
            m_gExtTableAssembler = new CExtTableAssembler(
                gEventLogHandler,
                gDebugLogHandler,
                iLogLevel);
            m_gBatCreator = new CBatCreator(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gBatVersions = new CTableVersion();
            m_gBatUids = new CTableUid();
            m_BatFromScratchUid = Guid.NewGuid();
            GC.KeepAlive(this);
        }

        /// <summary>Constructor.</summary>
#pragma warning disable 169
#pragma warning disable 1591
        public CBatAssembler()
        {
            // The parameterless variant builds each helper with that helper's own defaults.
            m_gLogging = new CLogging();
            m_gDescriptorUtils = new CDescriptorUtils();
            m_gExtTableAssembler = new CExtTableAssembler();
            m_gBatCreator = new CBatCreator();
            m_gBatVersions = new CTableVersion();
            m_gBatUids = new CTableUid();
            m_BatFromScratchUid = Guid.NewGuid();
            GC.KeepAlive(this);
        }
#pragma warning restore 169
#pragma warning restore 1591
        #endregion

        #region Public methods

        /// <summary>Set new log level.</summary>
        /// <param name="iLogLevel">Log level.</param>
        public void SetLogLevel(int iLogLevel)
        {
            // The level is applied to this class's logger and to each helper that logs, so they
            // stay in step.
            m_gLogging.SetLogLevel(iLogLevel);
            m_gDescriptorUtils.SetLogLevel(iLogLevel);
            m_gExtTableAssembler.SetLogLevel(iLogLevel);
            m_gBatCreator.SetLogLevel(iLogLevel);

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Assembles the BAT subtables as the instructions say: one subtable per bouquet, made from scratch
        /// </summary>
        /// <param name="gTssOut">Output TS collection, holding the native TSs</param>
        /// <param name="gTsOut">Output TS</param>
        /// <param name="batVersionNr">Version number to use if not undefined</param>
        /// <param name="ForceNewAsm">Force a new assembly</param>
        /// <param name="gBatAsmInstr">Instructions how to generate the BAT (BatTableAsmInstrType)</param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="rgBatSubTables">BAT subtables, no sections for one that did not change</param>
        /// <param name="rgBatSubTableKeys">BAT subtable keys</param>
        public void AssembleBatTable(CTsCollection gTssOut, CTs gTsOut, VersionNrType batVersionNr, ForceNewAsmGenType ForceNewAsm,
                                     TableAsmAndGenType gBatAsmInstr, DescrSortOrderType[] gDescrSorting,
                                     ref SubTableHolderType[] rgBatSubTables, ref SubTableKeyType[] rgBatSubTableKeys)
        {
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "Assembling BAT");

            // The outputs are reset first, so every early return hands back empty arrays rather
            // than the caller's previous ones.
            rgBatSubTables = new SubTableHolderType[0];
            rgBatSubTableKeys = new SubTableKeyType[0];
            // With no BAT instruction or no sub-instruction list, the method returns here and
            // m_gBatUids is left as it was.
            if (!(gBatAsmInstr is BatTableAsmInstrType) || (((BatTableAsmInstrType)gBatAsmInstr).m_gBatSubTableAsmInstrs == null))
                return;

            // This table collects only this call's keys. Once swapped in, it makes a bouquet that
            // was dropped and later reappears get rebuilt.
            CTableUid gNewBatUids = new CTableUid();
            int iNumSubTables = 0;
            foreach (BatSubTableAsmInstrType gSubInstr in ((BatTableAsmInstrType)gBatAsmInstr).m_gBatSubTableAsmInstrs)
            {
                // Other sub-instruction kinds are ignored and get no entry in the outputs.
                if (!(gSubInstr is BatSubTableFromScratchType))
                    continue;
                BatSubTableFromScratchType gFromScratch = (BatSubTableFromScratchType)gSubInstr;
                // The bouquet id serves as the subtable key's extension, so two instructions with
                // the same bouquet produce the same key.
                SubTableKeyType gSubTableKey = new SubTableKeyType(TableIdConst.Bat, gFromScratch.m_BouquetId.m_BouquetId, 1, PidConst.Bat);
                SectionHolderType[] rgBatSections = new SectionHolderType[0];
                // A rebuild happens when the key was not built in the previous call, or when the
                // Assembly bit of ForceNewAsm is set; otherwise the entry gets an empty section
                // list.
                if ((m_gBatUids.GetUid(gSubTableKey) != m_BatFromScratchUid) || ((ForceNewAsm & ForceNewAsmGenType.Assembly) != 0))
                {
                    int iVersionNr;
                    // An explicit version number is used as it is; otherwise m_gBatVersions
                    // supplies a new one for this key.
                    if (!batVersionNr.IsUndefined)
                        iVersionNr = batVersionNr.m_VersionNr;
                    else
                        iVersionNr = m_gBatVersions.GetNewVersion(gSubTableKey);

                    SubTableKeyType gNewKey = new SubTableKeyType();
                    // The bouquet description is built here and passed straight to CBatCreator;
                    // the key it returns in gNewKey is not used.
                    m_gBatCreator.CreateBatSubTable(gTssOut, gTsOut, AssembleBatFromScratch(gTssOut, gFromScratch), gFromScratch.m_BouquetId, iVersionNr,
                                                    gDescrSorting, true, ref rgBatSections, ref gNewKey);

                    // Same as the last one: nothing to send, keep the version number
                    if (m_gBatVersions.CompareSubTables(rgBatSections, m_gBatVersions.GetCachedSubTable(gSubTableKey), batVersionNr.IsUndefined))
                    {
                        rgBatSections = new SectionHolderType[0];
                        m_gBatVersions.UndoNewVersion(gSubTableKey);
                    }
                    else
                        m_gBatVersions.StoreSubTable(gSubTableKey, rgBatSections);
                }
                // The key is recorded whether or not it was rebuilt, so it counts as built in the
                // next call.
                gNewBatUids.SetUid(gSubTableKey, m_BatFromScratchUid);
                // The arrays grow by one per from-scratch instruction and keep the instruction
                // order; three instructions give two arrays of length 3, with keys at the same
                // indexes as their subtables.
                Array.Resize(ref rgBatSubTables, iNumSubTables + 1);
                Array.Resize(ref rgBatSubTableKeys, iNumSubTables + 1);
                rgBatSubTables[iNumSubTables].m_gSectionHolders = rgBatSections;
                rgBatSubTableKeys[iNumSubTables] = gSubTableKey;
                iNumSubTables++;
            }
            // Replacing the table, rather than merging into it, drops every key not seen in this
            // call.
            m_gBatUids = gNewBatUids;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Builds the bouquet that a BAT from scratch describes: a TS holding the bouquet with its 1st loop
        /// descriptors, and as its other TSs the native and foreign TSs with their 2nd loop descriptors and
        /// a service list descriptor of their services in the bouquet
        /// </summary>
        private CTs AssembleBatFromScratch(CTsCollection gTssOut, BatSubTableFromScratchType gFromScratch)
        {
            // This TS has undefined ids and carries only the bouquet with its 1st-loop
            // descriptors; the transport streams of the 2nd loop are added as its other TSs.
            CTs gTsBat = new CTs(NwIdType.Undefined, TsIdType.Undefined, LogTsIdType.Undefined);
            CBouquet gBouquet = new CBouquet(NwIdType.Undefined, TsIdType.Undefined, LogTsIdType.Undefined, gFromScratch.m_BouquetId);
            gBouquet.Bat1LoopDescrs.AddDescrs(m_gExtTableAssembler.CreateDescrs(gFromScratch.m_gBat1LoopDescrs));
            gTsBat.TsBouquets.AddBouquet(gBouquet);

            for (int i = 0; (gFromScratch.m_gNativeBatTsDescriptions != null) && (i < gFromScratch.m_gNativeBatTsDescriptions.Length); i++)
            {
                NativeBatTsDescriptionType gNative = (NativeBatTsDescriptionType)gFromScratch.m_gNativeBatTsDescriptions[i];
                // A null collection or an unknown selector means the native TS gets logged and
                // left out of the 2nd loop.
                CTs gTsNative = (gTssOut != null) ? gTssOut.GetTs(gNative.m_gTsSel) : null;
                if (gTsNative == null)
                {
                    m_gLogging.EventLog("AssembleBatFromScratch() Native TS: " + gNative.m_gTsSel.ToString() + " not found");
                    continue;
                }
                CSvcCollection gSvcs = new CSvcCollection();
                for (int iSvc = 0; (gNative.m_gSvcSels != null) && (iSvc < gNative.m_gSvcSels.Length); iSvc++)
                {
                    // Selected services missing from the native TS are dropped without logging.
                    CSvc gSvc = gTsNative.TsSvcs.GetSvc(gNative.m_gSvcSels[iSvc]);
                    if (gSvc != null)
                        gSvcs.AddSvc(gSvc);
                }
                // The native entry uses the output TS's assigned original network id and TS id.
                gTsBat.AddOtherTs(CreateBatLoopTs(gTsNative.AssignedOnwId, gTsNative.AssignedTsId, gFromScratch.m_BouquetId, gSvcs, gNative.m_gNewTsDescrs));
            }
            for (int i = 0; (gFromScratch.m_gForeignBatTsDescriptions != null) && (i < gFromScratch.m_gForeignBatTsDescriptions.Length); i++)
            {
                ForeignBatTsDescriptionType gForeign = (ForeignBatTsDescriptionType)gFromScratch.m_gForeignBatTsDescriptions[i];
                CSvcCollection gSvcs = new CSvcCollection();
                for (int iSvc = 0; (gForeign.m_gSvcPars != null) && (iSvc < gForeign.m_gSvcPars.Length); iSvc++)
                {
                    // Foreign services are built from the instruction alone, with their ids and
                    // service type; the logical TS id stays undefined.
                    CSvc gSvc = new CSvc(gForeign.m_OnwId, gForeign.m_TsId, LogTsIdType.Undefined, gForeign.m_gSvcPars[iSvc].SvcId);
                    gSvc.SvcType = gForeign.m_gSvcPars[iSvc].SvcType;
                    gSvcs.AddSvc(gSvc);
                }
                gTsBat.AddOtherTs(CreateBatLoopTs(gForeign.m_OnwId, gForeign.m_TsId, gFromScratch.m_BouquetId, gSvcs, gForeign.m_gNewTsDescrs));
            }
            return gTsBat;
        }

        // A TS of the 2nd loop: its descriptors and the service list descriptor of its services
        private CTs CreateBatLoopTs(NwIdType OnwId, TsIdType TsId, BouquetIdType BouquetId, CSvcCollection gSvcs, ValueType[] gNewTsDescrs)
        {
            CTs gTs = new CTs(OnwId, TsId, LogTsIdType.Undefined);
            CBouquet gBouquet = new CBouquet(OnwId, TsId, LogTsIdType.Undefined, BouquetId);
            // The TS's own descriptors go first; the service list descriptor, if any, is appended
            // after them.
            gBouquet.Bat2LoopDescrs.AddDescrs(m_gExtTableAssembler.CreateDescrs(gNewTsDescrs));
            CDescr gSvcListDescr = m_gDescriptorUtils.CreateSvcListDescr(gSvcs);
            // When CreateSvcListDescr returns null, no service list descriptor is added and the TS
            // entry keeps only its own descriptors.
            if (gSvcListDescr != null)
                gBouquet.Bat2LoopDescrs.AddDescr(gSvcListDescr);
            gTs.TsBouquets.AddBouquet(gBouquet);
            return gTs;
        }

        #endregion

    }
    #endregion

}
