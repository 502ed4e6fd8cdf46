using System;
using System.Collections.Generic;
using GarleRio.Mux.CommonTypes;
using DescriptorUtils;
using MultiplexConfig;
using TableDefinitions;

namespace TableAssembler
{
    public partial class CEitAssembler
    {
        /// <summary>
        /// Assemble the EIT present/following or schedule (actual) sub tables of the services of the output TS
        /// </summary>
        /// <param name="gTssIn"> Input TSs, for EITs taken from an EIT other </param>
        /// <param name="gTssOut"> All output TSs </param>
        /// <param name="gTsOut"> Output TS </param>
        /// <param name="bPresentFollowing"> EIT present/following (true) or schedule (false) </param>
        /// <param name="eitVersionNr">Version number to use if not undefined</param>
        /// <param name="ForceNewAsm"> Flag indicating whether or not the EITs have to be regenerated </param>
        /// <param name="gEitAsmInstr"> Instructions how to generate the EITs (EitActualTableAsmInstrType) </param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="rgEitSubTable"> EIT subtables </param>
        /// <param name="rgEitTableKey"> All corresponding EIT keys </param>
        private void AssembleEitActualTable(CTsCollection gTssIn, CTsCollection gTssOut, CTs gTsOut, bool bPresentFollowing, VersionNrType eitVersionNr, ForceNewAsmGenType ForceNewAsm, TableAsmAndGenType gEitAsmInstr, DescrSortOrderType[] gDescrSorting, TimeSpan UtcOffset, ref SubTableHolderType[] rgEitSubTable, ref SubTableKeyType[] rgEitTableKey)
        {
            if (gTsOut == null)
            {
                if (m_gLogging.IsInLevel(0))
                    m_gLogging.DebugLog(0, "AssembleEitActualTable() Invalid TS");
                throw new TableAssemblingException("AssembleEitActualTable() Invalid TS");
            }

            int iNumSubTables = 0;
            rgEitSubTable = new SubTableHolderType[0];
            rgEitTableKey = new SubTableKeyType[0];
            CTableUid gNewEitUids = new CTableUid();
            if (gEitAsmInstr is EitActualTableAsmInstrType)
            {
                EitActualTableAsmInstrType gInstr = (EitActualTableAsmInstrType)gEitAsmInstr;
                bool bForceNewVersion = ((ForceNewAsm & ForceNewAsmGenType.Assembly) != 0);
                DateTime CurrentUtcTime = DateTime.UtcNow;

                //
                // Services of the output TS with an EIT made as told
                //
                List<CSvc> gDoneSvcs = new List<CSvc>();
                for (int i = 0; (gInstr.m_gEitActualSubTableAsmInstrs != null) && (i < gInstr.m_gEitActualSubTableAsmInstrs.Length); i++)
                {
                    EitActualSubTableAsmInstrType gSubInstr = gInstr.m_gEitActualSubTableAsmInstrs[i];
                    if (gSubInstr is EitActualSubTableFromCompositionType)
                    {
                        CSvc gSvcOut = gTsOut.TsSvcs.GetSvc(((EitActualSubTableFromCompositionType)gSubInstr).m_gSvcSel);
                        if (gSvcOut != null)
                        {
                            CreateEitActualSubTables(gTssOut, gTsOut, gSvcOut, gSvcOut, CurrentUtcTime, UtcOffset, bPresentFollowing, eitVersionNr, bForceNewVersion,
                                                     gInstr.m_iMaxNrSegments, gInstr.m_bFilterPfEvents, gDescrSorting, true,
                                                     ref iNumSubTables, ref rgEitSubTable, ref rgEitTableKey, gNewEitUids);
                            gDoneSvcs.Add(gSvcOut);
                        }
                    }
                    else if (gSubInstr is EitActualSubTableFromScratchType)
                    {
                        EitActualSubTableFromScratchType gFromScratch = (EitActualSubTableFromScratchType)gSubInstr;
                        CSvc gSvcOut = gTsOut.TsSvcs.GetSvc(gFromScratch.m_gSvcSel);
                        if (gSvcOut != null)
                        {
                            CSvc gSvcEit = CreateScratchEitSvc(gSvcOut.AssignedOnwId, gSvcOut.AssignedTsId, gSvcOut.AssignedSvcId, gFromScratch.m_gEventDescriptions);
                            CreateEitActualSubTables(gTssOut, gTsOut, gSvcOut, gSvcEit, CurrentUtcTime, UtcOffset, bPresentFollowing, eitVersionNr, bForceNewVersion,
                                                     gInstr.m_iMaxNrSegments, gInstr.m_bFilterPfEvents, gDescrSorting, true,
                                                     ref iNumSubTables, ref rgEitSubTable, ref rgEitTableKey, gNewEitUids);
                            gDoneSvcs.Add(gSvcOut);
                        }
                    }
                    else if (gSubInstr is EitActualSubTableFromEitOtherType)
                    {
                        //
                        // The EIT other of another TS describes the services of this TS
                        //
                        EitActualSubTableFromEitOtherType gFromEitOther = (EitActualSubTableFromEitOtherType)gSubInstr;
                        CTs gTsIn = (gTssIn != null) ? gTssIn.GetTs(gFromEitOther.m_gTsInSel) : null;
                        CTs gTsEit = (gTsIn != null) ? gTsIn.GetOtherTs(gFromEitOther.m_gTsEitSel) : null;
                        if (gTsEit == null)
                        {
                            m_gLogging.EventLog("AssembleEitActualTable() Selected EIT other TS: " + gFromEitOther.m_gTsEitSel.ToString() + " not found");
                            continue;
                        }
                        foreach (CSvc gSvcOut in gTsOut.TsSvcs)
                        {
                            foreach (CSvc gSvcEit in gTsEit.TsSvcs)
                            {
                                if (gSvcEit.SvcId == gSvcOut.SvcId)
                                {
                                    CreateEitActualSubTables(gTssOut, gTsOut, gSvcOut, gSvcEit, CurrentUtcTime, UtcOffset, bPresentFollowing, eitVersionNr, bForceNewVersion,
                                                             gInstr.m_iMaxNrSegments, gInstr.m_bFilterPfEvents, gDescrSorting, true,
                                                             ref iNumSubTables, ref rgEitSubTable, ref rgEitTableKey, gNewEitUids);
                                    gDoneSvcs.Add(gSvcOut);
                                }
                            }
                        }
                    }
                }

                //
                // The other services get their EIT from the composition when asked
                //
                if (gInstr.m_eDefaultSubtable == DefaultEitSubtable.Yes)
                {
                    foreach (CSvc gSvcOut in gTsOut.TsSvcs)
                    {
                        if (gDoneSvcs.Contains(gSvcOut))
                            continue;
                        CreateEitActualSubTables(gTssOut, gTsOut, gSvcOut, gSvcOut, CurrentUtcTime, UtcOffset, bPresentFollowing, eitVersionNr, bForceNewVersion,
                                                 gInstr.m_iMaxNrSegments, gInstr.m_bFilterPfEvents, gDescrSorting, true,
                                                 ref iNumSubTables, ref rgEitSubTable, ref rgEitTableKey, gNewEitUids);
                    }
                }
            }
            Array.Resize(ref rgEitSubTable, iNumSubTables);
            Array.Resize(ref rgEitTableKey, iNumSubTables);

            //
            // Remember what was made for the next assembly
            //
            if (bPresentFollowing)
                m_gEitPfActualUids = gNewEitUids;
            else
                m_gEitSchedActualUids = gNewEitUids;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Assemble the EIT present/following or schedule (other) sub tables of services of other TSs
        /// </summary>
        /// <param name="gTssIn"> Input TSs, for EITs taken from EIT others </param>
        /// <param name="gTssActuals"> TSs whose services (EIT actual) are described </param>
        /// <param name="gTssOut"> All output TSs </param>
        /// <param name="gTsOut"> Output TS </param>
        /// <param name="bPresentFollowing"> EIT present/following (true) or schedule (false) </param>
        /// <param name="eitVersionNr">Version number to use if not undefined</param>
        /// <param name="ForceNewAsm"> Flag indicating whether or not the EITs have to be regenerated </param>
        /// <param name="gEitAsmInstr"> Instructions how to generate the EITs (EitOtherTableAsmInstrType) </param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="rgEitSubTable"> EIT subtables </param>
        /// <param name="rgEitTableKey"> All corresponding EIT keys </param>
        private void AssembleEitOtherTable(CTsCollection gTssIn, CTsCollection gTssActuals, CTsCollection gTssOut, CTs gTsOut, bool bPresentFollowing, VersionNrType eitVersionNr, ForceNewAsmGenType ForceNewAsm, TableAsmAndGenType gEitAsmInstr, DescrSortOrderType[] gDescrSorting, TimeSpan UtcOffset, ref SubTableHolderType[] rgEitSubTable, ref SubTableKeyType[] rgEitTableKey)
        {
            if (gTsOut == null)
            {
                if (m_gLogging.IsInLevel(0))
                    m_gLogging.DebugLog(0, "AssembleEitOtherTable() Invalid TS");
                throw new TableAssemblingException("AssembleEitOtherTable() Invalid TS");
            }

            int iNumSubTables = 0;
            rgEitSubTable = new SubTableHolderType[0];
            rgEitTableKey = new SubTableKeyType[0];
            CTableUid gNewEitUids = new CTableUid();
            if (gEitAsmInstr is EitOtherTableAsmInstrType)
            {
                EitOtherTableAsmInstrType gInstr = (EitOtherTableAsmInstrType)gEitAsmInstr;
                bool bForceNewVersion = ((ForceNewAsm & ForceNewAsmGenType.Assembly) != 0);
                DateTime CurrentUtcTime = DateTime.UtcNow;

                for (int i = 0; (gInstr.m_gEitOtherSubTableAsmInstrs != null) && (i < gInstr.m_gEitOtherSubTableAsmInstrs.Length); i++)
                {
                    EitOtherSubTableAsmInstrType gSubInstr = gInstr.m_gEitOtherSubTableAsmInstrs[i];
                    CTsCollection gTssEit = new CTsCollection();
                    int iMaxNrSegments = gInstr.m_iMaxNrSegments;
                    if (gSubInstr is EitOtherSubTableFromEitActualType)
                    {
                        //
                        // The services of another TS, with their EIT actual
                        //
                        EitOtherSubTableFromEitActualType gFromEitActual = (EitOtherSubTableFromEitActualType)gSubInstr;
                        CTs gTsActual = (gTssActuals != null) ? gTssActuals.GetTs(gFromEitActual.m_gTsInOutSel) : null;
                        if (gTsActual != null)
                            gTssEit.AddTs(gTsActual);
                        iMaxNrSegments = gFromEitActual.m_iMaxNrSegments;
                    }
                    else if (gSubInstr is EitOtherSubTableFromEitOtherType)
                    {
                        //
                        // The TSs that the EIT other of an input TS describes
                        //
                        EitOtherSubTableFromEitOtherType gFromEitOther = (EitOtherSubTableFromEitOtherType)gSubInstr;
                        CTs gTsIn = (gTssIn != null) ? gTssIn.GetTs(gFromEitOther.m_gTsInSel) : null;
                        if (gTsIn != null)
                            gTssEit = gTsIn.GetOtherTss(gFromEitOther.m_TsEitSubset);
                        iMaxNrSegments = gFromEitOther.m_iMaxNrSegments;
                    }
                    else if (gSubInstr is EitOtherSubTableFromScratchType)
                    {
                        EitOtherSubTableFromScratchType gFromScratch = (EitOtherSubTableFromScratchType)gSubInstr;
                        CTs gTsScratch = new CTs(gFromScratch.m_OnwId, gFromScratch.m_TsId, LogTsIdType.Undefined);
                        gTsScratch.TsSvcs.AddSvc(CreateScratchEitSvc(gFromScratch.m_OnwId, gFromScratch.m_TsId, gFromScratch.m_SvcId, gFromScratch.m_gEventDescriptions));
                        gTssEit.AddTs(gTsScratch);
                    }

                    for (int iTs = 0; iTs < gTssEit.NumTss; iTs++)
                    {
                        foreach (CSvc gSvcEit in gTssEit[iTs].TsSvcs)
                        {
                            CreateEitOtherSubTables(gTssOut, gTsOut, gSvcEit, gSvcEit, CurrentUtcTime, UtcOffset, bPresentFollowing, eitVersionNr, bForceNewVersion,
                                                    iMaxNrSegments, gInstr.m_bFilterPfEvents, gDescrSorting, true,
                                                    ref iNumSubTables, ref rgEitSubTable, ref rgEitTableKey, gNewEitUids);
                        }
                    }
                }
            }
            Array.Resize(ref rgEitSubTable, iNumSubTables);
            Array.Resize(ref rgEitTableKey, iNumSubTables);

            //
            // Remember what was made for the next assembly
            //
            if (bPresentFollowing)
                m_gEitPfOtherUids = gNewEitUids;
            else
                m_gEitSchedOtherUids = gNewEitUids;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Assemble the EIT schedule subtables of one 4-day period (table_id 0x50/0x60 + iFourDayPeriodNr): for the
        /// services of the output TS (actual) or of its other TSs (other)
        /// </summary>
        /// <param name="gTssOut"> TS list with the TSs to multiplex </param>
        /// <param name="gTsOut"> TS to create the EIT schedule table for </param>
        /// <param name="iFourDayPeriodNr"> 4-day period (0-15) </param>
        /// <param name="bActual"> EIT schedule actual (true) or other (false) </param>
        /// <param name="ForceNewAsm"> Flag indicating whether or not the EIT have to be regenerated </param>
        /// <param name="gEitAsmInstr"> Instructions how to generate the EIT </param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="rgEitSubTable"> EIT subtables </param>
        /// <param name="rgEitTableKey"> EIT subtable keys </param>
        private void AssembleEitSched0_15Table(CTsCollection gTssOut, CTs gTsOut, int iFourDayPeriodNr, bool bActual, ForceNewAsmGenType ForceNewAsm, TableAsmAndGenType gEitAsmInstr,
                                               DescrSortOrderType[] gDescrSorting,
                                               ref SubTableHolderType[] rgEitSubTable, ref SubTableKeyType[] rgEitTableKey)
        {
            if ((gTsOut == null) || (iFourDayPeriodNr < 0) || (iFourDayPeriodNr >= EitConst.MaxNrFourDayPeriods))
            {
                if (m_gLogging.IsInLevel(0))
                    m_gLogging.DebugLog(0, "AssembleEitSched0_15Table() Invalid TS or period");
                throw new TableAssemblingException("AssembleEitSched0_15Table() Invalid TS or period");
            }

            int iNumSubTables = 0;
            rgEitSubTable = new SubTableHolderType[0];
            rgEitTableKey = new SubTableKeyType[0];
            int iMaxNrSegments;
            if (bActual && (gEitAsmInstr is EitActualTableAsmInstrType))
                iMaxNrSegments = ((EitActualTableAsmInstrType)gEitAsmInstr).m_iMaxNrSegments;
            else if (!bActual && (gEitAsmInstr is EitOtherTableAsmInstrType))
                iMaxNrSegments = ((EitOtherTableAsmInstrType)gEitAsmInstr).m_iMaxNrSegments;
            else
                return;

            CTableVersion gVersions = bActual ? m_gEitSchedAct0_15Versions[iFourDayPeriodNr] : m_gEitSchedOth0_15Versions[iFourDayPeriodNr];
            CTableUid gUids = bActual ? m_gEitSchedActual0_15Uids[iFourDayPeriodNr] : m_gEitSchedOther0_15Uids[iFourDayPeriodNr];
            CTableUid gNewEitUids = new CTableUid();
            bool bForceNewVersion = ((ForceNewAsm & ForceNewAsmGenType.Assembly) != 0);
            DateTime CurrentUtcTime = DateTime.UtcNow;

            CTsCollection gTssEit = new CTsCollection();
            if (bActual)
                gTssEit.AddTs(gTsOut);
            else
                gTssEit = gTsOut.TsOtherTss;

            for (int iTs = 0; iTs < gTssEit.NumTss; iTs++)
            {
                foreach (CSvc gSvcEit in gTssEit[iTs].TsSvcs)
                {
                    SubTableKeyType key;
                    if (bActual)
                        key = new SubTableKeyType(TableIdConst.Eit_Sched_Actual_Min + iFourDayPeriodNr, gSvcEit.AssignedSvcId.m_SvcId, 1, PidConst.Eit_Sched_Actual);
                    else
                        key = new SubTableKeyType(TableIdConst.Eit_Sched_Other_Min + iFourDayPeriodNr, gSvcEit.AssignedSvcId.m_SvcId, gSvcEit.AssignedTsId.m_TsId,
                                                  gSvcEit.AssignedOnwId.m_NwId, 1, PidConst.Eit_Sched_Other);
                    Guid newUid = gSvcEit.EitSchedUid;
                    if (newUid == Guid.Empty)
                        newUid = m_EmptyEitUid;

                    SectionHolderType[] gSections = new SectionHolderType[0];
                    if ((gUids.GetUid(key) != newUid) || bForceNewVersion)
                    {
                        int newVersionNumber = gVersions.GetNewVersion(key);
                        int iLastTableNr = 0;
                        SubTableKeyType gLastKey = new SubTableKeyType();
                        if (bActual)
                            m_gEitCreator.CreateEitSchedActualSubTable(gTssOut, gTsOut, gSvcEit, gSvcEit, CurrentUtcTime, TimeSpan.Zero, iMaxNrSegments,
                                                                       iFourDayPeriodNr, ref iLastTableNr, newVersionNumber, gDescrSorting, true,
                                                                       ref gSections, ref gLastKey);
                        else
                            m_gEitCreator.CreateEitSchedOtherSubTable(gTssOut, gTsOut, gSvcEit, gSvcEit, CurrentUtcTime, TimeSpan.Zero, iMaxNrSegments,
                                                                      iFourDayPeriodNr, ref iLastTableNr, newVersionNumber, gDescrSorting, true,
                                                                      ref gSections, ref gLastKey);

                        //
                        // Same as the last one: nothing to send, keep the version number
                        //
                        if (gVersions.CompareSubTables(gSections, gVersions.GetCachedSubTable(key), true))
                        {
                            gSections = new SectionHolderType[0];
                            gVersions.UndoNewVersion(key);
                        }
                        else
                            gVersions.StoreSubTable(key, gSections);
                    }
                    gNewEitUids.SetUid(key, newUid);

                    Array.Resize(ref rgEitSubTable, iNumSubTables + 1);
                    Array.Resize(ref rgEitTableKey, iNumSubTables + 1);
                    rgEitSubTable[iNumSubTables].m_gSectionHolders = gSections;
                    rgEitTableKey[iNumSubTables] = key;
                    iNumSubTables += 1;
                }
            }

            if (bActual)
                m_gEitSchedActual0_15Uids[iFourDayPeriodNr] = gNewEitUids;
            else
                m_gEitSchedOther0_15Uids[iFourDayPeriodNr] = gNewEitUids;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// A service holding the events that the instructions give, both as present/following and as schedule events
        /// </summary>
        private CSvc CreateScratchEitSvc(NwIdType OnwId, TsIdType TsId, SvcIdType SvcId, ValueType[] gEventDescriptions)
        {
            CSvc gSvcEit = new CSvc(OnwId, TsId, LogTsIdType.Undefined, SvcId);
            for (int i = 0; (gEventDescriptions != null) && (i < gEventDescriptions.Length); i++)
            {
                EventDescriptionType gEventDescr = (EventDescriptionType)gEventDescriptions[i];
                CEvent gEvent = new CEvent(gEventDescr.m_EventId, gEventDescr.m_EventType, gEventDescr.m_StartTime, gEventDescr.m_Duration,
                                           gEventDescr.m_RunningStatus, gEventDescr.m_FreeCaMode);
                gEvent.EventLoopDescrs.AddDescrs(m_gExtTableAssembler.CreateDescrs(gEventDescr.m_gEventDescrs));
                gSvcEit.EitPfEvents.AddEvent(gEvent);
                gSvcEit.EitSchedEvents.AddEvent((CEvent)gEvent.DeepCopy());
            }
            gSvcEit.EitPfUid = m_FromScratchEitUid;
            gSvcEit.EitSchedUid = m_FromScratchEitUid;
            return gSvcEit;
        }
    }
}
