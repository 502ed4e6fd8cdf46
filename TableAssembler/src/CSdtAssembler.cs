using System;
using System.Linq;

using GarleRio.Mux.CommonTypes;

using DescriptorUtils;

using Logger;

using MultiplexConfig;

using TableCreators;

using TableDefinitions;

namespace TableAssembler
{
    /// <summary>
    /// Implements the assembly of SDT tables
    /// </summary>
    public class CSdtAssembler
    {
        private CLogging m_gLogging;
        private CDescriptorUtils m_gDescriptorUtils;
        private CExtTableAssembler m_gExtTableAssembler;
        private CSdtCreator m_gSdtCreator;

        private CTableVersion m_gSdtActVersions;
        private CTableVersion m_gSdtOthVersions;

        private CTableUid m_gSdtActualUids;
        private CTableUid m_gSdtOtherUids;

        private Guid m_SdtCreatedUid;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="gEventLogHandler">Event log handler</param>
        /// <param name="gDebugLogHandler">Debug log handler</param>
        /// <param name="iLogLevel">Debug log-level</param>
        public CSdtAssembler(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            // Store parms
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gDescriptorUtils = new CDescriptorUtils(gEventLogHandler, gDebugLogHandler, iLogLevel);

            m_gExtTableAssembler = new CExtTableAssembler(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gSdtCreator = new CSdtCreator(gEventLogHandler, gDebugLogHandler, iLogLevel);

            // Initiate version numbers
            m_gSdtActVersions = new CTableVersion();
            m_gSdtOthVersions = new CTableVersion();

            m_gSdtActualUids = new CTableUid();
            m_gSdtOtherUids = new CTableUid();
            m_SdtCreatedUid = Guid.NewGuid();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CSdtAssembler()
        {
            // Store parms
            m_gLogging = new CLogging();
            m_gDescriptorUtils = new CDescriptorUtils();

            m_gExtTableAssembler = new CExtTableAssembler();
            m_gSdtCreator = new CSdtCreator();

            // Initiate version numbers
            m_gSdtActVersions = new CTableVersion();
            m_gSdtOthVersions = new CTableVersion();

            m_gSdtActualUids = new CTableUid();
            m_gSdtOtherUids = new CTableUid();
            m_SdtCreatedUid = Guid.NewGuid();
        }

        /// <summary>
        /// Set the logging level
        /// </summary>
        /// <param name="iLogLevel">Log level integer</param>
        public void SetLogLevel(int iLogLevel) 
        {
            // Set log levels
            m_gLogging.SetLogLevel(iLogLevel);
            m_gDescriptorUtils.SetLogLevel(iLogLevel);
            m_gExtTableAssembler.SetLogLevel(iLogLevel);
            m_gSdtCreator.SetLogLevel(iLogLevel);
        }

        /// <summary>
        /// Assembles the SDT Actual from the current multiplex composition
        /// </summary>
        /// <param name="gTssIn">TSS input collection</param>
        /// <param name="gTssOut">TSS output collection</param>
        /// <param name="gTsOut">Output TS</param>
        /// <param name="sdtVersionNr">SDT version number to use</param>
        /// <param name="bForceNewVersion">Force a new version in the output</param>
        /// <param name="gDescrSortingOrder">Descriptor sorting type</param>
        /// <param name="rgSdtSubTables">SDT subtable holder 0-n</param>
        /// <param name="rgSdtSubTableKeys">SDT subtable keys 0-n</param>
        private void AssembleSdtActualFromComposition(
            CTsCollection gTssIn, CTsCollection gTssOut, CTs gTsOut, VersionNrType sdtVersionNr,
            bool bForceNewVersion, DescrSortOrderType[] gDescrSortingOrder,
            ref SubTableHolderType[] rgSdtSubTables, ref SubTableKeyType[] rgSdtSubTableKeys,
            CTableUid gNewSdtUids)
        {
            SectionHolderType[] rgSdtSections = null;

            if (m_gLogging.IsInLevel(CLogging.LOG_LEVEL_CONTENT_METADATA))
            {
                m_gLogging.DebugLog(CLogging.LOG_LEVEL_CONTENT_METADATA, "Assembling SDT Actual From Composition");
            }

            if (gTsOut == null)
            {
                if (m_gLogging.IsInLevel(CLogging.LOG_LEVEL_ERRORS))
                {
                    m_gLogging.DebugLog(CLogging.LOG_LEVEL_ERRORS, "AssembleSdt() Invalid TS");
                }
                throw new TableAssemblingException("AssembleSdt() Invalid TS");
            }

            //Initialize output
            rgSdtSections = null;

            SubTableKeyType gSubTableKey = new SubTableKeyType(TableIdConst.Sdt_Actual, 1, PidConst.Sdt_Actual);

            ////////////////////////////
            // Check for VersionTable //
            ////////////////////////////

            // Check if update is needed
            bool bUidChange = CheckSdtActualInfoChange(gTsOut, gNewSdtUids);

            // Create SDT Actual
            if (bForceNewVersion || bUidChange)
            {
                int iVersionNr;
                if (!sdtVersionNr.IsUndefined)
                {
                    // Extract from argument
                    iVersionNr = sdtVersionNr.m_VersionNr;
                }
                else
                {
                    // Extract from version table
                    iVersionNr = m_gSdtActVersions.GetNewVersion(gSubTableKey);
                }

                SubTableKeyType gNewSdtSubTableKey = new SubTableKeyType();
                m_gSdtCreator.CreateSdtActualSubTable(gTssOut, gTsOut, gTsOut, iVersionNr, gDescrSortingOrder, true,
                                                         ref rgSdtSections, ref gNewSdtSubTableKey);


                SectionHolderType[] rgOldSections = m_gSdtActVersions.GetCachedSubTable(gSubTableKey);
                if (m_gSdtActVersions.CompareSubTables(rgSdtSections, rgOldSections, true))
                {
                    rgSdtSections = new SectionHolderType[0];
                    m_gSdtActVersions.UndoNewVersion(gSubTableKey);
                }
                else
                {
                    m_gSdtActVersions.StoreSubTable(gSubTableKey, rgSdtSections);
                }
            }
            else
            {
                rgSdtSections = new SectionHolderType[0];
            }

            rgSdtSubTables = new SubTableHolderType[1];
            rgSdtSubTables[0].m_gSectionHolders = rgSdtSections;
            rgSdtSubTableKeys = new SubTableKeyType[1];
            rgSdtSubTableKeys[0] = gSubTableKey;
        }

        /// <summary>
        /// Assembles the SDT Actual from the SDT Other
        /// </summary>
        /// <param name="gTssIn">TSS input collection</param>
        /// <param name="gTsInSel">From which TS should the SDT Actual be generated</param>
        /// <param name="gTsSdtSel">From which other TS should the SDT Actual be generated</param>
        /// <param name="gTssOut">TSS output collection</param>
        /// <param name="gTsOut">Output TS</param>
        /// <param name="sdtVersionNr">SDT version number to use</param>
        /// <param name="bForceNewVersion">Force a new version in the output</param>
        /// <param name="gDescrSortingOrder">Descriptor sorting type</param>
        /// <param name="rgSdtSubTables">SDT subtable holder 0-n</param>
        /// <param name="rgSdtSubTableKeys">SDT subtable keys 0-n</param>
        private void AssembleSdtActualFromSdtOther(
                CTsCollection gTssIn, TsSelType gTsInSel, TsSelType gTsSdtSel,
                CTsCollection gTssOut, CTs gTsOut, VersionNrType sdtVersionNr,
                bool bForceNewVersion, DescrSortOrderType[] gDescrSortingOrder,
                ref SubTableHolderType[] rgSdtSubTables, ref SubTableKeyType[] rgSdtSubTableKeys,
                CTableUid gNewSdtUids)
        {
            SectionHolderType[] rgSdtSections = null;

            if (m_gLogging.IsInLevel(CLogging.LOG_LEVEL_CONTENT_METADATA))
            {
                m_gLogging.DebugLog(CLogging.LOG_LEVEL_CONTENT_METADATA, "Assembling SDT Actual From SDT Other");
            }

            // Check in arguments
            if (gTsOut == null)
            {
                if (m_gLogging.IsInLevel(CLogging.LOG_LEVEL_ERRORS))
                {
                    m_gLogging.DebugLog(CLogging.LOG_LEVEL_ERRORS, "AssembleSdtActualFromSdtOther() Invalid TS");
                }
                throw new TableAssemblingException("AssembleSdtActualFromSdtOther() Invalid TS");
            }

            // Search the TS first in the input collection, return empty if not found
            CTs gTsIn = null;
            if (gTssIn != null)
            {
                gTsIn = (CTs)gTssIn.GetTs(gTsInSel);
            }
            if ((gTsIn != null) && (!gTsIn.AssignedOnwId.IsUndefined) && !gTsIn.AssignedTsId.IsUndefined)
            {
                // Get the SDT Other
                CTs gTsSdtOther = (CTs)gTsIn.TsOtherTss.GetTs(gTsSdtSel);
                if ((gTsSdtOther != null) && (!gTsSdtOther.AssignedOnwId.IsUndefined) && !gTsSdtOther.AssignedTsId.IsUndefined)
                {
                    // Initialise, will be overwritten later
                    rgSdtSections = null;

                    // Create a new SDT Actual (even if no important changes)
                    SubTableKeyType gSubTableKey = new SubTableKeyType(TableIdConst.Sdt_Actual, 1, PidConst.Sdt_Actual);

                    ///////////////////////////////////////
                    // Check if Sdt Actual table is changed 
                    ///////////////////////////////////////

                    if (m_gSdtActualUids.GetUid(gSubTableKey) != gTsSdtOther.SdtUid || gTsSdtOther.SdtUid == Guid.Empty || bForceNewVersion)
                    {
                        ////////////////////////////
                        // Check for VersionTable //
                        ////////////////////////////

                        int iVersionNr;
                        if (!sdtVersionNr.IsUndefined)
                        {
                            // Extract from argument
                            iVersionNr = sdtVersionNr.m_VersionNr;
                        }
                        else
                        {
                            // Extract from version table
                            iVersionNr = m_gSdtActVersions.GetNewVersion(gSubTableKey);
                        }

                        // Create a copy of the SDT Other, and overwrite with the current onwid/ tsid
                        CTs gTmpSdtOther = (CTs)(gTsSdtOther.DeepCopy());
                        gTmpSdtOther.OnwId = gTsOut.OnwId;
                        gTmpSdtOther.TsId = gTsOut.TsId;
                        SubTableKeyType gNewSdtSubTableKey = new SubTableKeyType();
                        m_gSdtCreator.CreateSdtActualSubTable(gTssOut, gTsOut, gTmpSdtOther, iVersionNr,
                                                             gDescrSortingOrder, true,
                                                             ref rgSdtSections, ref gNewSdtSubTableKey);

                        SectionHolderType[] rgOldSections = m_gSdtActVersions.GetCachedSubTable(gSubTableKey);
                        if (m_gSdtActVersions.CompareSubTables(rgSdtSections, rgOldSections, sdtVersionNr.IsUndefined))
                        {
                            rgSdtSections = new SectionHolderType[0];
                            m_gSdtActVersions.UndoNewVersion(gSubTableKey);
                        }
                        else
                        {
                            m_gSdtActVersions.StoreSubTable(gSubTableKey, rgSdtSections);
                        }
                    }
                    else
                    {
                        rgSdtSections = new SectionHolderType[0];
                    }

                    gNewSdtUids.SetUid(gSubTableKey, gTsSdtOther.SdtUid);


                    rgSdtSubTables = new SubTableHolderType[1];
                    rgSdtSubTables[0].m_gSectionHolders = rgSdtSections;
                    rgSdtSubTableKeys = new SubTableKeyType[1];
                    rgSdtSubTableKeys[0] = gSubTableKey;

                    return;
                }

                if (m_gLogging.IsInLevel(1))
                {
                    m_gLogging.DebugLog(1, "AssembleSdtActualFromSdtOther() Selected other TS: " +
                                       gTsSdtSel.ToString() + " not found " + " TsId: " +
                                       gTsIn.TsId.ToString());
                }
                m_gLogging.EventLog("AssembleSdtActualFromSdtOther() Selected other TS: " +
                                   gTsSdtSel.ToString() + " not found in TS" + " TsId: " +
                                   gTsIn.TsId.ToString());
                rgSdtSubTables = new SubTableHolderType[0];
                rgSdtSubTableKeys = new SubTableKeyType[0];
                return;
            }

            if (m_gLogging.IsInLevel(1))
            {
                m_gLogging.DebugLog(1, "AssembleSdtActualFromSdtOther() Selected TS: " +
                                   gTsInSel.ToString() + " not found ");
            }
            m_gLogging.EventLog("AssembleSdtActualFromSdtOther() Selected TS: " +
                               gTsInSel.ToString() + " not found");
            rgSdtSubTables = new SubTableHolderType[0];
            rgSdtSubTableKeys = new SubTableKeyType[0];
        }

        /// <summary>
        /// Assembles the SDT Other from the SDT Actual
        /// </summary>
        /// <param name="gTssInOut">TSS input/ output collection</param>
        /// <param name="gTsSel">From which TS should the SDT Actual be generated</param>
        /// <param name="gTssOut">TSS output collection</param>
        /// <param name="gTsOut">Output TS</param>
        /// <param name="sdtVersionNr">SDT version number to use</param>
        /// <param name="bForceNewVersion">Force a new version in the output</param>
        /// <param name="gDescrSortingOrder">Descriptor sorting type</param>
        /// <param name="rgSdtSubTables">SDT subtable holder 0-n</param>
        /// <param name="rgSdtSubTableKeys">SDT subtable keys 0-n</param>
        private void AssembleSdtOtherFromSdtActual(
                CTsCollection gTssInOut, TsSelType gTsSel, CTsCollection gTssOut, CTs gTsOut, VersionNrType sdtVersionNr,
                bool bForceNewVersion, DescrSortOrderType[] gDescrSortingOrder,
                ref SubTableHolderType[] rgSdtSubTables, ref SubTableKeyType[] rgSdtSubTableKeys,
                ref int riNumSubTables, CTableUid gNewSdtUids)
        {
            SectionHolderType[] rgSdtSections = null;
            if (m_gLogging.IsInLevel(CLogging.LOG_LEVEL_CONTENT_METADATA))
            {
                m_gLogging.DebugLog(CLogging.LOG_LEVEL_CONTENT_METADATA, "Assembling SDT Other From SDT Other");
            }

            // Check in arguments
            if (gTsOut == null)
            {
                if (m_gLogging.IsInLevel(CLogging.LOG_LEVEL_ERRORS))
                {
                    m_gLogging.DebugLog(CLogging.LOG_LEVEL_ERRORS, "AssembleSdtOtherFromSdtActual() Invalid TS");
                }
                throw new TableAssemblingException("AssembleSdtOtherFromSdtActual() Invalid TS");
            }

            // Search the TS first in the input collection, return empty if not found
            CTs gTsOther = null;
            if (gTssInOut != null)
            {
                gTsOther = (CTs)gTssInOut.GetTs(gTsSel);
            }
            if (gTsOther != null)
            {
                // Check if assigned ONWID/ TSID
                if ((!gTsOther.AssignedOnwId.IsUndefined) && 
                    (!gTsOther.AssignedTsId.IsUndefined))
                {
                    // Initialise, will be overwritten later
                    rgSdtSections = null;

                    SubTableKeyType gSubTableKey = new SubTableKeyType(TableIdConst.Sdt_Other, gTsOther.TsId.m_TsId,
                                                                     gTsOther.OnwId.m_NwId, 0, 1, PidConst.Sdt_Actual);

                    ///////////////////////////////////////
                    // Check if Sdt Other table is changed 
                    ///////////////////////////////////////

                    // Check if sectionholders are created . IF not, get the current uids and compare them. (The Uid of a section is always the same).
                    // Only create a new section if an update is needed 
                    // Recreate a new version if forced to do so

                    if (Guid.Empty == gNewSdtUids.GetUid(gSubTableKey))
                    {
                        if (m_gSdtOtherUids.GetUid(gSubTableKey) != gTsOther.SdtUid || gTsOther.SdtUid == Guid.Empty || bForceNewVersion)
                        {
                            ////////////////////////////
                            // Check for VersionTable //
                            ////////////////////////////

                            int iVersionNr;
                            if (!sdtVersionNr.IsUndefined)
                            {
                                // Extract from argument
                                iVersionNr = sdtVersionNr.m_VersionNr;
                            }
                            else
                            {
                                // Extract from version table
                                iVersionNr = m_gSdtOthVersions.GetNewVersion(gSubTableKey);
                            }

                            SubTableKeyType gNewSdtSubTableKey = new SubTableKeyType();
                            m_gSdtCreator.CreateSdtOtherSubTable(gTssOut, gTsOut, gTsOther, iVersionNr,
                                                                gDescrSortingOrder, false,
                                                                ref rgSdtSections, ref gNewSdtSubTableKey);

                            SectionHolderType[] rgOldSections = m_gSdtOthVersions.GetCachedSubTable(gSubTableKey);
                            if (m_gSdtOthVersions.CompareSubTables(rgSdtSections, rgOldSections, sdtVersionNr.IsUndefined))
                            {
                                rgSdtSections = new SectionHolderType[0];
                                m_gSdtOthVersions.UndoNewVersion(gSubTableKey);
                            }
                            else
                            {
                                m_gSdtOthVersions.StoreSubTable(gSubTableKey, rgSdtSections);
                            }
                        }
                        else
                        {
                            rgSdtSections = new SectionHolderType[0];
                        }

                        gNewSdtUids.SetUid(gSubTableKey, gTsOther.SdtUid);


                        int iNewNumNitOther = riNumSubTables + 1;
                        if (rgSdtSubTables.Length < iNewNumNitOther)
                        {
                            Array.Resize<SubTableHolderType>(ref rgSdtSubTables, iNewNumNitOther);
                        }

                        rgSdtSubTables[riNumSubTables].m_gSectionHolders = rgSdtSections;

                        int iNewNumSdtOtherKeys = riNumSubTables + 1;
                        if (rgSdtSubTableKeys.Length < iNewNumSdtOtherKeys)
                        {
                            Array.Resize<SubTableKeyType>(ref rgSdtSubTableKeys, iNewNumSdtOtherKeys);
                        }
                        rgSdtSubTableKeys[riNumSubTables] = gSubTableKey;


                        riNumSubTables++;
                    }

                    return;
                }
                // No ONWID/ TSID assigned
                if (m_gLogging.IsInLevel(1))
                {
                    m_gLogging.DebugLog(1, "AssembleSdtOtherFromSdtActual() Selected TS: " +
                                       gTsSel.ToString() + " not found ");
                }
                m_gLogging.EventLog("AssembleSdtOtherFromSdtActual() Selected TS: " +
                                   gTsSel.ToString() + " not found");
                return;
            }

            if (m_gLogging.IsInLevel(1))
            {
                m_gLogging.DebugLog(1, "AssembleSdtOtherFromSdtActual() Selected TS: " +
                                   gTsSel.ToString() + " not found ");
            }
            m_gLogging.EventLog("AssembleSdtOtherFromSdtActual() Selected TS: " +
                               gTsSel.ToString() + " not found");
        }

        /// <summary>
        /// Assembles the SDT Other from another SDT Other
        /// </summary>
        /// <param name="gTsSdtOther">SDT Other that is the basis for the new SDT Other.</param>
        /// <param name="gTssOut">TSS output collection</param>
        /// <param name="gTsOut">Output TS</param>
        /// <param name="sdtVersionNr">SDT version number to use</param>
        /// <param name="bForceNewVersion">Force a new version in the output</param>
        /// <param name="gDescrSortingOrder">Descriptor sorting type</param>
        /// <param name="rgSdtSubTables">SDT subtable holder 0-n</param>
        /// <param name="rgSdtSubTableKeys">SDT subtable keys 0-n</param>
        /// <param name="riNumSubTables">The number of subtables</param>
        private void AssembleSdtOtherFromSdtOther(
                CTs gTsSdtOther, CTsCollection gTssOut, CTs gTsOut, VersionNrType sdtVersionNr,
                bool bForceNewVersion, DescrSortOrderType[] gDescrSortingOrder,
                ref SubTableHolderType[] rgSdtSubTables, ref SubTableKeyType[] rgSdtSubTableKeys,
                ref int riNumSubTables, CTableUid gNewSdtUids)
        {
            SectionHolderType[] rgSdtSections = null;
            if (m_gLogging.IsInLevel(CLogging.LOG_LEVEL_CONTENT_METADATA))
            {
                m_gLogging.DebugLog(CLogging.LOG_LEVEL_CONTENT_METADATA, "Assembling SDT Other From SDT Other");
            }

            // Check in arguments
            if (gTsOut == null)
            {
                if (m_gLogging.IsInLevel(CLogging.LOG_LEVEL_ERRORS))
                {
                    m_gLogging.DebugLog(CLogging.LOG_LEVEL_ERRORS, "AssembleSdtOtherFromSdtOther() Invalid TS");
                }
                throw new TableAssemblingException("AssembleSdtOtherFromSdtOther() Invalid TS");
            }

            {
                // Initialise, will be overwritten later
                rgSdtSections = null;

                SubTableKeyType gSubTableKey = new SubTableKeyType(TableIdConst.Sdt_Other, gTsSdtOther.TsId.m_TsId,
                                                                 gTsSdtOther.OnwId.m_NwId, 0, 1, PidConst.Sdt_Actual);

                ///////////////////////////////////////
                // Check if Sdt Other table is changed 
                ///////////////////////////////////////

                // Check if sectionholders are created . IF not, get the current uids and compare them. (The Uid of a section is always the same).
                // Only create a new section if an update is needed 
                // Recreate a new version if forced to do so


                if (Guid.Empty == gNewSdtUids.GetUid(gSubTableKey))
                {
                    if (m_gSdtOtherUids.GetUid(gSubTableKey) != gTsSdtOther.SdtUid || gTsSdtOther.SdtUid == Guid.Empty || bForceNewVersion)
                    {

                        ////////////////////////////
                        // Check for VersionTable //
                        ////////////////////////////

                        int iVersionNr;
                        if (!sdtVersionNr.IsUndefined)
                        {
                            // Extract from argument
                            iVersionNr = sdtVersionNr.m_VersionNr;
                        }
                        else
                        {
                            // Extract from version table
                            iVersionNr = m_gSdtOthVersions.GetNewVersion(gSubTableKey);
                        }

                        SubTableKeyType gNewSdtSubTableKey = new SubTableKeyType();
                        m_gSdtCreator.CreateSdtOtherSubTable(gTssOut, gTsOut, gTsSdtOther, iVersionNr,
                                                            gDescrSortingOrder, false,
                                                            ref rgSdtSections, ref gNewSdtSubTableKey);

                        SectionHolderType[] rgOldSections = m_gSdtOthVersions.GetCachedSubTable(gSubTableKey);
                        if (m_gSdtOthVersions.CompareSubTables(rgSdtSections, rgOldSections, sdtVersionNr.IsUndefined))
                        {
                            rgSdtSections = new SectionHolderType[0];
                            m_gSdtOthVersions.UndoNewVersion(gSubTableKey);
                        }
                        else
                        {
                            m_gSdtOthVersions.StoreSubTable(gSubTableKey, rgSdtSections);
                        }
                    }
                    else
                    {
                        rgSdtSections = new SectionHolderType[0];
                    }

                    gNewSdtUids.SetUid(gSubTableKey, gTsSdtOther.SdtUid);


                    int iNewNumNitOther = riNumSubTables + 1;
                    if (rgSdtSubTables.Length < iNewNumNitOther)
                    {
                        Array.Resize<SubTableHolderType>(ref rgSdtSubTables, iNewNumNitOther);
                    }
                    rgSdtSubTables[riNumSubTables].m_gSectionHolders = rgSdtSections;

                    int iNewNumSdtOtherKeys = riNumSubTables + 1;
                    if (rgSdtSubTableKeys.Length < iNewNumSdtOtherKeys)
                    {
                        Array.Resize<SubTableKeyType>(ref rgSdtSubTableKeys, iNewNumSdtOtherKeys);
                    }
                    rgSdtSubTableKeys[riNumSubTables] = gSubTableKey;


                    riNumSubTables++;
                }

                return;
            }

        }

        /// <summary>
        /// Assembles the SDT Other from the SDT Other
        /// </summary>
        /// <param name="gTssIn">TSS input collection</param>
        /// <param name="gTsSel">From which TS should the SDT Other be generated</param>
        /// <param name="TsSubsetSel">Subset selection type</param>
        /// <param name="gTssOut">TSS output collection</param>
        /// <param name="gTsOut">Output TS</param>
        /// <param name="sdtVersionNr">SDT version number to use</param>
        /// <param name="bForceNewVersion">Force a new version in the output</param>
        /// <param name="gDescrSortingOrder">Descriptor sorting type</param>
        /// <param name="rgSdtSubTables">SDT subtable holder 0-n</param>
        /// <param name="rgSdtSubTableKeys">SDT subtable keys 0-n</param>
        /// <param name="riNumSubTables">The number of subtables</param>
        private void AssembleSdtOtherFromSdtOther(
                CTsCollection gTssIn, TsSelType gTsSel, TsSubsetSelType TsSubsetSel, CTsCollection gTssOut, CTs gTsOut,
                VersionNrType sdtVersionNr, bool bForceNewVersion, DescrSortOrderType[] gDescrSortingOrder,
                ref SubTableHolderType[] rgSdtSubTables, ref SubTableKeyType[] rgSdtSubTableKeys,
                ref int riNumSubTables, CTableUid gNewSdtUids)
        {
            if (m_gLogging.IsInLevel(CLogging.LOG_LEVEL_CONTENT_METADATA))
            {
                m_gLogging.DebugLog(CLogging.LOG_LEVEL_CONTENT_METADATA, "Assembling Sdt Other from Sdt ");
            }

            // Check in arguments
            if (gTsOut == null)
            {
                if (m_gLogging.IsInLevel(CLogging.LOG_LEVEL_ERRORS))
                {
                    m_gLogging.DebugLog(CLogging.LOG_LEVEL_ERRORS, "AssembleSdtOtherFromSdtOther() Invalid TS ");
                }
                throw new TableAssemblingException("AssembleSdtOtherFromSdtOther() Invalid TS");
            }

            // Search the TS first in the input collection, return empty if not found
            CTs gTsSdtOther = null;
            if (gTssIn != null)
            {
                gTsSdtOther = (CTs)gTssIn.GetTs(gTsSel);
            }
            if (gTsSdtOther != null)
            {
                // Check if assigned ONWID/ TSID
                if ((!gTsSdtOther.AssignedOnwId.IsUndefined) &&
                    (!gTsSdtOther.AssignedTsId.IsUndefined))
                {
                    // Get Sdt Others
                    CTsCollection gSdtOthers = gTsSdtOther.GetOtherTss(TsSubsetSel);
                    if (gSdtOthers.NumTss > 1)
                    {
                        Array.Resize<SubTableHolderType>(ref rgSdtSubTables, gSdtOthers.NumTss + rgSdtSubTables.Length);
                        Array.Resize<SubTableKeyType>(ref rgSdtSubTableKeys, gSdtOthers.NumTss + rgSdtSubTableKeys.Length);
                    }

                    for (int i = 0; i < gSdtOthers.NumTss; i++)
                    {
                        AssembleSdtOtherFromSdtOther(gSdtOthers[i], gTssOut, gTsOut, sdtVersionNr, bForceNewVersion,
                                                     gDescrSortingOrder,
                                                     ref rgSdtSubTables, ref rgSdtSubTableKeys,
                                                     ref riNumSubTables, gNewSdtUids);
                    }

                    return;
                }
                // No ONWID/ TSID assigned
                if (m_gLogging.IsInLevel(1))
                {
                    m_gLogging.DebugLog(1, "AssembleSdtOtherFromSdtOther() Selected TS: " +
                                       gTsSel.ToString() + " not found ");
                }
                m_gLogging.EventLog("AssembleSdtOtherFromSdtOther() Selected TS: " +
                                   gTsSel.ToString() + "  not found");
                return;
            }

            if (m_gLogging.IsInLevel(1))
            {
                m_gLogging.DebugLog(1, "AssembleSdtOtherFromSdtOther() Selected TS: " +
                                   gTsSel.ToString() + " not found ");
            }
            m_gLogging.EventLog("AssembleSdtOtherFromSdtOther() Selected TS: " +
                               gTsSel.ToString() + "  not found");
        }

        private bool CheckSdtActualInfoChange(CTs gTsOut, CTableUid gNewSdtUids)
        {
            if (gTsOut == null)
            {
                return false;
            }

            bool bUidChange = false;
            foreach (CSvc gSvc in gTsOut.TsSvcs)
            {
                SubTableKeyType tKey = new SubTableKeyType(TableIdConst.Sdt_Actual, gSvc.AssignedSvcId.m_SvcId, 1,
                                                         PidConst.Sdt_Actual);
                bUidChange |= (m_gSdtActualUids.GetUid(tKey) != gSvc.SdtUid);
                gNewSdtUids.SetUid(tKey, gSvc.SdtUid);
            }
            return bUidChange;
        }

        /// <summary>
        /// Updates the UIDs in the comp SDT actual
        /// to make it possible to detect if it is 
        /// the same as in a selected input SDT other
        /// before assembling it.
        /// This must be done every time a TS is changed
        /// 
        /// Updates the descriptors at the same time to secure 
        /// that a new version is created at all change
        /// to descriptors
        /// </summary>
        /// <returns>True if service uid or any service descriptor in the service loop was updated</returns>
        public bool UpdateSdtActualInfo(CTsCollection gTssIn, CTs gTsOut)
        {
            if ((gTssIn != null) && (gTsOut != null))
            {
                bool bDirty = false;
                foreach (CSvc gSvc in gTsOut.TsSvcs)
                {
                    SvcIdType iSvcId = gSvc.SvcId;
                    LogTsIdType eLogTsId = ((COrgTs)gSvc).LogTsId;
                    CSvc gInSvc = gTssIn.GetSvc(new LogSvcSelType(eLogTsId, iSvcId));
                    if (gInSvc != null)
                    {
                        if (gInSvc.SdtUid != gSvc.SdtUid)
                        {
                            bDirty = true;
                            gSvc.SdtUid = gInSvc.SdtUid;
                            gSvc.SvcType = gInSvc.SvcType;
                            gSvc.EitPfFlag = gInSvc.EitPfFlag;
                            gSvc.EitSchedFlag = gInSvc.EitSchedFlag;
                            gSvc.RunningStatus = gInSvc.RunningStatus;
                            gSvc.FreeCaMode = gInSvc.FreeCaMode;
                            gSvc.SdtLoopDescrs.CleanDescrs();
                            gSvc.SdtLoopDescrs.AddDescrs(gInSvc.SdtLoopDescrs.DeepCopyDescrs());
                        }
                    }
                }
                return bDirty;
            }
            return false;
        }
        /// <summary>
        /// Assembles the SDT Actual of an output TS as the instructions say (from the composition or from an SDT Other)
        /// </summary>
        /// <param name="gTssIn">TSS input collection</param>
        /// <param name="gTssOut">TSS output collection</param>
        /// <param name="gTsOut">Output TS</param>
        /// <param name="sdtVersionNr">SDT version number to use</param>
        /// <param name="ForceNewAsm">Force a new assembly</param>
        /// <param name="gSdtAsmInstr">Instructions how to generate the SDT</param>
        /// <param name="gDescrSortingOrder">Descriptor sorting type</param>
        /// <param name="rgSdtSubTables">SDT subtable holder 0-n</param>
        /// <param name="rgSdtSubTableKeys">SDT subtable keys 0-n</param>
        public void AssembleSdtActualTable(CTsCollection gTssIn, CTsCollection gTssOut, CTs gTsOut, VersionNrType sdtVersionNr,
                                           ForceNewAsmGenType ForceNewAsm, TableAsmAndGenType gSdtAsmInstr, DescrSortOrderType[] gDescrSortingOrder,
                                           ref SubTableHolderType[] rgSdtSubTables, ref SubTableKeyType[] rgSdtSubTableKeys)
        {
            CTableUid gNewSdtUids = new CTableUid();
            bool bForceNewVersion = ((ForceNewAsm & ForceNewAsmGenType.Assembly) != 0);
            rgSdtSubTables = new SubTableHolderType[0];
            rgSdtSubTableKeys = new SubTableKeyType[0];

            if (gSdtAsmInstr is TableFromTsCompositionType)
            {
                AssembleSdtActualFromComposition(gTssIn, gTssOut, gTsOut, sdtVersionNr, bForceNewVersion, gDescrSortingOrder,
                                                 ref rgSdtSubTables, ref rgSdtSubTableKeys, gNewSdtUids);
            }
            else if (gSdtAsmInstr is SdtActualTableFromSdtOtherType)
            {
                SdtActualTableFromSdtOtherType gFromSdtOther = (SdtActualTableFromSdtOtherType)gSdtAsmInstr;
                AssembleSdtActualFromSdtOther(gTssIn, gFromSdtOther.m_gTsInSel, gFromSdtOther.m_gTsSdtSel, gTssOut, gTsOut, sdtVersionNr,
                                              bForceNewVersion, gDescrSortingOrder, ref rgSdtSubTables, ref rgSdtSubTableKeys, gNewSdtUids);
            }
            m_gSdtActualUids = gNewSdtUids;
        }

        /// <summary>
        /// Assembles the SDT Others of an output TS as the instructions say (per subtable: from an SDT Actual,
        /// from SDT Others or from scratch)
        /// </summary>
        /// <param name="gTssIn">TSS input collection</param>
        /// <param name="gTssOut">TSS output collection</param>
        /// <param name="gTsOut">Output TS</param>
        /// <param name="sdtVersionNr">SDT version number to use</param>
        /// <param name="ForceNewAsm">Force a new assembly</param>
        /// <param name="gSdtAsmInstr">Instructions how to generate the SDT Others</param>
        /// <param name="gDescrSortingOrder">Descriptor sorting type</param>
        /// <param name="rgSdtSubTables">SDT subtable holder 0-n</param>
        /// <param name="rgSdtSubTableKeys">SDT subtable keys 0-n</param>
        public void AssembleSdtOtherTable(CTsCollection gTssIn, CTsCollection gTssOut, CTs gTsOut, VersionNrType sdtVersionNr,
                                          ForceNewAsmGenType ForceNewAsm, TableAsmAndGenType gSdtAsmInstr, DescrSortOrderType[] gDescrSortingOrder,
                                          ref SubTableHolderType[] rgSdtSubTables, ref SubTableKeyType[] rgSdtSubTableKeys)
        {
            CTableUid gNewSdtUids = new CTableUid();
            bool bForceNewVersion = ((ForceNewAsm & ForceNewAsmGenType.Assembly) != 0);
            int iNumSubTables = 0;
            rgSdtSubTables = new SubTableHolderType[0];
            rgSdtSubTableKeys = new SubTableKeyType[0];

            if ((gSdtAsmInstr is SdtOtherTableAsmInstrType) && (((SdtOtherTableAsmInstrType)gSdtAsmInstr).m_gSdtOtherSubTableAsmInstrs != null))
            {
                foreach (SdtOtherSubTableAsmInstrType gSubInstr in ((SdtOtherTableAsmInstrType)gSdtAsmInstr).m_gSdtOtherSubTableAsmInstrs)
                {
                    if (gSubInstr is SdtOtherSubTableFromSdtActualType)
                    {
                        AssembleSdtOtherFromSdtActual(gTssIn, ((SdtOtherSubTableFromSdtActualType)gSubInstr).m_gTsInOutSel, gTssOut, gTsOut,
                                                      sdtVersionNr, bForceNewVersion, gDescrSortingOrder,
                                                      ref rgSdtSubTables, ref rgSdtSubTableKeys, ref iNumSubTables, gNewSdtUids);
                    }
                    else if (gSubInstr is SdtOtherSubTableFromSdtOtherType)
                    {
                        SdtOtherSubTableFromSdtOtherType gFromSdtOther = (SdtOtherSubTableFromSdtOtherType)gSubInstr;
                        AssembleSdtOtherFromSdtOther(gTssIn, gFromSdtOther.m_gTsInSel, gFromSdtOther.m_TsSdtSubset, gTssOut, gTsOut,
                                                     sdtVersionNr, bForceNewVersion, gDescrSortingOrder,
                                                     ref rgSdtSubTables, ref rgSdtSubTableKeys, ref iNumSubTables, gNewSdtUids);
                    }
                    else if (gSubInstr is SdtOtherSubTableFromScratchType)
                    {
                        // The described services in a TS of their own, made anew when the instructions change
                        SdtOtherSubTableFromScratchType gFromScratch = (SdtOtherSubTableFromScratchType)gSubInstr;
                        CTs gTsSdt = new CTs(gFromScratch.m_OnwId, gFromScratch.m_TsId, LogTsIdType.Undefined);
                        gTsSdt.SdtUid = m_SdtCreatedUid;
                        for (int i = 0; (gFromScratch.m_gSvcDescriptions != null) && (i < gFromScratch.m_gSvcDescriptions.Length); i++)
                        {
                            SvcDescriptionType gSvcDescr = (SvcDescriptionType)gFromScratch.m_gSvcDescriptions[i];
                            CSvc gSvc = new CSvc(gFromScratch.m_OnwId, gFromScratch.m_TsId, LogTsIdType.Undefined, gSvcDescr.m_SvcId);
                            gSvc.EitSchedFlag = gSvcDescr.m_EitSchedFlag;
                            gSvc.EitPfFlag = gSvcDescr.m_EitPfFlag;
                            gSvc.RunningStatus = gSvcDescr.m_RunningStatus;
                            gSvc.FreeCaMode = gSvcDescr.m_FreeCaMode;
                            gSvc.SdtLoopDescrs.AddDescrs(m_gExtTableAssembler.CreateDescrs(gSvcDescr.m_gSvcDescrs));
                            gTsSdt.TsSvcs.AddSvc(gSvc);
                        }
                        AssembleSdtOtherFromSdtOther(gTsSdt, gTssOut, gTsOut, sdtVersionNr, bForceNewVersion, gDescrSortingOrder,
                                                     ref rgSdtSubTables, ref rgSdtSubTableKeys, ref iNumSubTables, gNewSdtUids);
                    }
                }
            }
            Array.Resize(ref rgSdtSubTables, iNumSubTables);
            Array.Resize(ref rgSdtSubTableKeys, iNumSubTables);
            m_gSdtOtherUids = gNewSdtUids;
        }
    }
}
