using System;
using System.Linq;

using GarleRio.Mux.CommonTypes;
using MultiplexConfig;
using Logger;
using TableDefinitions;

namespace TableProcessor00
{
    /// <summary>
    /// Class to process a SDT.
    /// </summary>
    public class CSdtProcessor
    {
        private CLogging m_gLogging;

        /// <summary>
        /// Constructor.
        /// Argument LogHandlerType specifies a log handlers for the log type
        /// Argument LogLevel specifies the log level used. Smaller value more logging. 0 for only Errors.
        /// </summary>
        public CSdtProcessor(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public CSdtProcessor()
        {
            // initialize logging with default values
            m_gLogging = new CLogging();
        }

        /// <summary>
        /// Sets the log level. Smaller value more logging. 0 for only Errors.
        /// </summary>
        public void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
        }

        /// <summary>
        /// Processes actual SDT
        /// </summary>
        ///
        /// <param name="SubTableKey">General table key part, holds general table information.
        /// Can be used to distinguish different ServiceDescriptions, e.g. actual or other.</param>
        /// <param name="gSections">Sections to process</param>
        /// <param name="onwIdChanged">Set to true when OnwId has changed</param>
        /// <param name="tsIdChanged">Set to true when TsId has changed</param>
        /// <returns>true if the SDT was processed, false if not.</returns>
        /// <remarks>Caller has to provide the correct subtablekey, only actual tables could
        /// given other the behaviour is undefined.</remarks>
        /// <exception cref="TableProcessingException"/>
        public bool ProcessSdtActual(CTsCollection gInTss, LogTsIdType LogTsIn, SubTableKeyType SubTableKey, SectionHolderType[] gSections, ref bool onwIdChanged,
            ref bool tsIdChanged)
        {
            // Log if required
            if (m_gLogging.IsInLevel(3))
            {
                m_gLogging.DebugLog(3, "Processing SDT");
            }

            // Basic check

            if (LogTsIn.IsUndefined
                || SubTableKey.m_TableId != TableIdConst.Sdt_Actual
                || SubTableKey.m_CurrentNextIndicator != 1)
            {
                // Log if required
                if (m_gLogging.IsInLevel(0))
                {
                    m_gLogging.DebugLog(0, "ProcessSdtActual() Invalid LogTsIn or TableKey");
                }
                throw new TableProcessingException("ProcessSdtActual() Invalid LogTsIn or TableKey");
            }

            onwIdChanged = false;
            tsIdChanged = false;
            bool ret = true;
            CTs gTs = null;

            try
            {
                NwIdType OnwId = new NwIdType();
                TsIdType TsId = new TsIdType();

                GetOnwTsIdsFromSdt(gSections, ref OnwId, ref TsId);

                // Try to find the transport stream for current key
                // If not found add it to the TS-set
                gTs = gInTss.GetTs(new LogTsSelType(LogTsIn));
                if (gTs == null)
                {
                    gTs = new CTs(OnwId, TsId, LogTsIn);
                    gInTss.AddTs(gTs);
                }

                // Set TsId and OnwId on TS
                if (gTs.TsId.IsUndefined)
                {
                    gTs.SetTsIdTsWide(TsId);
                    tsIdChanged = true;
                };
                if (gTs.OnwId != OnwId)
                {
                    gTs.SetOnwIdTsWide(OnwId);
                    onwIdChanged = true;
                };

                // Cleanup SDT info
                CleanSdtInfo(gTs);

                // Log if required
                if (m_gLogging.IsInLevel(2))
                {
                    m_gLogging.DebugLog(
                        2,
                        "Processing SDT " + " NwId: " + gTs.OnwId + " TsId: " + gTs.TsId + " LogTsIn: " + gTs.LogTsId);
                }

                // Give it an unique id
                Guid gUid = Guid.NewGuid();
                gTs.SdtUid = gUid;

                // and process rest of sdt
                ProcessSdtLoop(gTs, gSections);
            }
            catch (TableContentException e)
            {
                // Log if required
                if (m_gLogging.IsInLevel(0))
                {
                    m_gLogging.DebugLog(0, e.Message.ToString() + " \n" + e.StackTrace.ToString());
                }
                m_gLogging.EventLog(e.Message.ToString());
                if (gTs != null)
                {
                    CleanSdtInfo(gTs);
                }
                ret  = false;
            }

            return ret;
        }

