using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Logger;
using GarleRio.Mux.CommonTypes;
using DescriptorUtils;
using MultiplexConfig;
using TableCreators;
using TableDefinitions;

namespace TableAssembler
{
    public partial class CEitAssembler
    {
        #region Private members

        //
        // Logging object
        //
        private CLogging m_gLogging;

        //
        // Descriptor tools
        //
        private CDescriptorUtils m_gDescriptorUtils;

        //
        // Extended event table builder
        //
        private CExtTableAssembler m_gExtTableAssembler;

        //
        // EIT subtable creator object
        //
        private CEitCreator m_gEitCreator;

        //
        // Version management objects
        //
        private CTableVersion   m_gEitPfActVersions;
        private CTableVersion   m_gEitSchedActVersions;
        private CTableVersion[] m_gEitSchedAct0_15Versions;
        private CTableVersion   m_gEitPfOthVersions;
        private CTableVersion   m_gEitSchedOthVersions;
        private CTableVersion[] m_gEitSchedOth0_15Versions;

        //
        // Last added EIT UIDs for this TS
        //
        private CTableUid   m_gEitPfActualUids;
        private CTableUid   m_gEitSchedActualUids;
        private CTableUid[] m_gEitSchedActual0_15Uids;
        private CTableUid   m_gEitPfOtherUids;
        private CTableUid   m_gEitSchedOtherUids;
        private CTableUid[] m_gEitSchedOther0_15Uids;

        //
        // Empty eit UID
        //
        private Guid m_EmptyEitUid;

        //
        // From scratch eit UID
        //
        private Guid m_FromScratchEitUid;

        #endregion

        #region Public methods

        /// <summary>
        /// Constructor using <paramref name="iLogLevel"/> for logging level and two logging handlers
        /// </summary>
        /// <param name="gEventLogHandler"> Event log handler object </param>
        /// <param name="gDebugLogHandler"> Debug log handler object </param>
        /// <param name="iLogLevel"> Logging of debug messages of level <paramref name="iLogLevel"/> and below enabled </param>
        public CEitAssembler(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            //
            // Create logging instance
            //
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);

            //
            // Create descriptor utilities instance
            //
            m_gDescriptorUtils = new CDescriptorUtils(gEventLogHandler, gDebugLogHandler, iLogLevel);

            //
            // Create extended event table assembler
            //
            m_gExtTableAssembler = new CExtTableAssembler(gEventLogHandler, gDebugLogHandler, iLogLevel);

            //
            // EIT subtable creator object
            //
            m_gEitCreator = new CEitCreator(gEventLogHandler, gDebugLogHandler, iLogLevel);

            #region UID and Version management objects

            //
            // Create EIT version management objects
            //
            m_gEitPfActVersions = new CTableVersion();
            m_gEitSchedActVersions = new CTableVersion();
            m_gEitSchedAct0_15Versions = new CTableVersion[16];
            for (int i=0; i<m_gEitSchedAct0_15Versions.Length; i++)
                m_gEitSchedAct0_15Versions[i] = new CTableVersion();
            m_gEitPfOthVersions = new CTableVersion();
            m_gEitSchedOthVersions = new CTableVersion();
            m_gEitSchedOth0_15Versions = new CTableVersion[16];
            for (int i = 0; i < m_gEitSchedOth0_15Versions.Length; i++)
                m_gEitSchedOth0_15Versions[i] = new CTableVersion();

            //
            // Create EIT UID management objects
            //
            m_gEitPfActualUids = new CTableUid();
            m_gEitSchedActualUids = new CTableUid();
            m_gEitSchedActual0_15Uids = new CTableUid[16];
            for (int i = 0; i < m_gEitSchedActual0_15Uids.Length; i++)
                m_gEitSchedActual0_15Uids[i] = new CTableUid();
            m_gEitPfOtherUids = new CTableUid();
            m_gEitSchedOtherUids = new CTableUid();
            m_gEitSchedOther0_15Uids = new CTableUid[16];
            for (int i = 0; i < m_gEitSchedOther0_15Uids.Length; i++)
                m_gEitSchedOther0_15Uids[i] = new CTableUid();

            #endregion

            #region Empty EIT UID

            //
            // Empty EIT UID
            //
            m_EmptyEitUid = Guid.NewGuid();

            //
            // From scratch EIT UID
            //
            m_FromScratchEitUid = Guid.NewGuid();

            #endregion