        /// <summary>
        /// Remove Sdt
        /// </summary>
        ///
        /// <param name="SubTableKey">General table key part, holds general table information.
        /// Can be used to distinguish different ServiceDescriptions, e.g. actual or other.</param>
        /// <remarks>Caller has to provide the correct subtablekey, only actual tables could
        /// given other the behaviour is undefined.</remarks>
        /// <exception cref="TableProcessingException"/>
        public void RemoveSdtActual(CTsCollection gInTss, LogTsIdType LogTsIn, SubTableKeyType SubTableKey)
        {
            // Log if required
            if (m_gLogging.IsInLevel(3))
            {
                m_gLogging.DebugLog(3, "Remove SDT");
            }

            // Basic check
            if (LogTsIn.IsUndefined
                || SubTableKey.m_TableId != TableIdConst.Sdt_Actual
                || SubTableKey.m_CurrentNextIndicator != 1)
            {
                // Log if required
                if (m_gLogging.IsInLevel(0))
                {
                    m_gLogging.DebugLog(0, "RemoveSdtActual() Invalid LogTsIn or TableKey");
                }
                throw new TableProcessingException("RemoveSdt() Invalid LogTsIn or TableKey");
            }

            // Try to find the transport stream for current key
            CTs gTs = gInTss.GetTs(new LogTsSelType(LogTsIn));
            if (gTs != null)
            {
                // Cleanup SDT info
                CleanSdtInfo(gTs);
            }
        }

        /// <summary>
        /// Processes other SDT
        /// </summary>
        ///
        /// <param name="SubTableKey">General table key part, holds general table information.
        /// Can be used to distinguish different ServiceDescriptions, e.g. actual or other.</param>
        /// <param name="gSections">Sections to process</param>
        /// <returns>true if the SDT Other was processed, false if not.</returns>
        /// <remarks>Caller has to provide the correct subtablekey, only actual tables could
        /// given other the behaviour is undefined.</remarks>
        /// <exception cref="TableProcessingException"/>
        public bool ProcessSdtOther(CTsCollection gInTss, LogTsIdType LogTsIn, SubTableKeyType SubTableKey, SectionHolderType[] gSections)
        {
            // Log if required
            if (m_gLogging.IsInLevel(3))
            {
                m_gLogging.DebugLog(3, "Processing SDT - Other");
            }

            // Basic check
            if (LogTsIn.IsUndefined
                    || SubTableKey.m_TableId != TableIdConst.Sdt_Other || SubTableKey.m_CurrentNextIndicator != 1)
            {
                // Log if required
                if (m_gLogging.IsInLevel(0))
                {
                    m_gLogging.DebugLog(0, "ProcessSdtOther() Invalid LogTsIn or TableKey");
                }
                throw new TableProcessingException("ProcessSdtOther() Invalid LogTsIn or TableKey");
            }

            bool ret = true;

            CTs gPATTs = null;
            CTs gTs = null;

            try
            {
                // Try to find the PAT transport stream for current key
                gPATTs = gInTss.GetTs(new LogTsSelType(LogTsIn));
                if (gPATTs == null)
                {
                    // If not found add it to the TS-collection
                    gPATTs = new CTs(NwIdType.Undefined, TsIdType.Undefined, LogTsIn);
                    gInTss.AddTs(gPATTs);
                }

                // Next try to find the transport stream belonging to the PAT in the "other" collection for the current key
                NwIdType OnwId = new NwIdType();
                TsIdType TsId = new TsIdType();
                GetOnwTsIdsFromSdt(gSections, ref OnwId, ref TsId);

                gTs = gPATTs.GetOtherTs(new DvbTsSelType(OnwId, TsId));
                if (gTs == null)
                {
                    gTs = new CTs(OnwId, TsId, LogTsIdType.Undefined);
                    gPATTs.TsOtherTss.AddTs(gTs);
                }

                // Cleanup SDT info
                CleanSdtInfo(gTs);

                // Log if required
                if (m_gLogging.IsInLevel(2))
                {
                    m_gLogging.DebugLog(
                        2,
                        "Processing SDT-Other " + " NwId: " + gPATTs.OnwId + " TsId: " + gPATTs.TsId + " LogTsIn: " + gPATTs.LogTsId
                        + " TsOtherId: " + TsId);
                }

                // Give TS an unique id
                Guid gUid = Guid.NewGuid();
                gTs.SdtUid = gUid;

                // and process rest of sdt
                ProcessSdtLoop(gTs, gSections);
            }
            catch (TableContentException e)
            {
                // Log Exception if required
                if (m_gLogging.IsInLevel(0))
                {
                    m_gLogging.DebugLog(0, e.Message.ToString() + " \n" + e.StackTrace.ToString());
                }
                m_gLogging.EventLog(e.Message.ToString());

                // Removed added entries in SDT Loop
                if (gTs != null)
                {
                    CleanSdtInfo(gTs);

                    // When OtherTs has no relations delete them
                    if (!gTs.HasRelations)
                    {
                        gPATTs.TsOtherTss.RemoveTs(gTs);
                    }
                }
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Removes SDT others
        /// </summary>
        ///
        /// <param name="SubTableKey">General table key part, holds general table information.
        /// Can be used to distinguish different ServiceDescriptions, e.g. actual or other.</param>
        /// <remarks>Caller has to provide the correct subtablekey, only actual tables could
        /// given other the behaviour is undefined.</remarks>
        /// <exception cref="TableProcessingException"/>
        public void RemoveSdtOther(
            CTsCollection gInTss,
            LogTsIdType LogTsIn,
            SubTableKeyType SubTableKey)
        {
            // Log if required
            if (m_gLogging.IsInLevel(3))
            {
                m_gLogging.DebugLog(3, "Remove SDT-Other");
            }

            if (LogTsIn.IsUndefined
                || SubTableKey.m_TableId != TableIdConst.Sdt_Other
                || SubTableKey.m_CurrentNextIndicator != 1)
            {
                // Log if required
                if (m_gLogging.IsInLevel(0))
                {
                    m_gLogging.DebugLog(0, "RemoveSdtOther() Invalid LogTsIn or TableKey");
                }
                throw new TableProcessingException("RemoveSdt() Invalid LogTsIn or TableKey");
            }

            // Try to find the transport stream for current key
            // only available in PAT
            CTs gPATTs = gInTss.GetTs(new LogTsSelType(LogTsIn));
            if (gPATTs != null)
            {
                // Find bundled TS
                TsIdType TsId = new TsIdType(SubTableKey.m_TableIdExtension);
                NwIdType OnwId = new NwIdType(SubTableKey.m_SubTableId1);
                CTs gTs = gPATTs.GetOtherTs(new DvbTsSelType(OnwId, TsId));
                if (gTs != null)
                {
                    // Cleanup SDT info
                    CleanSdtInfo(gTs);

                    // When OtherTs has no relations delete info
                    if (!gTs.HasRelations)
                    {
                        gPATTs.TsOtherTss.RemoveTs(gTs);
                    }
                }
            }
        }

        /// <summary>
        /// Clean previously added info
        /// </summary>
        private void CleanSdtInfo(CTs gTs)
        {
            gTs.SdtUid = System.Guid.Empty; // No UId

            if (gTs.TsSvcs.NumSvcs > 0)
            {
                int i = 0;

                do
                {
                    CSvc gSvc = gTs.TsSvcs[i];

                    gSvc.ClearSdtLoopDescrs();

                    gSvc.SdtUid = System.Guid.Empty; //Reset
                    gSvc.SvcType = SvcTypeType.Undefined;
                    gSvc.EitPfFlag = FlagType.Undefined; //Reset
                    gSvc.EitSchedFlag = FlagType.Undefined;  //Reset
                    gSvc.FreeCaMode = FlagType.Undefined;   //Reset
                    gSvc.RunningStatus = RunningStatusType.Undefined;   //Reset

                    if (!gSvc.IsAlive && !gSvc.HasRelations)
                    {
                        gTs.TsSvcs.RemoveSvcAt(i);
                    }
                    else
                    {
                        i += 1;
                    }
                } while (i < gTs.TsSvcs.NumSvcs);
            }
        }

        /// <summary>
        /// Process SDT loop
        /// </summary>
        ///
        /// <param name="gSections">Sections to process</param>
        /// <exception cref="TableContentException"/>
        private void ProcessSdtLoop(CTs gTs, SectionHolderType[] gSections)
        {
            for (int iSectionCount = 0; iSectionCount < gSections.Length; iSectionCount++)
            {
                int i, l;
                bool bPrivDescrFound;
                CSvc gSvc;
                PrivDataSpecifierType PrivDataSpecifier;
                DescrTagScope PrivDataSpecifierScope;

                byte[] bsSecData = gSections[iSectionCount].m_gSectionData;
                int iSectionLength;

                // Check there is an polulated table
                if (((bsSecData[0] != TableIdConst.Sdt_Actual)
                        && (bsSecData[0] != TableIdConst.Sdt_Other))
                    || ((iSectionLength = bsSecData.Length) < SdtConst.MinSectSize)
                    || (iSectionLength > SdtConst.MaxSectSize))
                {
                    throw new TableContentException("ProcessSdtLoop() Basic check failed"
                       + " TableId: " + bsSecData[0]
                       + " DataLength: " + bsSecData.Length
                       + " SectionNr: " + iSectionCount);
                }

                int iSdtSectionLength = ((bsSecData[1] * 256) + bsSecData[2]) & 0xFFF;
                int iDataLength = iSectionLength - 3;

                if (iSdtSectionLength != iDataLength)
                {
                    throw new TableContentException(
                        "ProcessSdtLoop() SDT section length check failed"
                        + " TableId: " + bsSecData[0]
                        + " SectionNr: " + iSectionCount
                        + " SdtSectionLength: " + iSdtSectionLength
                        + " DataLength: " + bsSecData.Length);
                }

                bPrivDescrFound = false;

                // Log if required
                if (m_gLogging.IsInLevel(2))
                {
                    m_gLogging.DebugLog(2,
                        "Process SDT LOOP "
                        + " SectionNr: " + iSectionCount
                        + " SectionLength: " + iSdtSectionLength);
                }

                // Go through the loop, save space for CRC at the end
                i = 11;

                int iLength = bsSecData.Length - 4;
                if (iLength > 15)
                {
                    do
                    {
                        int iServiceId = bsSecData[i + 1] + (bsSecData[i] * 256);
                        int iEitPfFlag = bsSecData[i + 2] & 0x1;
                        int iEitSchedFlag = (bsSecData[i + 2] >> 1) & 0x1;
                        int iRunningStatus = (bsSecData[i + 3] >> 5);
                        int iFreeCaMode = (bsSecData[i + 3] >> 4) & 1;
                        int iDescrLength = ((bsSecData[i + 4] + (bsSecData[i + 3] * 256))
                            & 0xFFF);

                        i += 5;
                        int iEndDescLoop = iDescrLength + i;

                        if (iEndDescLoop > iLength)
                        {
                            throw new TableContentException(
                                "ProcessSdtLoop() DescrLoopLength  check failed"
                                + " TableId: " + bsSecData[0]
                                + " SectionNr: " + iSectionCount
                                + " DescrLoopLength: " + iDescrLength
                                + " DataLength: " + bsSecData.Length);
                        }

                        // search for service
                        gSvc = gTs.TsSvcs.GetSvc(new FullSvcSelType(gTs.OnwId, gTs.TsId, gTs.LogTsId, new SvcIdType(iServiceId)));
                        if (gSvc == null)
                        {
                            // If not found add it to the collection
                            gSvc = new CSvc(
                                gTs.OnwId, gTs.TsId, gTs.LogTsId, new SvcIdType(iServiceId));
                            gTs.TsSvcs.AddSvc(gSvc);
                        }

                        gSvc.EitPfFlag = new FlagType(iEitPfFlag);
                        gSvc.EitSchedFlag = new FlagType(iEitSchedFlag);
                        gSvc.RunningStatus = new RunningStatusType(iRunningStatus);
                        gSvc.FreeCaMode = new FlagType(iFreeCaMode);

                        // Give Svc an unique id
                        Guid gUid = Guid.NewGuid();
                        gSvc.SdtUid = gUid;

                        // Log if required
                        if (m_gLogging.IsInLevel(3))
                        {
                            m_gLogging.DebugLog(
                                3,
                                "Process SDT Loop "
                                + " OnwId: " + gSvc.OnwId
                                + " TsId: " + gSvc.TsId
                                + " LogId: " + gSvc.LogTsId
                                + " SvcId: " + gSvc.SvcId
                                + " EitPfFlag: " + gSvc.EitPfFlag
                                + " EitSchedFlag: " + gSvc.EitSchedFlag
                                + " RunningStatus: " + gSvc.RunningStatus
                                + " FreeCaMode: " + gSvc.FreeCaMode);
                        }

                        PrivDataSpecifier = PrivDataSpecifierType.Undefined;
                        PrivDataSpecifierScope = DescrTagScope.Public;

                        // Descriptors
                        for (l = i + 1; l < iEndDescLoop; l = i + 1)
                        {
                            byte bTag = bsSecData[i];
                            byte bLength = bsSecData[l];
                            byte[] bsDescrData;
                            int iDescrEnd;

                            i += 2;

                            iDescrEnd = i + bLength;
                            if (iDescrEnd > iEndDescLoop)
                            {
                                throw new TableContentException("ProcessSdtLoop() DescrLength  check failed"
                                        + " TableId: " + bsSecData[0]
                                        + " SectionNr: " + iSectionCount
                                        + " Offset: " + i
                                        + " Tag: " + bTag
                                        + " Length: " + bLength);
                            }

                            switch (bTag)
                            {
                                case 95:
                                    // 95 = 0x5F  - Private Data Specifier Descriptor

                                    if (bLength < 4)
                                    {
                                        throw new TableContentException("ProcessSdtLoop() PrivateDataSpecifier Descr check failed"
                                            + " TableId: " + bsSecData[0]
                                            + " SectionNr: " + iSectionCount
                                            + " Offset: " + i
                                            + " Tag: " + bTag
                                            + " Length: " + bLength);
                                    }
                                    else
                                    {
                                        long lData = ((((((bsSecData[i + 1] + (bsSecData[i] * 256u)) * 256u) +
                                                bsSecData[i + 2]) * 256u) + bsSecData[i + 3])
                             );

                                        PrivDataSpecifier = new PrivDataSpecifierType(lData);
                                        PrivDataSpecifierScope = DescrTagScope.Private;

                                        // Log if required
                                        if (m_gLogging.IsInLevel(3))
                                        {
                                            m_gLogging.DebugLog(
                                                3,
                                                "Other Descr in SDT Loop "
                                                + " DescrTag: " + new DescrTagType((int)bTag));
                                        }
                                    }
                                    break;
                                case 72:
                                    // 72 = 0x48 - Service Descriptor
                                    if (bLength < 3)
                                    {
                                        throw new TableContentException("ProcessSdtLoop() Service Descr check failed"
                                            + " TableId: " + bsSecData[0]
                                            + " SectionNr: " + iSectionCount
                                            + " Offset: " + i
                                            + " Tag: " + bTag
                                            + " Length: " + bLength);
                                    }
                                    else
                                    {
                                        gSvc.SvcType = new SvcTypeType((int)(bsSecData[i]));
                                        // Log if required
                                        if (m_gLogging.IsInLevel(3))
                                        {
                                            m_gLogging.DebugLog(
                                                3,
                                                "Process SDT Loop"
                                                + " SvcType: " + gSvc.SvcType);
                                        }
                                    }
                                    break;
                                default:
                                    // Log if required
                                    if (m_gLogging.IsInLevel(3))
                                    {
                                        m_gLogging.DebugLog(
                                            3,
                                            "Other Descr in SDT Loop "
                                            + " DescrTag: " + new DescrTagType((int)bTag));
                                    }
                                    break;
                            }
                            bsDescrData = new byte[bLength];
                            Array.Copy(bsSecData, i, bsDescrData, 0, bLength);
                            CDescr gDescr = new CDescr(
                                new DescrTagType((int)bTag), PrivDataSpecifier, PrivDataSpecifierScope, bsDescrData, true);
                            gSvc.SdtLoopDescrs.AddDescr(gDescr);

                            i = iDescrEnd;
                        } // end descField Loop
                    } while (i + 4 < iLength);
                }
            }
        }

        /// <summary>
        /// Parses and gets OnwId and TsId from SDT
        /// </summary>
        ///
        /// <param name="gSections">Sections to search</param>
        /// <param name="OnwId">Found OnwId</param>
        /// <param name="TsId">Found TsId</param>
        /// <exception cref="TableContentException"/>
        private void GetOnwTsIdsFromSdt(
            SectionHolderType[] gSections, ref NwIdType OnwId, ref TsIdType TsId)
        {
            byte[] bsSecData = gSections[0].m_gSectionData;

            if (((bsSecData[0] != TableIdConst.Sdt_Actual)
                        && (bsSecData[0] != TableIdConst.Sdt_Other))
                    || (bsSecData.Length < SdtConst.MinSectSize)
                    || (bsSecData.Length > SdtConst.MaxSectSize))
            {
                throw new TableContentException("GetOnwTsIdsFromSdt() Basic check failed"
                    + " TableId: " + bsSecData[0]
                    + " DataLength: " + bsSecData.Length);
            }

            TsId = new TsIdType(
                ((bsSecData[3] * 256)
                    + bsSecData[4]));
            OnwId = new NwIdType(
                ((bsSecData[8] * 256)
                    + bsSecData[9]));
        }
    }
}