            //
            // Make sure 'this' cannot be collected
            //
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Constructor using standard event and debug logging handlers and without debug logging
        /// </summary>
        public CEitAssembler()
        {
            //
            // Create logging instance
            //
            m_gLogging = new CLogging();

            //
            // Create descriptor utilities instance
            //
            m_gDescriptorUtils = new CDescriptorUtils();

            //
            // Create extended event table assembler
            //
            m_gExtTableAssembler = new CExtTableAssembler();

            //
            // EIT subtable creator object
            //
            m_gEitCreator = new CEitCreator();

            #region UID and Version management objects

            //
            // Create EIT version management objects
            //
            m_gEitPfActVersions = new CTableVersion();
            m_gEitSchedActVersions = new CTableVersion();
            m_gEitSchedAct0_15Versions = new CTableVersion[16];
            for (int i = 0; i < m_gEitSchedAct0_15Versions.Length; i++)
                m_gEitSchedAct0_15Versions[i] = new CTableVersion();
            m_gEitPfOthVersions = new CTableVersion();
            m_gEitSchedOthVersions = new CTableVersion();
            m_gEitSchedOth0_15Versions = new CTableVersion[16];
            for (int i = 0; i < m_gEitSchedOth0_15Versions.Length; i++)
                m_gEitSchedOth0_15Versions[i] = new CTableVersion();

            //
            // Create EIT UID management objects
            //
            m_gEitPfActualUids = new CTableUid();
            m_gEitSchedActualUids = new CTableUid();
            m_gEitSchedActual0_15Uids = new CTableUid[16];
            for (int i = 0; i < m_gEitSchedActual0_15Uids.Length; i++)
                m_gEitSchedActual0_15Uids[i] = new CTableUid();
            m_gEitPfOtherUids = new CTableUid();
            m_gEitSchedOtherUids = new CTableUid();
            m_gEitSchedOther0_15Uids = new CTableUid[16];
            for (int i = 0; i < m_gEitSchedOther0_15Uids.Length; i++)
                m_gEitSchedOther0_15Uids[i] = new CTableUid();

            #endregion

            #region Empty EIT UID

            //
            // Empty EIT UID
            //
            m_EmptyEitUid = Guid.NewGuid();

            //
            // From scratch EIT UID
            //
            m_FromScratchEitUid = Guid.NewGuid();

            #endregion            

            //
            // Make sure 'this' cannot be collected
            //
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Set a new logging level
        /// </summary>
        /// <param name="iLogLevel"> New logging level </param>
        public void SetLogLevel(int iLogLevel)
        {
            //
            // Set logging level 
            //
            m_gLogging.SetLogLevel(iLogLevel);
            m_gDescriptorUtils.SetLogLevel(iLogLevel);
            m_gExtTableAssembler.SetLogLevel(iLogLevel);

            //
            // Make sure 'this' cannot be collected
            //
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Assemble the EIT present/following (actual) sub tables for a service
        /// </summary>
        /// <param name="gTssIn"> Input services from service provider module </param>
        /// <param name="gTssOut"> All output services, needed to determine service type etc. </param>
        /// <param name="gTsOut"> TS needed to determine if sections from EIT schedule have to be transfered </param>
        /// <param name="eitVersionNr">Version number to use if not undefined</param>
        /// <param name="ForceNewAsm"> Flag indicating whether or not the EITs have to be regenerated </param>
        /// <param name="gEitAsmInstr"> Instructions how to generate the EITs </param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="rgEitSubTable"> EIT subtables </param>
        /// <param name="rgEitTableKey"> All corresponding EIT keys </param>
        public void AssembleEitPfActualTable(CTsCollection gTssIn, CTsCollection gTssOut, CTs gTsOut, VersionNrType eitVersionNr, ForceNewAsmGenType ForceNewAsm, TableAsmAndGenType gEitAsmInstr, DescrSortOrderType[] gDescrSorting, TimeSpan UtcOffset, ref SubTableHolderType[] rgEitSubTable, ref SubTableKeyType[] rgEitTableKey)
        {
            //
            // Assemble EIT present/following (actual) table
            //
            AssembleEitActualTable(gTssIn, gTssOut, gTsOut, true, eitVersionNr, ForceNewAsm, gEitAsmInstr, gDescrSorting, UtcOffset, ref rgEitSubTable, ref rgEitTableKey);
        }

        /// <summary>
        /// Assemble the EIT schedule (actual) sub tables for a service
        /// </summary>
        /// <param name="gTssIn"> Input services from service provider module </param>
        /// <param name="gTssOut"> All output services, needed to determine service type etc. </param>
        /// <param name="gTsOut"> TS needed to determine if sections from EIT schedule have to be transfered </param>
        /// <param name="eitVersionNr">Version number to use if not undefined</param>
        /// <param name="ForceNewAsm"> Flag indicating whether or not the EITs have to be regenerated </param>
        /// <param name="gEitAsmInstr"> Instructions how to generate the EITs </param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="rgEitSubTable"> EIT subtables </param>
        /// <param name="rgEitTableKey"> All corresponding EIT keys </param>
        public void AssembleEitSchedActualTable(CTsCollection gTssIn, CTsCollection gTssOut, CTs gTsOut, VersionNrType eitVersionNr, ForceNewAsmGenType ForceNewAsm, TableAsmAndGenType gEitAsmInstr, DescrSortOrderType[] gDescrSorting, TimeSpan UtcOffset, ref SubTableHolderType[] rgEitSubTable, ref SubTableKeyType[] rgEitTableKey)
        {
            //
            // Assemble EIT schedule (actual) table
            //
            AssembleEitActualTable(gTssIn, gTssOut, gTsOut, false, eitVersionNr, ForceNewAsm, gEitAsmInstr, gDescrSorting, UtcOffset, ref rgEitSubTable, ref rgEitTableKey);
        }

        /// <summary>
        /// Create EIT actual sub tables for a service
        /// </summary>
        /// <param name="gTssOut"> Collection of output TSs (used to select which sections should be transfered) </param>
        /// <param name="gTsOut"> TS that is multiplexed (used  </param>
        /// <param name="gSvcOut"> Service for which to create the EIT sub tables </param>
        /// <param name="CurrentTime"> Current UTC time (used for EIT Schedule) </param>
        /// <param name="bPresentFollowing"> Generate EIT Present and Following (true) or EIT Schedule (false) </param>
        /// <param name="bForceNewVersion"> Regenerate new sub table </param>
        /// <param name="iMaxNrOfSegments"> Only relevant for EIT Schedule. Maximum number of segments at current time. </param>
        /// <param name="bFilterPfEvents"> Only relevant for EIT Present/Following. True if LTOT is used. </param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="riNumSubTables"> In: Number of sub tables currently active  Out: Number of sub tables after creation </param>
        /// <param name="rgEitSubTables"> In: Pointer to existing sub tables  Out: Newly created sub-tables  </param>
        /// <param name="rgEitSubTableKeys"> Unique identifier for subtables </param>
        private void CreateEitActualSubTables(CTsCollection gTssOut,     CTs gTsOut, CSvc gSvcOut, CSvc gSvcEit, DateTime CurrentUtcTime, TimeSpan UtcOffset,
                                              [MarshalAs(UnmanagedType.U1)] bool bPresentFollowing, VersionNrType eitVersionNr, 
                                              [MarshalAs(UnmanagedType.U1)] bool bForceNewVersion,
                                              int iMaxNrOfSegments, 
                                              [MarshalAs(UnmanagedType.U1)] bool bFilterPfEvents,
                                              DescrSortOrderType[] gDescrSorting,
                                              [MarshalAs(UnmanagedType.U1)]bool bAttrRelocation,
                                              ref Int32 riNumSubTables, ref SubTableHolderType[] rgEitSubTables, ref SubTableKeyType[] rgEitSubTableKeys, CTableUid gNewEitUids)
        {
            //
            // Skip if this EIT type is off
            //
            if (bPresentFollowing)
            {
                //
                // Create EIT PF
                //
                CreateEitPfActualSubTables(gTssOut, gTsOut, gSvcOut, gSvcEit, CurrentUtcTime, UtcOffset,  eitVersionNr, bForceNewVersion, iMaxNrOfSegments, bFilterPfEvents, gDescrSorting, bAttrRelocation, ref riNumSubTables, ref rgEitSubTables, ref rgEitSubTableKeys, gNewEitUids);
            }
            else // EIT schedule
            {
                //
                // Create EIT Schedule
                //
                CreateEitSchedActualSubTables(gTssOut, gTsOut, gSvcOut, gSvcEit, CurrentUtcTime, UtcOffset, eitVersionNr, bForceNewVersion, iMaxNrOfSegments, bFilterPfEvents, gDescrSorting, bAttrRelocation, ref riNumSubTables, ref rgEitSubTables, ref rgEitSubTableKeys, gNewEitUids);
            }
        }

        /// <summary>
        /// Create EIT present/following actual sub tables for a service
        /// </summary>
        /// <param name="gTssOut"> Collection of output TSs (used to select which sections should be transfered) </param>
        /// <param name="gTsOut"> TS that is multiplexed (used  </param>
        /// <param name="gSvcOut"> Service for which to create the EIT sub tables </param>
        /// <param name="CurrentTime"> Current UTC time (used for EIT Schedule) </param>
        /// <param name="bForceNewVersion"> Regenerate new sub table </param>
        /// <param name="iMaxNrOfSegments"> Only relevant for EIT Schedule. Maximum number of segments at current time. </param>
        /// <param name="bFilterPfEvents"> Only relevant for EIT Present/Following. True if LTOT is used. </param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="riNumSubTables"> In: Number of sub tables currently active  Out: Number of sub tables after creation </param>
        /// <param name="rgEitSubTables"> In: Pointer to existing sub tables  Out: Newly created sub-tables  </param>
        /// <param name="rgEitSubTableKeys"> Unique identifier for subtables </param>
        private void CreateEitPfActualSubTables(CTsCollection gTssOut,     CTs gTsOut, CSvc gSvcOut, CSvc gSvcEit, DateTime CurrentUtcTime, TimeSpan UtcOffset,
                                                VersionNrType eitVersionNr,
                                                [MarshalAs(UnmanagedType.U1)] bool bForceNewVersion,
                                                int iMaxNrOfSegments, 
                                                [MarshalAs(UnmanagedType.U1)] bool bFilterPfEvents,
                                                DescrSortOrderType[] gDescrSorting,
                                                [MarshalAs(UnmanagedType.U1)] bool bAttrRelocation,
                                                ref Int32 riNumSubTables, ref SubTableHolderType[] rgEitSubTables, ref SubTableKeyType[] rgEitSubTableKeys, CTableUid gNewEitUids)
        {
            
            SubTableKeyType key = new SubTableKeyType(78, gSvcEit.AssignedSvcId.m_SvcId, 1, 18);

            SectionHolderType[] gSections = null;

            //
            // Get new uuid  
            //
            Guid eitUid = gNewEitUids.GetUid(key);
            if (Guid.Empty == eitUid)
            {
                //
                // Get a new uuid  
                //
                eitUid = m_gEitPfActualUids.GetUid(key);
                Guid newUid = gSvcEit.EitPfUid;
                if (newUid == Guid.Empty)
                    newUid = m_EmptyEitUid;

                if ((eitUid == newUid) && (bForceNewVersion == false))
                {
                    //
                    // In case no new version has to be created for this table, set the subtable sections to
                    // nothing to indicate no update to be sent
                    gSections = new SectionHolderType[0];
                }
                else
                {
                    //
                    // Get new version number that will be used if a new section will be created
                    //
                    int newVersionNumber;

                    if (!eitVersionNr.IsUndefined)
                        newVersionNumber = eitVersionNr.m_VersionNr;
                    else
                        newVersionNumber = m_gEitPfActVersions.GetNewVersion(key);


                    //
                    // In the end, the last section number will be used to
                    // calculate the CRC of the sections.
                    //
                    SubTableKeyType gLastKey = new SubTableKeyType();

                    //
                    // Create the new 'present' subtable.
                    //
                    m_gEitCreator.CreateEitPfActualSubTable(gTssOut, gTsOut, gSvcOut, gSvcEit, CurrentUtcTime, UtcOffset, 
                                                            bFilterPfEvents, newVersionNumber,
                                                            gDescrSorting,
                                                            bAttrRelocation,
                                                            ref gSections, ref gLastKey);

                    //
                    // Compare new subtable with cached one
                    //
                    SectionHolderType[] gCachedSubTable = m_gEitPfActVersions.GetCachedSubTable(key);
                    Boolean bVersionIsUndefined = eitVersionNr.IsUndefined;
                    if (m_gEitPfActVersions.CompareSubTables(gSections, gCachedSubTable, bVersionIsUndefined))
                    {
                        //
                        // If the tables are same, send SI_TAB with no sections.
                        gSections = new SectionHolderType[0];

                        //
                        // Undo creating new sub table, return to previous version number
                        //
                        m_gEitPfActVersions.UndoNewVersion(key);
                    }
                    else //no check will be performed if bVersionIsUndefined is true
                    {
                        //
                        // Store new subtable
                        //
                        m_gEitPfActVersions.StoreSubTable(key, gSections);
                    }
                }

                //
                // Update UIDs
                //
                gNewEitUids.SetUid(key, newUid);

                //
                // Store sub table
                //
                int iNumSubTables = (int)riNumSubTables + 1;
                if (rgEitSubTables.Length < iNumSubTables)
                    Array.Resize(ref rgEitSubTables, iNumSubTables);

                rgEitSubTables[riNumSubTables].m_gSectionHolders = gSections;

                //
                // Store subtable key
                //
                iNumSubTables = (int)riNumSubTables + 1;

                if (rgEitSubTableKeys.Length < iNumSubTables)
                    Array.Resize(ref rgEitSubTableKeys, iNumSubTables);

                rgEitSubTableKeys[riNumSubTables] = key;

                //
                // Increase number of sub tables counter
                //
                riNumSubTables += 1;
            }

            //
            // Make sure 'this' cannot be collected
            //
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Create the EIT schedule subtables for a service
        /// </summary>
        /// <param name="gTssOut"> Collection of output TSs (used to select which sections should be transfered) </param>
        /// <param name="gTsOut"> TS that is multiplexed (used  </param>
        /// <param name="gSvcOut"> Service for which to create the EIT sub tables </param>
        /// <param name="CurrentTime"> Current UTC time (used for EIT Schedule) </param>
        /// <param name="bForceNewVersion"> Regenerate new sub table </param>
        /// <param name="iMaxNrOfSegments"> Only relevant for EIT Schedule. Maximum number of segments at current time. </param>
        /// <param name="bFilterPfEvents"> Only relevant for EIT Present/Following. True if LTOT is used. </param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="riNumSubTables"> In: Number of sub tables currently active  Out: Number of sub tables after creation </param>
        /// <param name="rgEitSubTables"> In: Pointer to existing sub tables  Out: Newly created sub-tables  </param>
        /// <param name="rgEitSubTableKeys"> Unique identifier for subtables </param>
        private void CreateEitSchedActualSubTables(CTsCollection gTssOut,     CTs gTsOut, CSvc gSvcOut, CSvc gSvcEit, DateTime CurrentUtcTime, TimeSpan UtcOffset,
                                                   VersionNrType eitVersionNr, 
                                                   [MarshalAs(UnmanagedType.U1)] bool bForceNewVersion,
                                                   int iMaxNrOfSegments,
                                                   [MarshalAs(UnmanagedType.U1)] bool bFilterPfEvents,
                                                   DescrSortOrderType[] gDescrSorting,
                                                   [MarshalAs(UnmanagedType.U1)] bool bAttrRelocation,
                                                   ref Int32 riNumSubTables, ref SubTableHolderType[] rgEitSubTables, ref SubTableKeyType[] rgEitSubTableKeys, CTableUid gNewEitUids)
        {
            SubTableKeyType key;
            int i = 0;
            int iMaxNumEitSegments = int.MaxValue;
            bool bFinished = false;
            SectionHolderType[] gSections = null;

            while (bFinished || i <= iMaxNumEitSegments)
            {
                key = new SubTableKeyType(80 + i, gSvcEit.AssignedSvcId.m_SvcId, 1, 18);

                //
                // Get new uuid  
                //
                Guid eitUid = gNewEitUids.GetUid(key);

                if (Guid.Empty == eitUid)
                {
                    //
                    // Get a new uuid  
                    //
                    eitUid = m_gEitSchedActualUids.GetUid(key);            
                    Guid newUid = gSvcEit.EitSchedUid;
                    if (newUid == Guid.Empty)
                        newUid = m_EmptyEitUid;

                    if ((eitUid == newUid) && (bForceNewVersion == false))
                    {
                        //
                        // In case no new version has to be created for this table, set the subtable sections to
                        // nothing to indicate no update to be sent
                        //
                        gSections = new SectionHolderType[0];

                        //
                        // Set indication that all other segment don't have to be updated
                        //
                        bFinished = true;
                        iMaxNumEitSegments = 15;
                    }
                    else
                    {
                        if (bFinished == false)
                        {
                            //
                            // Get version manager for current 4-day period
                            //
                            CTableVersion gEitSchedActualVersions = m_gEitSchedActVersions;

                            //
                            // Get new version number that will be used if a new section will be created
                            //
                            int newVersionNumber;
                            if (!eitVersionNr.IsUndefined)
                                newVersionNumber = eitVersionNr.m_VersionNr;
                            else
                                newVersionNumber = gEitSchedActualVersions.GetNewVersion(key);

                            //
                            // Create the EIT sub tables
                            //
                            SubTableKeyType gLastKey = new SubTableKeyType();
                            m_gEitCreator.CreateEitSchedActualSubTable(gTssOut, gTsOut, gSvcOut, gSvcEit, CurrentUtcTime, UtcOffset, iMaxNrOfSegments,
                                                                       i, ref iMaxNumEitSegments, newVersionNumber,
                                                                       gDescrSorting,
                                                                       bAttrRelocation,
                                                                       ref gSections, ref gLastKey);

                            //
                            // Compare new subtable with cached one
                            //
                            SectionHolderType[] gCachedSubTable = gEitSchedActualVersions.GetCachedSubTable(key);
                            Boolean bVersionIsUndefined = eitVersionNr.IsUndefined;
                            if (gEitSchedActualVersions.CompareSubTables(gSections, gCachedSubTable, bVersionIsUndefined))
                            {
                                //
                                // If the tables are same, send SI_TAB with no sections.
                                gSections = new SectionHolderType[0];

                                //
                                // Undo creating new sub table, return to previous version number
                                gEitSchedActualVersions.UndoNewVersion(key);
                            }
                            else
                            {
                                //
                                // Store new subtable
                                //
                                gEitSchedActualVersions.StoreSubTable(key, gSections);
                            }
                        }
                        else
                            break;
                    }

                    //
                    // Update UIDs
                    //
                    gNewEitUids.SetUid(key, newUid);

                    //
                    // Store sub table
                    //
                    int iNumSubTables = (int)riNumSubTables + 1;
                    if (rgEitSubTables.Length < iNumSubTables)
                        Array.Resize(ref rgEitSubTables, iNumSubTables);

                    rgEitSubTables[riNumSubTables].m_gSectionHolders = gSections;

                    //
                    // Store subtable key
                    //
                    iNumSubTables = (int)riNumSubTables + 1;
                    if (rgEitSubTableKeys.Length < iNumSubTables)
                        Array.Resize(ref rgEitSubTableKeys, iNumSubTables);

                    rgEitSubTableKeys[riNumSubTables] = key;

                    //
                    // Increase number of sub tables counter
                    //
                    riNumSubTables += 1;
                }
                else
                {
                    int iLogSvcId = (int)gSvcEit.AssignedSvcId.m_SvcId;

                    //
                    // Table already created -> log event because this should not happen
                    //

                    m_gLogging.EventLog("EIT-Actual schedule subtable already created ( Service ID:"+ iLogSvcId + " )");
                    break;
                }
                i += 1;
            }

            //
            // Make sure 'this' cannot be collected
            //
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Assemble the EIT present/following (other) sub tables for a service
        /// </summary>
        /// <param name="gTssIn"> Input services from service provider module </param>
        /// <param name="gTssActual"> Input services from service provider module </param>
        /// <param name="gTssOut"> All output services, needed to determine service type etc. </param>
        /// <param name="gTsOut"> TS needed to determine if sections from EIT schedule have to be transfered </param>
        /// <param name="eitVersionNr">Version number to use if not undefined</param>
        /// <param name="ForceNewAsm"> Flag indicating whether or not the EITs have to be regenerated </param>
        /// <param name="gEitAsmInstr"> Instructions how to generate the EITs </param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="rgEitSubTable"> EIT subtables </param>
        /// <param name="rgEitTableKey"> All corresponding EIT keys </param>
        public void AssembleEitPfOtherTable(CTsCollection gTssIn, CTsCollection gTssActuals, CTsCollection gTssOut, CTs gTsOut, VersionNrType eitVersionNr, ForceNewAsmGenType ForceNewAsm, TableAsmAndGenType gEitAsmInstr, DescrSortOrderType[] gDescrSorting, TimeSpan UtcOffset, ref SubTableHolderType[] rgEitSubTable, ref SubTableKeyType[] rgEitTableKey)
        {
            //
            // Assemble EIT present/following (other) table
            //
            AssembleEitOtherTable(gTssIn, gTssActuals, gTssOut, gTsOut, true, eitVersionNr, ForceNewAsm, gEitAsmInstr, gDescrSorting, UtcOffset, ref rgEitSubTable, ref rgEitTableKey);
        }

        /// <summary>
        /// Assemble the EIT schedule (other) sub tables for a service
        /// </summary>
        /// <param name="gTssIn"> Input services from service provider module </param>
        /// <param name="gTssActual"> Input services from service provider module </param>
        /// <param name="gTssOut"> All output services, needed to determine service type etc. </param>
        /// <param name="gTsOut"> TS needed to determine if sections from EIT schedule have to be transfered </param>
        /// <param name="eitVersionNr">Version number to use if not undefined</param>
        /// <param name="ForceNewAsm"> Flag indicating whether or not the EITs have to be regenerated </param>
        /// <param name="gEitAsmInstr"> Instructions how to generate the EITs </param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="rgEitSubTable"> EIT subtables </param>
        /// <param name="rgEitTableKey"> All corresponding EIT keys </param>
        public void AssembleEitSchedOtherTable(CTsCollection gTssIn, CTsCollection gTssActuals, CTsCollection gTssOut, CTs gTsOut, VersionNrType eitVersionNr, ForceNewAsmGenType ForceNewAsm, TableAsmAndGenType gEitAsmInstr, DescrSortOrderType[] gDescrSorting, TimeSpan UtcOffset, ref SubTableHolderType[] rgEitSubTable, ref SubTableKeyType[] rgEitTableKey)
        {
            //
            // Assemble EIT schedule (other) table
            //
            AssembleEitOtherTable(gTssIn, gTssActuals, gTssOut, gTsOut, false, eitVersionNr, ForceNewAsm, gEitAsmInstr, gDescrSorting, UtcOffset, ref rgEitSubTable, ref rgEitTableKey);
        }

        /// <summary>
        /// Create EIT other sub tables for a service
        /// </summary>
        /// <param name="gTssOut"> Collection of output TSs (used to select which sections should be transfered) </param>
        /// <param name="gTsOut"> TS that is multiplexed (used  </param>
        /// <param name="gSvcOut"> Service for which to create the EIT sub tables </param>
        /// <param name="CurrentTime"> Current UTC time (used for EIT Schedule) </param>
        /// <param name="bPresentFollowing"> Generate EIT Present and Following (true) or EIT Schedule (false) </param>
        /// <param name="bForceNewVersion"> Regenerate new sub table </param>
        /// <param name="iMaxNrOfSegments"> Only relevant for EIT Schedule. Maximum number of segments at current time. </param>
        /// <param name="bFilterPfEvents"> Only relevant for EIT Present/Following. True if LTOT is used. </param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="riNumSubTables"> In: Number of sub tables currently active  Out: Number of sub tables after creation </param>
        /// <param name="rgEitSubTables"> In: Pointer to existing sub tables  Out: Newly created sub-tables  </param>
        /// <param name="rgEitSubTableKeys"> Unique identifier for subtables </param>
        private void CreateEitOtherSubTables(CTsCollection gTssOut, CTs gTsOut, CSvc gSvcOut, CSvc gSvcEit, DateTime CurrentUtcTime, TimeSpan UtcOffset,
                                             [MarshalAs(UnmanagedType.U1)] bool bPresentFollowing, VersionNrType eitVersionNr, 
                                             [MarshalAs(UnmanagedType.U1)] bool bForceNewVersion,
                                             int iMaxNrOfSegments, [MarshalAs(UnmanagedType.U1)] bool bFilterPfEvents,
                                             DescrSortOrderType[] gDescrSorting,
                                             [MarshalAs(UnmanagedType.U1)] bool bAttrRelocation,
                                             ref Int32 riNumSubTables, ref SubTableHolderType[] rgEitSubTables, ref SubTableKeyType[] rgEitSubTableKeys, CTableUid gNewEitUids)
        {
            //
            // Skip if this EIT type is off
            //
            if (bPresentFollowing)
            {
                //
                // Create the EIT sub tables
                //
                CreateEitPfOtherSubTables(gTssOut, gTsOut, gSvcOut, gSvcEit, CurrentUtcTime, UtcOffset, eitVersionNr, bForceNewVersion, iMaxNrOfSegments, bFilterPfEvents, gDescrSorting, bAttrRelocation, ref riNumSubTables, ref rgEitSubTables, ref rgEitSubTableKeys, gNewEitUids);
            }
            else // EIT schedule
            {
                //
                // Create the EIT sub tables
                //
                CreateEitSchedOtherSubTables(gTssOut, gTsOut, gSvcOut, gSvcEit, CurrentUtcTime, UtcOffset, eitVersionNr, bForceNewVersion, iMaxNrOfSegments, bFilterPfEvents, gDescrSorting, bAttrRelocation, ref riNumSubTables, ref rgEitSubTables, ref rgEitSubTableKeys, gNewEitUids);
            }
        }

        /// <summary>
        /// Create EIT present/following other sub tables for a service
        /// </summary>
        /// <param name="gTssOut"> Collection of output TSs (used to select which sections should be transfered) </param>
        /// <param name="gTsOut"> TS that is multiplexed (used  </param>
        /// <param name="gSvcOut"> Service for which to create the EIT sub tables </param>
        /// <param name="CurrentTime"> Current UTC time (used for EIT Schedule) </param>
        /// <param name="bForceNewVersion"> Regenerate new sub table </param>
        /// <param name="iMaxNrOfSegments"> Only relevant for EIT Schedule. Maximum number of segments at current time. </param>
        /// <param name="bFilterPfEvents"> Only relevant for EIT Present/Following. True if LTOT is used. </param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="riNumSubTables"> In: Number of sub tables currently active  Out: Number of sub tables after creation </param>
        /// <param name="rgEitSubTables"> In: Pointer to existing sub tables  Out: Newly created sub-tables  </param>
        /// <param name="rgEitSubTableKeys"> Unique identifier for subtables </param>
        private void CreateEitPfOtherSubTables(CTsCollection gTssOut, CTs gTsOut, CSvc gSvcOut, CSvc gSvcEit, DateTime CurrentUtcTime, TimeSpan UtcOffset,
                                               VersionNrType eitVersionNr,
                                               [MarshalAs(UnmanagedType.U1)] bool bForceNewVersion,
                                               int iMaxNrOfSegments, [MarshalAs(UnmanagedType.U1)] bool bFilterPfEvents,
                                               DescrSortOrderType[] gDescrSorting,
                                               [MarshalAs(UnmanagedType.U1)] bool bAttrRelocation,
                                               ref Int32 riNumSubTables, ref SubTableHolderType[] rgEitSubTables, ref SubTableKeyType[] rgEitSubTableKeys, CTableUid gNewEitUids)
        {
            SubTableKeyType key = new SubTableKeyType(79, gSvcEit.AssignedSvcId.m_SvcId, gSvcEit.AssignedTsId.m_TsId, gSvcEit.AssignedOnwId.m_NwId, 1, 18);

            //
            // Get UID of last EIT that was added for this TS
            //
            Guid lastEitUid = m_gEitPfOtherUids.GetUid(key);

            //
            // Check if trying to use the default eit UID
            //
            Guid newUid = gSvcEit.EitPfUid;
            if (newUid == Guid.Empty)
            {
                //
                // Keep 'this' alive
                //
                GC.KeepAlive(this);

                //
                // Stop Processing
                //
                return;
            }

            //
            // Check for Eit sub Table in the update set
            //
            Guid eitUid = gNewEitUids.GetUid(key);
            if (Guid.Empty != eitUid)
            {
                //
                // Keep 'this' alive
                //
                GC.KeepAlive(this);

                //
                // Stop Processing
                //
                return;
            }

            SectionHolderType[] gSections = null;
            //
            // Check if a new section has to be created
            //
            if ((lastEitUid == newUid) && (bForceNewVersion == false))
            {
                //
                // In case no new version has to be created for this table, set the subtable sections to
                // nothing to indicate no update to be sent
                //
                gSections = new SectionHolderType[0];
            }
            else
            {
                //
                // Get new version number that will be used if a new section will be created
                //
                int newVersionNumber;
                if (!eitVersionNr.IsUndefined)
                    newVersionNumber = eitVersionNr.m_VersionNr;
                else
                    newVersionNumber = m_gEitPfOthVersions.GetNewVersion(key);

                //
                // In the end, the last section number will be used to
                // calculate the CRC of the sections.
                //
                SubTableKeyType gLastKey = new SubTableKeyType();

                //
                // Create the new 'present' subtable.
                //
                m_gEitCreator.CreateEitPfOtherSubTable(gTssOut, gTsOut, gSvcOut, gSvcEit, CurrentUtcTime, UtcOffset, 
                                                       bFilterPfEvents, newVersionNumber,
                                                       gDescrSorting,
                                                       bAttrRelocation,
                                                       ref gSections, ref gLastKey);

                //
                // Compare new subtable with cached one
                //
                SectionHolderType[] gCachedSubTable = m_gEitPfOthVersions.GetCachedSubTable(key);
                Boolean bVersionIsUndefined = eitVersionNr.IsUndefined;
                if (m_gEitPfOthVersions.CompareSubTables(gSections, gCachedSubTable, bVersionIsUndefined))
                {
                    //
                    // If the tables are same, send SI_TAB with no sections.
                    gSections = new SectionHolderType[0];

                    //
                    // Undo creating new sub table, return to previous version number
                    //
                    m_gEitPfOthVersions.UndoNewVersion(key);
                }
                else
                {
                    //
                    // Store new subtable
                    //
                    m_gEitPfOthVersions.StoreSubTable(key, gSections);
                }
            }
            //
            // Update UIDs
            //
            gNewEitUids.SetUid(key, newUid);

            //
            // Store sub table
            //
            int numSubTables1 = (int)(riNumSubTables + 1);
            if (rgEitSubTables.Length < numSubTables1)
                Array.Resize(ref rgEitSubTables, numSubTables1);

            rgEitSubTables[riNumSubTables].m_gSectionHolders = gSections;


            //
            // Store subtable key
            //
            int numSubTables2 = (int)(riNumSubTables + 1);
            if (rgEitSubTableKeys.Length < numSubTables2)
                Array.Resize(ref rgEitSubTableKeys, numSubTables2);

            rgEitSubTableKeys[riNumSubTables] = key;

            //
            // Increase number of sub tables counter
            //
            riNumSubTables += 1;

            //
            // Make sure 'this' cannot be collected
            //
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Create EIT schedule other sub tables for a service
        /// </summary>
        /// <param name="gTssOut"> Collection of output TSs (used to select which sections should be transfered) </param>
        /// <param name="gTsOut"> TS that is multiplexed (used  </param>
        /// <param name="gSvcOut"> Service for which to create the EIT sub tables </param>
        /// <param name="CurrentTime"> Current UTC time (used for EIT Schedule) </param>
        /// <param name="bForceNewVersion"> Regenerate new sub table </param>
        /// <param name="iMaxNrOfSegments"> Only relevant for EIT Schedule. Maximum number of segments at current time. </param>
        /// <param name="bFilterPfEvents"> Only relevant for EIT Present/Following True if LTOT is used. </param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="riNumSubTables"> In: Number of sub tables currently active  Out: Number of sub tables after creation </param>
        /// <param name="rgEitSubTables"> In: Pointer to existing sub tables  Out: Newly created sub-tables  </param>
        /// <param name="rgEitSubTableKeys"> Unique identifier for subtables </param>
        private void CreateEitSchedOtherSubTables(CTsCollection gTssOut, CTs gTsOut, CSvc gSvcOut, CSvc gSvcEit, DateTime CurrentUtcTime, TimeSpan UtcOffset,
                                                  VersionNrType eitVersionNr, 
                                                  [MarshalAs(UnmanagedType.U1)] bool bForceNewVersion,
                                                  int iMaxNrOfSegments, [MarshalAs(UnmanagedType.U1)] bool bFilterPfEvents,
                                                  DescrSortOrderType[] gDescrSorting,
                                                  [MarshalAs(UnmanagedType.U1)] bool bAttrRelocation,
                                                  ref Int32 riNumSubTables, ref SubTableHolderType[] rgEitSubTables, ref SubTableKeyType[] rgEitSubTableKeys, CTableUid gNewEitUids)
        {
            SubTableKeyType key;
            int i = 0;
            int iMaxNumEitSegments = int.MaxValue;
            bool bFinished = false;
            SectionHolderType[] gSections = null;

            while (bFinished || i <= iMaxNumEitSegments)
            {
                key = new SubTableKeyType(96 + i, gSvcEit.AssignedSvcId.m_SvcId, gSvcEit.AssignedTsId.m_TsId, gSvcEit.AssignedOnwId.m_NwId, 1, 18);

                //
                // Get UID of last EIT that was added for this TS
                //
                Guid lastEitUid = m_gEitSchedOtherUids.GetUid(key);

                //
                // Check for present transfer or eit schedule sub Table in the update set
                //
                Guid eitUid = gNewEitUids.GetUid(key);

                if (Guid.Empty == eitUid)
                {
                    //
                    // Check if trying to use the default eit UID
                    //
                    Guid newUid = gSvcEit.EitSchedUid;
                    if (newUid == Guid.Empty)
                        return;

                    if ((lastEitUid == newUid) && (bForceNewVersion == false))
                    {
                        //
                        // In case no new version has to be created for this table, set the subtable sections to
                        // nothing to indicate no update to be sent
                        //
                        gSections = new SectionHolderType[0];

                        //
                        // Set indication that all other segments don't have to be updated
                        //
                        bFinished = true;
                        iMaxNumEitSegments = 15;
                    }
                    else
                    {
                        if (bFinished == false)
                        {
                            //
                            // Get version manager for current 4-day period
                            //
                            CTableVersion gEitSchedOtherVersions = m_gEitSchedOthVersions;

                            //
                            // Get new version number that will be used if a new section will be created
                            //
                            int newVersionNumber;
                            if (!eitVersionNr.IsUndefined)
                                newVersionNumber = eitVersionNr.m_VersionNr;
                            else
                                newVersionNumber = gEitSchedOtherVersions.GetNewVersion(key);

                            //
                            // Create the EIT sub tables
                            //
                            SubTableKeyType gLastKey = new SubTableKeyType();
                            m_gEitCreator.CreateEitSchedOtherSubTable(gTssOut, gTsOut, gSvcOut, gSvcEit, CurrentUtcTime, UtcOffset, iMaxNrOfSegments,
                                                                      i, ref iMaxNumEitSegments, newVersionNumber,
                                                                      gDescrSorting,
                                                                      bAttrRelocation,
                                                                      ref gSections, ref gLastKey);

                            //
                            // Compare new subtable with cached one
                            //
                            SectionHolderType[] gCachedSubTable = gEitSchedOtherVersions.GetCachedSubTable(key);
                            Boolean bVersionIsUndefined = eitVersionNr.IsUndefined;
                            if (gEitSchedOtherVersions.CompareSubTables(gSections, gCachedSubTable, bVersionIsUndefined))
                            {
                                //
                                // If the tables are same, send SI_TAB with no sections.
                                gSections = new SectionHolderType[0];

                                //
                                // Undo creating new sub table, return to previous version number
                                gEitSchedOtherVersions.UndoNewVersion(key);
                            }
                            else
                            {
                                //
                                // Store new subtable
                                //
                                gEitSchedOtherVersions.StoreSubTable(key, gSections);
                            }
                        }
                        else
                            break;
                    }
                    //
                    // Update UIDs
                    //
                    gNewEitUids.SetUid(key, newUid);

                    //
                    // Store sub table
                    //
                    int numSubTables1 = (int)riNumSubTables;
                    if (rgEitSubTables.Length < numSubTables1 + 1)
                        Array.Resize(ref rgEitSubTables, numSubTables1 + 256);

                    rgEitSubTables[riNumSubTables].m_gSectionHolders = gSections;

                    //
                    // Store subtable key
                    //
                    int numSubTables2 = (int)riNumSubTables;
                    if (rgEitSubTableKeys.Length < numSubTables2 + 1)
                        Array.Resize(ref rgEitSubTableKeys, numSubTables2 + 256);

                    rgEitSubTableKeys[riNumSubTables] = key;

                    //
                    // Increase number of sub tables counter
                    //
                    riNumSubTables += 1;
                }
                else
                {
                    int iLogSvcId = (int)gSvcEit.AssignedSvcId.m_SvcId;
                    //
                    // Table already created -> log event because this should not happen
                    //
                    m_gLogging.EventLog("EIT-Other schedule subtable already created ( Service ID:" + iLogSvcId + " )");
                    break;
                }
                i += 1;
            }

            //
            // Make sure 'this' cannot be collected
            //
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Update EventInfo for each service based on the output TS that is multiplexed
        /// This is necessary to take into account if an EIT present/following or schedule
        /// has been transformed by time based event transformer
        /// </summary>
        /// <param name="gTsOut">Output TS that is multiplexed</param>
        /// <param name="gTssIn">Tss with TS that contains the input services</param>
        /// <returns>true EIT pf for any service has changed</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool UpdateEitPfActualInfo(CTsCollection gTssIn, CTs gTsOut)
        {
            if (gTssIn != null && gTsOut != null)
            {
                //
                // Iterate through all services of the output TS
                //
                bool eitPfChanged = false;
                foreach (CSvc gSvcOut in gTsOut.TsSvcs)
                {
                    SvcIdType iSvcId = gSvcOut.SvcId;

                    //
                    // Locate input service
                    //
                    SvcSelType gSvcSel = new LogSvcSelType(gSvcOut.LogTsId, iSvcId);
                    CSvc gSvcIn = gTssIn.GetSvc(gSvcSel);

                    if (gSvcIn != null)
                    {
                        //
                        // Update Eit distribution information if changed
                        //
                        Guid gEitUid = gSvcOut.EitPfUid;
                        if (gSvcIn.EitPfUid != gEitUid)
                        {
                            gSvcOut.EitPfEvents.CleanEvents();
                            gSvcOut.EitPfEvents.AddEvents(gSvcIn.EitPfEvents.DeepCopyEvents());
                            Guid gEitUidTemp = gSvcIn.EitPfUid;
                            gSvcOut.EitPfUid = gEitUidTemp;
                            eitPfChanged = true;
                        }
                    }
                }

                //
                // Make sure 'this' cannot be collected
                //
                GC.KeepAlive(this);
                return eitPfChanged;
            }
            else
                return false;
        }

        /// <summary>
        /// Update EventInfo for each service based on the output TS that is multiplexed
        /// This is necessary to take into account if an EIT present/following or schedule
        /// has been transformed by time based event transformer
        /// </summary>
        /// <param name="gTsOut">Output TS that is multiplexed</param>
        /// <param name="gTssIn">Tss with TS that contains the input services</param>
        /// <returns>true EIT sched for any service has changed</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool UpdateEitSchedActualInfo(CTsCollection gTssIn, CTs gTsOut)
        {
            if (gTssIn != null && gTsOut != null)
            {

                //
                // Iterate through all services of the output TS
                //
                bool eitSchedChanged = false;
                foreach (CSvc gSvcOut in gTsOut.TsSvcs)
                {
                    SvcIdType iSvcId = gSvcOut.SvcId;

                    //
                    // Locate input service
                    //
                    SvcSelType gSvcSel = new LogSvcSelType(gSvcOut.LogTsId, iSvcId);
                    CSvc gSvcIn = gTssIn.GetSvc(gSvcSel);

                    if (gSvcIn != null)
                    {
                        //
                        // Update Eit distribution information if changed
                        //
                        Guid gEitUid = gSvcOut.EitSchedUid;
                        if (gSvcIn.EitSchedUid != gEitUid)
                        {
                            gSvcOut.EitSchedEvents.CleanEvents();
                            gSvcOut.EitSchedEvents.AddEvents(gSvcIn.EitSchedEvents.DeepCopyEvents());
                            Guid gEitUidTemp = gSvcIn.EitSchedUid;
                            gSvcOut.EitSchedUid = gEitUidTemp;
                            eitSchedChanged = true;
                        }
                    }
                }

                //
                // Make sure 'this' cannot be collected
                //
                GC.KeepAlive(this);
                return eitSchedChanged;
            }
            else
                return false;
        }

        /// <summary>
        /// Assemble the EIT schedule subtable for a TS for given 4-day period (actual)
        /// </summary>
        /// <param name="gTssOut"> TS list with the TSs to multiplex </param>
        /// <param name="gTsOut"> TS to create the EIT schedule table for </param>
        /// <param name="ForceNewAsm"> Flag indicating whether or not the EIT have to be regenerated </param>
        /// <param name="gEitAsmInstr"> Instructions how to generate the EIT </param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="rgEitSubTable"> EIT subtable </param>
        /// <param name="rgEitTableKey"> Table key for EIT table (always table ID -> 0) </param>
        public void AssembleEitSchedActual0_15Table(CTsCollection gTssOut, CTs gTsOut, int iFourDayPeriodNr, ForceNewAsmGenType ForceNewAsm, TableAsmAndGenType gEitAsmInstr,
                                                    DescrSortOrderType[] gDescrSorting,
                                                    ref SubTableHolderType[] rgEitSubTable, ref SubTableKeyType[] rgEitTableKey)
        {
            //
            // Assemble EIT schedule actual table for 4-day period
            //
            AssembleEitSched0_15Table(gTssOut, gTsOut, iFourDayPeriodNr, true, ForceNewAsm, gEitAsmInstr, gDescrSorting, ref rgEitSubTable, ref rgEitTableKey);
        }

        /// <summary>
        /// Assemble the EIT schedule subtable for a TS for given 4-day period (other)
        /// </summary>
        /// <param name="gTssOut"> TS list with the TSs to multiplex </param>
        /// <param name="gTsOut"> TS to create the EIT schedule table for </param>
        /// <param name="ForceNewAsm"> Flag indicating whether or not the EIT have to be regenerated </param>
        /// <param name="gEitAsmInstr"> Instructions how to generate the EIT </param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="rgEitSubTable"> EIT subtable </param>
        /// <param name="rgEitTableKey"> Table key for EIT table (always table ID -> 0) </param>
        public void AssembleEitSchedOther0_15Table(CTsCollection gTssOut, CTs gTsOut, int iFourDayPeriodNr, ForceNewAsmGenType ForceNewAsm, TableAsmAndGenType gEitAsmInstr,
                                                   DescrSortOrderType[] gDescrSorting,
                                                   ref SubTableHolderType[] rgEitSubTable, ref SubTableKeyType[] rgEitTableKey)
        {
            //
            // Assemble EIT schedule other table for 4-day period
            //
            AssembleEitSched0_15Table(gTssOut, gTsOut, iFourDayPeriodNr, false, ForceNewAsm, gEitAsmInstr, gDescrSorting, ref rgEitSubTable, ref rgEitTableKey);
        }
        #endregion
    }
}
