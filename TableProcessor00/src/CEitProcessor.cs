/*
 * Turns DVB EIT sections (table ids 0x4E to 0x6F) into event collections on services in a
 * multiplex configuration model, and removes that data again. The four public entry points each
 * check the logical TS and the current_next flag, then map the table id to present/following or to
 * a four-day schedule group. The Process methods read the ONW, TS and service ids from the first
 * section and find or create the TS and service; for "other" tables this is a second TS nested
 * inside the input TS. They then clear the prior events, stamp a new Guid and hand every section
 * to ProcessEitLoop. Malformed content raises TableContentException, which the Process methods
 * catch to clear the events, reset the Guid, prune unreferenced objects and return false; bad
 * arguments raise TableProcessingException to the caller.
 */
using System;
using System.Runtime.InteropServices;
using GarleRio.Mux.CommonTypes;



namespace TableProcessor00
{
    /// <summary>
    /// Apart from the logger the class holds no state, so the result of each call depends only on
    /// the collections and keys passed in, not on earlier calls to this instance.
    /// </summary>
    public class CEitProcessor
    {
        /// <summary>
        /// Debug log calls below are first guarded by IsInLevel, so their message strings are only
        /// concatenated when that level is enabled.
        /// </summary>
        private Logger.CLogging m_gLogging;

        //Constructor
        public CEitProcessor(Logger.LogHandlerType gEventLogHandler, Logger.LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            // Both handlers and the starting level go to the logger; SetLogLevel can change the
            // level later without a new instance.
            m_gLogging = new Logger.CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }
        /// Constructor for testing purpose using logging modules internal impl
        public CEitProcessor()
        {
            m_gLogging = new Logger.CLogging();
        }
        // Channge LogLevel
        public void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
            // GC.KeepAlive keeps this instance reachable until the call has finished; the same
            // call closes most methods of the class on their normal path.
            GC.KeepAlive(this);
        }

        #region Analysing Tables

        // Process EIT actual,
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean ProcessEitActual(MultiplexConfig.CTsCollection gInTss,
                LogTsIdType         LogTsIn,
                TableDefinitions.SubTableKeyType  SubTableKey,
                TableDefinitions.SectionHolderType[]  gSections,
                TimeSpan timeOffset,
                ref Boolean     onwIdChanged,
                ref Boolean     tsIdChanged)
        {
            // Logg
            if(m_gLogging.IsInLevel(Logger.CLogging.LOG_LEVEL_CONTENT_METADATA))
            {
                m_gLogging.DebugLog(Logger.CLogging.LOG_LEVEL_CONTENT_METADATA, "Processing EIT");
            }
						
            // Some checks
            if (!LogTsIn.IsUndefined && SubTableKey.m_CurrentNextIndicator == 1)
            {
                // Process EITs
                int             iDayNr = 0;
                // Reached only for a defined logical TS and a sub-table marked current
                // (current_next_indicator 1); anything else falls through to the
                // TableProcessingException at the end of the method.
                Boolean         isPf = false;
                MultiplexConfig.CTs  gTs = null;
                MultiplexConfig.CSvc gSvc = null;
                MultiplexConfig.CEventCollection gEitEvents = null;

                // Both flags are cleared after the argument check but before the table id check,
                // so a call rejected at the switch still reports false for both, while a call
                // rejected earlier leaves the caller's values untouched.
                onwIdChanged = false;
                tsIdChanged  = false;

                switch(SubTableKey.m_TableId)
                {
                    // 0x4E is present/following for the actual TS; 0x50 to 0x5F are its schedule
                    // tables.
                    case 0x4E: // EIT_PF_TS
                        isPf = true;
                        break;
                    case 0x50: // EIT_SCHED_TS
                    case 0x51:
                    case 0x52:
                    case 0x53:
                    case 0x54:
                    case 0x55:
                    case 0x56:
                    case 0x57:
                    case 0x58:
                    case 0x59:
                    case 0x5A:
                    case 0x5B:
                    case 0x5C:
                    case 0x5D:
                    case 0x5E:
                    case 0x5F:
                        // Each schedule table id covers four days: 0x50 (80) gives 80*4-320 = 0,
                        // 0x51 gives 4, 0x5F (95) gives 60. The byte cast keeps only the low 8
                        // bits of the table id before shifting.
                        iDayNr = ((byte)(SubTableKey.m_TableId) << 2) - 320;
                        break;
                    default: // Error
                        if (m_gLogging.IsInLevel(Logger.CLogging.LOG_LEVEL_ERRORS))
                        {
                            m_gLogging.DebugLog(Logger.CLogging.LOG_LEVEL_ERRORS, "ProcessEitActual() SubTableKey");
                        }
                        // Thrown outside the try block, so it reaches the caller instead of being
                        // turned into a false return.
                        throw new TableProcessingException("ProcessEitActual() SubTableKey");
                };

                // These values are replaced through the out arguments below before any use.
                NwIdType     SiOnwId = new NwIdType();
                TsIdType     SiTsId = new TsIdType();
                SvcIdType    SiSvcId = new SvcIdType();
                // Stays true unless a TableContentException is caught.
                Boolean      Success = true;

                try
                {
                    // The ids come only from the first section; the ids in later sections are not
                    // compared with them.
                    GetOnwTsSvcIdsFromEit(gSections, out SiOnwId, out SiTsId, out SiSvcId);

                    var tsSelection = new GarleRio.Mux.CommonTypes.LogTsSelType(LogTsIn);
                    // Get the TS
                    gTs = gInTss.GetTs(tsSelection);
                    // A TS is looked up by logical TS id alone; the first EIT on an unknown
                    // logical TS creates it with the ids read from the section.
                    if (gTs == null)
                    {
                        gTs = new MultiplexConfig.CTs(SiOnwId, SiTsId, LogTsIn);
                        gInTss.AddTs(gTs);
                    }

                    // Update TS Id
                    if (gTs.TsId.IsUndefined)
                    {
                        // Only undefined ids are filled in; an id already set is kept even if the
                        // section carries a different one, and the flag then stays false.
                        gTs.SetTsIdTsWide(SiTsId);
                        tsIdChanged = true;
                    }

                    // Update ONW Id
                    if (gTs.OnwId.IsUndefined)
                    {
                        gTs.SetOnwIdTsWide(SiOnwId);
                        onwIdChanged = true;
                    }

                    // The service key combines the stored TS's ids (which can differ from the
                    // section's when they were already set) with the logical TS id and the
                    // section's service id.
                    var svcSelection = new GarleRio.Mux.CommonTypes.FullSvcSelType(gTs.OnwId, gTs.TsId, gTs.LogTsId, SiSvcId);
                    gSvc = gTs.TsSvcs.GetSvc(svcSelection);
                    if (gSvc == null)
                    {
                        gSvc = new MultiplexConfig.CSvc(gTs.OnwId, gTs.TsId, gTs.LogTsId, SiSvcId);
                        gTs.TsSvcs.AddSvc(gSvc);
                    }

                    if (isPf)
                    {
                        // Present/following data is rebuilt whole: the collection is cleaned
                        // before the new sections are parsed.
                        gEitEvents = gSvc.EitPfEvents;
                        CleanEitPfInfo(gEitEvents);
                        // The fresh Guid is set before parsing, so it changes even if parsing then
                        // fails; in that case the catch block resets it to Guid.Empty.
                        gSvc.EitPfUid = Guid.NewGuid();
                    }
                    else
                    {
                        gEitEvents = gSvc.EitSchedEvents;
                        // For schedule tables CleanEitSchedInfo filters the collection against the
                        // four-day window that this table id covers, computed from iDayNr.
                        CleanEitSchedInfo(gEitEvents, iDayNr);
                        gSvc.EitSchedUid = Guid.NewGuid();
                    }

                    // Log
                    if(m_gLogging.IsInLevel(Logger.CLogging.LOG_LEVEL_METADATA))
                    {
                        m_gLogging.DebugLog(Logger.CLogging.LOG_LEVEL_METADATA, "Processing EIT "
                            + " NwId: " + gSvc.OnwId.ToString()
                            + " TsId: " + gSvc.TsId.ToString()
                            + " SvcId: " + gSvc.SvcId.ToString()
                            + " LogTsIn: " + gSvc.LogTsId.ToString());
                    }

                    // A malformed section throws part way through, after earlier events may
                    // already have been added, which is why the catch block cleans the collection
                    // again.
                    ProcessEitLoop(gEitEvents, gSections, timeOffset, isPf);
                }
                catch(TableContentException e)
                {   
                    // Only content errors are handled here; any other exception leaves the method
                    // with the events already cleaned and the new Guid still in place.
                    if(m_gLogging.IsInLevel(Logger.CLogging.LOG_LEVEL_ERRORS))
                    {
                        m_gLogging.DebugLog(Logger.CLogging.LOG_LEVEL_ERRORS, e.Message.ToString()+ " \n" + e.StackTrace.ToString());
                    }
                    m_gLogging.EventLog(e.Message.ToString());
                    // gEitEvents is only assigned once a service has been found or created.
                    if(null != gEitEvents)
                    {
                        // Delete Service
                        if (null != gSvc)
                        {
                            // Invalidate current EIT
                            if (isPf)
                            {
                                CleanEitPfInfo(gEitEvents);
                                // Guid.Empty marks the service as holding no valid p/f EIT, as
                                // RemoveEitActual also does.
                                gSvc.EitPfUid = Guid.Empty;
                            }
                            else
                            {
                                CleanEitSchedInfo(gEitEvents, iDayNr);
                                gSvc.EitSchedUid = Guid.Empty;
                            }
                        }
                    }
                    // Delete TS and Svcs if required
                    if(null != gSvc && null != gTs && !gSvc.IsAlive && !gSvc.HasRelations)
                    {
                        // A service is dropped only when it is neither alive nor related to
                        // anything, so services still in use keep their place even when their EIT
                        // failed; the TS is never removed here.
                        gTs.TsSvcs.RemoveSvc(gSvc);
                    }
                    Success = false;
                }
                GC.KeepAlive(this);
                // false tells the caller that the content was rejected and the service's event
                // data for this table has been cleared.
                return Success;
            }
            if(m_gLogging.IsInLevel(Logger.CLogging.LOG_LEVEL_ERRORS))
            {
                m_gLogging.DebugLog(Logger.CLogging.LOG_LEVEL_ERRORS, "ProcessEitActual() Invalid LogTsIn or CurNext Indicator");
            }
            // Thrown when LogTsIn is undefined or the sub-table is not current.
            throw new TableProcessingException("ProcessEitActual() Invalid LogTsIn or CurNext Indicator");
        }

        // Remove EIT actual
        public void RemoveEitActual(MultiplexConfig.CTsCollection gInTss,
                       LogTsIdType LogTsIn,
                       TableDefinitions.SubTableKeyType SubTableKey)
        {
            // Logg
            if(m_gLogging.IsInLevel(Logger.CLogging.LOG_LEVEL_CONTENT_METADATA))
            {
                m_gLogging.DebugLog(Logger.CLogging.LOG_LEVEL_CONTENT_METADATA, "Remove EIT Actual");
            }

            // Some checks
            if (!LogTsIn.IsUndefined && SubTableKey.m_CurrentNextIndicator == 1)
            {
                // Accepts the same table ids and computes the same day group as ProcessEitActual,
                // without the byte cast.
                int iDayNr = 0;
                Boolean isPf = false;
                MultiplexConfig.CTs gTs = null;
                MultiplexConfig.CSvc gSvc = null;
                switch(SubTableKey.m_TableId)
                {
                    // EIT_PF_TS
                    case 0x4E:
                        isPf = true;
                        break;
                    // EIT_SCHED_TS
                    case 0x50:
                    case 0x51:
                    case 0x52:
                    case 0x53:
                    case 0x54:
                    case 0x55:
                    case 0x56:
                    case 0x57:
                    case 0x58:
                    case 0x59:
                    case 0x5A:
                    case 0x5B:
                    case 0x5C:
                    case 0x5D:
                    case 0x5E:
                    case 0x5F:
                        // Example: 0x52 (82) gives 328-320 = 8, the third four-day group.
                        iDayNr = (SubTableKey.m_TableId << 2) - 320;
                        break;
                    // Error
                    default:
                        if(m_gLogging.IsInLevel(Logger.CLogging.LOG_LEVEL_ERRORS))
                        {
                            m_gLogging.DebugLog(Logger.CLogging.LOG_LEVEL_ERRORS, "RemoveEitActual() SubTableKey");
                        }
                        throw new TableProcessingException("RemoveEitActual() SubTableKey");
                };

                var tsSelection = new GarleRio.Mux.CommonTypes.LogTsSelType(LogTsIn);
                // Get the TS
                gTs = gInTss.GetTs(tsSelection);
                // A missing TS or service makes the call a no-op; nothing is created on removal.
                if (gTs != null)
                {
                    // Delete Service
                    SvcIdType SiSvcId = new SvcIdType((UInt16)SubTableKey.m_TableIdExtension);
                    // The service id comes from the sub-table key's table id extension, not from
                    // section data, and the lookup uses the stored TS's ONW and TS ids without the
                    // logical TS id.
                    var svcSelection = new GarleRio.Mux.CommonTypes.DvbSvcSelType(gTs.OnwId, gTs.TsId, SiSvcId);
                    gSvc = gTs.TsSvcs.GetSvc(svcSelection);
                    if (gSvc != null)
                    {
                        // Invalidate current EIT
                        if(isPf)
                        {
                            // Clears the same data ProcessEitActual would replace and resets the
                            // Guid to empty.
                            CleanEitPfInfo(gSvc.EitPfEvents);
                            gSvc.EitPfUid = Guid.Empty;
                        }
                        else
                        {
                            CleanEitSchedInfo(gSvc.EitSchedEvents, iDayNr);
                            gSvc.EitSchedUid = Guid.Empty;
                        }

                        // Delete TS and Svcs if required
                        if(!gSvc.IsAlive && !gSvc.HasRelations)
                        {
                            // Same pruning rule as the failure path of ProcessEitActual; the TS
                            // itself stays.
                            gTs.TsSvcs.RemoveSvc(gSvc);
                        }
                    }
                }
                GC.KeepAlive(this);
            }
            else
            {
                if(m_gLogging.IsInLevel(Logger.CLogging.LOG_LEVEL_ERRORS))
                {
                    m_gLogging.DebugLog(Logger.CLogging.LOG_LEVEL_ERRORS, "RemoveEitActual() Invalid LogTsIn or CurNext Indicator");
                }
                throw new TableProcessingException("RemoveEitActual() Invalid LogTsIn or CurNext Indicator");
            }
        }


        // Process EIT other
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean ProcessEitOther(MultiplexConfig.CTsCollection gInTss,
                LogTsIdType         LogTsIn,
                TableDefinitions.SubTableKeyType  SubTableKey,
                TableDefinitions.SectionHolderType[]  gSections,
                TimeSpan timeOffset)
        {
            if (m_gLogging.IsInLevel(Logger.CLogging.LOG_LEVEL_CONTENT_METADATA))
            {
                m_gLogging.DebugLog(Logger.CLogging.LOG_LEVEL_CONTENT_METADATA, "Processing EIT");
            }

            // Some checks
            if(!LogTsIn.IsUndefined && SubTableKey.m_CurrentNextIndicator == 1)
            {
                // Process EITs
                Boolean isPf=false;
                // The "other" variant tracks two TS objects: gTs, the TS on the logical input, and
                // gOtherTs, the TS described by the section, stored in gTs.TsOtherTss.
                int                   iDayNr=0;
                MultiplexConfig.CTs        gOtherTs = null;
                MultiplexConfig.CTs        gTs = null;
                MultiplexConfig.CSvc       gSvc = null;
                MultiplexConfig.CEventCollection gEitEvents = null;
                switch(SubTableKey.m_TableId)
                {
                    // EIT_PF_OTHER
                    case 0x4F:
                        // 0x4F is present/following for another TS; 0x60 to 0x6F are its schedule
                        // tables.
                        isPf = true;
                        break;
                    // EIT_SCHED_OTHER
                    case 0x60:      // EIT_SCHED_OTHER
                    case 0x61:
                    case 0x62:
                    case 0x63:
                    case 0x64:
                    case 0x65:
                    case 0x66:
                    case 0x67:
                    case 0x68:
                    case 0x69:
                    case 0x6A:
                    case 0x6B:
                    case 0x6C:
                    case 0x6D:
                    case 0x6E:
                    case 0x6F:
                        // 0x60 (96) gives 96*4-384 = 0 and 0x6F (111) gives 60, the same day
                        // groups that 0x50 to 0x5F give for the actual TS.
                        iDayNr = (SubTableKey.m_TableId << 2) - 384;
                        break;
                    // Error
                    default:
                        if(m_gLogging.IsInLevel(Logger.CLogging.LOG_LEVEL_ERRORS))
                        {
                            m_gLogging.DebugLog(Logger.CLogging.LOG_LEVEL_ERRORS, "ProcessEitOther() SubTableKey");
                        }
                        throw new TableProcessingException("ProcessEitOther() SubTableKey");
                };

                NwIdType     SiOnwId = new NwIdType();
                TsIdType     SiTsId = new TsIdType();
                SvcIdType    SiSvcId = new SvcIdType();
                Boolean      Success = true;
                // Holds the caught exception only for logging inside the catch block.
                TableContentException e = null;

                try
                {
                    // As in ProcessEitActual, the ids come from the first section only.
                    GetOnwTsSvcIdsFromEit(gSections, out SiOnwId, out SiTsId, out SiSvcId);

                    var tsSelection = new GarleRio.Mux.CommonTypes.LogTsSelType(LogTsIn);
                    // Get the undefined TS, create one if it does not exist
                    gTs = gInTss.GetTs(tsSelection);
                    // Unlike the actual case, a missing input TS is created with undefined ONW and
                    // TS ids, because the section's ids describe another TS, not this one.
                    if (gTs == null)
                    {
                        gTs = new MultiplexConfig.CTs(NwIdType.Undefined, TsIdType.Undefined, LogTsIn);
                        gInTss.AddTs(gTs);
                    }

                    // Get the TS using ONW Id and TS Id
                    var tsOtherSelection = new GarleRio.Mux.CommonTypes.DvbTsSelType(SiOnwId, SiTsId);
                    // Other TSs are keyed by the section's ONW and TS ids inside the input TS; one
                    // seen for the first time is created without a logical TS id.
                    gOtherTs = gTs.GetOtherTs(tsOtherSelection);
                    if (gOtherTs == null)
                    {
                        gOtherTs = new MultiplexConfig.CTs(SiOnwId, SiTsId, LogTsIdType.Undefined);
                        gTs.TsOtherTss.AddTs(gOtherTs);
                    }

                    // Lookup and creation both use the section's ids; the new service takes the
                    // other TS's ids, which were built from the same values.
                    var svcSelection = new GarleRio.Mux.CommonTypes.DvbSvcSelType(SiOnwId, SiTsId, SiSvcId);
                    gSvc  = gOtherTs.TsSvcs.GetSvc(svcSelection);
                    if (gSvc == null)
                    {
                        gSvc = new MultiplexConfig.CSvc(gOtherTs.OnwId, gOtherTs.TsId, gOtherTs.LogTsId, SiSvcId);
                        gOtherTs.TsSvcs.AddSvc(gSvc);
                    }

                    if (isPf)
                    {
                        gEitEvents = gSvc.EitPfEvents;
                        CleanEitPfInfo(gEitEvents);
                        gSvc.EitPfUid = Guid.NewGuid();
                    }
                    else
                    {
                        gEitEvents = gSvc.EitSchedEvents;
                        CleanEitSchedInfo(gEitEvents, iDayNr);
                        gSvc.EitSchedUid = Guid.NewGuid();
                    }

                    // Log
                    if (m_gLogging.IsInLevel(Logger.CLogging.LOG_LEVEL_METADATA))
                    {
                        // The logical TS logged is the input TS's, since the service belongs to
                        // the other TS, which was created with an undefined logical TS id.
                        m_gLogging.DebugLog(Logger.CLogging.LOG_LEVEL_METADATA, "Processing EIT Other"
                        + " NwId: " + gSvc.OnwId.ToString()
                        + " TsId: " + gSvc.TsId.ToString()
                        + " SvcId: " + gSvc.SvcId.ToString()
                        + " LogTsIn: " + gTs.LogTsId.ToString());
                    }

                    ProcessEitLoop(gEitEvents, gSections, timeOffset, isPf);

                }
                catch(TableContentException te)
                {   
                    e = te;
                    if(m_gLogging.IsInLevel(Logger.CLogging.LOG_LEVEL_ERRORS))
                    {
                        m_gLogging.DebugLog(Logger.CLogging.LOG_LEVEL_ERRORS, e.Message.ToString() + " \n" + e.StackTrace.ToString());
                    }
                    m_gLogging.EventLog(e.Message.ToString());
                    // Both gSvc and gEitEvents must be set before the events are cleaned and the
                    // Guid reset.
                    if(null != gSvc && null != gEitEvents)
                    {
                        // Invalidate current EIT
                        if (isPf)
                        { 
                         	CleanEitPfInfo(gEitEvents);
                            gSvc.EitPfUid = Guid.Empty;
                        }
                        else
                        {
                            CleanEitSchedInfo(gEitEvents, iDayNr);
                            gSvc.EitSchedUid = Guid.Empty;
                        }
                    }
                    // Delete Service
                    if(null != gOtherTs)
                    {
                        // Delete Service
                        if (null != gSvc && !gSvc.IsAlive && !gSvc.HasRelations)
                        {
                            // A service is removed only when it is neither alive nor related to
                            // anything.
                            gOtherTs.TsSvcs.RemoveSvc(gSvc);
                        }
                        // Delete OTHER TS
                        if (null != gTs && !gOtherTs.HasRelations)
                        {
                            // The other TS is checked after its service may have been removed, so
                            // losing that service can leave it without relations and let it go
                            // too; the input TS is never removed.
                            gTs.TsOtherTss.RemoveTs(gOtherTs);
                        }
                    }
                    Success = false;
                }
                GC.KeepAlive(this);
                // false signals rejected content; other exception types propagate to the caller.
                return Success;

            }
            if(m_gLogging.IsInLevel(Logger.CLogging.LOG_LEVEL_ERRORS))
            {
                m_gLogging.DebugLog(Logger.CLogging.LOG_LEVEL_ERRORS, "ProcessEitOther() Invalid LogTsIn or CurNext Indicator");
            }
            throw new TableProcessingException("ProcessEitOther() Invalid LogTsIn or CurNext Indicator"); ;
        }

        // Remove EIT other
        public void RemoveEitOther(MultiplexConfig.CTsCollection gInTss,
                       LogTsIdType LogTsIn,
                       TableDefinitions.SubTableKeyType  SubTableKey)
        {
            // Logg
            if (m_gLogging.IsInLevel(Logger.CLogging.LOG_LEVEL_CONTENT_METADATA))
            {
                m_gLogging.DebugLog(Logger.CLogging.LOG_LEVEL_CONTENT_METADATA, "Remove EIT Other");
            }

            // Some checks
            if (!LogTsIn.IsUndefined && SubTableKey.m_CurrentNextIndicator == 1)
            {
                // Same table id mapping and day groups as ProcessEitOther.
                int iDayNr=0;
                Boolean isPf = false;
                MultiplexConfig.CTs gOtherTs = null;
                MultiplexConfig.CTs gTs = null;
                MultiplexConfig.CSvc gSvc = null;

                switch(SubTableKey.m_TableId)
                {
                    // EIT_PF_OTHER
                    case 0x4F:
                        isPf = true;
                        break;
                    // EIT_SCHED_OTHER
                    case 0x60:      // EIT_SCHED_OTHER
                    case 0x61:
                    case 0x62:
                    case 0x63:
                    case 0x64:
                    case 0x65:
                    case 0x66:
                    case 0x67:
                    case 0x68:
                    case 0x69:
                    case 0x6A:
                    case 0x6B:
                    case 0x6C:
                    case 0x6D:
                    case 0x6E:
                    case 0x6F:
                        iDayNr = (SubTableKey.m_TableId << 2) - 384;
                        break;
                    // Error
                    default:
                        if(m_gLogging.IsInLevel(Logger.CLogging.LOG_LEVEL_ERRORS))
                        {
                            m_gLogging.DebugLog(Logger.CLogging.LOG_LEVEL_ERRORS, "RemoveEitOther() SubTableKey");
                        }
                        throw new TableProcessingException("RemoveEitOther() SubTableKey");
                };

                var logTsSelection = new GarleRio.Mux.CommonTypes.LogTsSelType(LogTsIn);
                // Get the TS
                gTs = gInTss.GetTs(logTsSelection);

                // A missing input TS, other TS or service makes the corresponding step a no-op;
                // nothing is created on removal.
                if (gTs != null)
                {


                    // For "other" sub-tables the key carries the TS id in m_SubTableId1 and the
                    // ONW id in m_SubTableId2; these pick the other TS, and the table id extension
                    // picks the service.
                    TsIdType tsIdSelection = new TsIdType(SubTableKey.m_SubTableId1);
                    NwIdType nwIdSelection = new NwIdType(SubTableKey.m_SubTableId2);

                    // Get the TS using ONW Id and TS Id
                    var tsOtherSelection = new GarleRio.Mux.CommonTypes.DvbTsSelType(nwIdSelection, tsIdSelection);
                    gOtherTs = gTs.GetOtherTs(tsOtherSelection);

                    if (gOtherTs != null)
                    {
                        // Delete Service
                        SvcIdType SiSvcId = new SvcIdType((UInt16)SubTableKey.m_TableIdExtension);
                        // The service is looked up under the other TS's stored ids, without a
                        // logical TS id.
                        var svcSelection = new GarleRio.Mux.CommonTypes.DvbSvcSelType(gOtherTs.OnwId, gOtherTs.TsId, SiSvcId);
                        gSvc = gOtherTs.TsSvcs.GetSvc(svcSelection);

                        if (gSvc != null)
                        {
                            // Invalidate current EIT
                            if (isPf)
                            { 
                                // Clears the same data ProcessEitOther would replace and resets
                                // the Guid to empty.
                                CleanEitPfInfo(gSvc.EitPfEvents);
                                gSvc.EitPfUid = Guid.Empty;
                            }
                            else
                            {
                                CleanEitSchedInfo(gSvc.EitSchedEvents, iDayNr);
                                 gSvc.EitSchedUid = Guid.Empty;
                            }

                            // Delete Other TS and Service if required
                            if (!gSvc.IsAlive && !gSvc.HasRelations)
                            {
                                // Same pruning rule for the service as on the failure path of
                                // ProcessEitOther.
                                gOtherTs.TsSvcs.RemoveSvc(gSvc);
                            }
                        }

                        // Delete OTHER TS is required
                        if (!gOtherTs.HasRelations)
                        {
                            // This check runs even when no service matched, so an other TS left
                            // without relations is pruned by any removal aimed at it.
                            gTs.TsOtherTss.RemoveTs(gOtherTs);
                        }
                    }
                }
                GC.KeepAlive(this);
            }
            else
            {
                if(m_gLogging.IsInLevel(Logger.CLogging.LOG_LEVEL_ERRORS))
                {
                    m_gLogging.DebugLog(Logger.CLogging.LOG_LEVEL_ERRORS, "RemoveEitOther() Invalid LogTsIn or CurNext Indicator");
                }
                throw new TableProcessingException("RemoveEitOther() Invalid LogTsIn or CurNext Indicator");
            }
        }

        #endregion

        #region Local Implementation
        


        // CleanEitPfInfo
        private void CleanEitPfInfo(MultiplexConfig.CEventCollection gEitEvents)
        {
            // Log activity
            if(m_gLogging.IsInLevel(Logger.CLogging.LOG_LEVEL_CONTENT_METADATA))
            {
                // Present/following data has no day range, so the whole collection is handed to
                // CleanEvents.
                m_gLogging.DebugLog(Logger.CLogging.LOG_LEVEL_CONTENT_METADATA, "CleanEitPfInfo()");
            }

            // Filter out old events
            gEitEvents.CleanEvents();
            
            GC.KeepAlive(this);
        }

        // ClearEitSchedInfo
        private void CleanEitSchedInfo(MultiplexConfig.CEventCollection gEitEvents, 
                                       int iDayNr)
        {
            // Determine start of day
            Int64 iB;
            // The window bounds use the 40-bit EIT start_time layout that TimeType is built from
            // in ProcessEitLoop: MJD above 24 bits of time of day, so (MJD << 24) is 00:00:00 UTC
            // of that day.
            TimeType mTimeNow = TimeType.FromDateTime(DateTime.UtcNow);
            // The window follows the current UTC date, not any time carried in the sections.
            Int64 iNowMJD = mTimeNow.ToMJD();

            // With iDayNr 0 the start is 0, so the window also reaches back over all earlier
            // dates. Example with today's MJD N: iDayNr 4 gives iB = (N+4)<<24 and iE = (N+8)<<24,
            // days N+4 to N+7; iDayNr 0 gives iB = 0 and iE = (N+4)<<24.
            if (iDayNr == 0)
                iB = 0;
            else
                iB = ((iDayNr+iNowMJD)<<24);

            // Add 4 days
            Int64 iE = ((iDayNr+iNowMJD+4)<<24);
            if(m_gLogging.IsInLevel(Logger.CLogging.LOG_LEVEL_CONTENT_METADATA))
            {
                m_gLogging.DebugLog(Logger.CLogging.LOG_LEVEL_CONTENT_METADATA, "CleanEitSchedInfo()"
                    +" From: " + iB.ToString() 
                    +" To: " + iE.ToString());
            }

            // Filter out old events
            var eventStartToEnde = new GarleRio.Mux.CommonTypes.EventSelType[1];
            // Both bounds are raw start_time values, so no time offset applies to them.
            TimeType mEventEndTime = new TimeType(iE);
            TimeType mEventStartTime = new TimeType(iB);
            var periodEventSelection = new GarleRio.Mux.CommonTypes.PeriodEventSelType(mEventStartTime, mEventEndTime);
            eventStartToEnde[0] = periodEventSelection;
            // The single period selection is wrapped as a Negative subset selection, and
            // FilterEvents decides from that which events remain.
            var subSetSel = new GarleRio.Mux.CommonTypes.EventSubsetSelType(GarleRio.Mux.CommonTypes.SelectionMethod.Negative, eventStartToEnde);
            gEitEvents.FilterEvents(subSetSel);

            GC.KeepAlive(this);
        }

        // Process Eit loop
        private void ProcessEitLoop(MultiplexConfig.CEventCollection     gEitEvents,
                                    TableDefinitions.SectionHolderType[] gSections,
                                    TimeSpan                             timeOffset,
                                    [MarshalAs(UnmanagedType.U1)]Boolean isEitPf)
        {
            // Sections are walked in order, and the section index i also decides Present versus
            // Following for p/f tables.
            Byte[] gSectionData;
            Int32 i = 0;  // section loop 
            // An empty section array parses nothing and returns normally.
            if (0 < gSections.Length)
            {
                while (true)
                {
                    gSectionData = gSections[i].m_gSectionData;
                    int iSectionLength = gSectionData.Length;
                    // Section Basic check
                    if (iSectionLength < 14 + 4 || iSectionLength > 4096)
                    {
                        // At least 18 bytes are needed: the 14-byte EIT header and the 4-byte CRC;
                        // above 4096 bytes exceeds the largest private section.
                        throw new TableContentException("ProcessEitLoop() Basic check failed"
                            + " TableId: " + gSectionData[0].ToString() 
                            + " DataLength: " + iSectionLength.ToString()
                            + " SectionNr: " + i.ToString());
                    }

                    // Section length according to section header
                    int iEitSectionLength = (((gSectionData[1] & 0x0F) << 8) + gSectionData[2]);
                    // section_length is the low 12 bits of bytes 1 and 2 and counts everything
                    // after those three leading bytes, so a 200-byte section must carry 197.
                    if (iEitSectionLength != iSectionLength - 3)
                    {
                        throw new TableContentException("ProcessEitLoop() EIT section length check failed"
                            + " TableId: " + gSectionData[0].ToString()
                            + " SectionNr: " + i.ToString()
                            + " EitSectionLength: " + iEitSectionLength.ToString()
                            + " DataLength: " + gSectionData.Length.ToString());
                    }

                    if (m_gLogging.IsInLevel(Logger.CLogging.LOG_LEVEL_METADATA))
                    {
                        m_gLogging.DebugLog(Logger.CLogging.LOG_LEVEL_METADATA, "Process EIT LOOP "
                            + " SectionNr: " + i.ToString()
                            + " SectionLength: " + iEitSectionLength.ToString());
                    }

                    // Events start right after the 14-byte header and must end before the 4-byte
                    // CRC.
                    Int32 iDescrPos = 14;
                    Int32 iSectionDescrsEnd = gSectionData.Length - 4;
                    EitEventType eEventType;
                    // Each event needs its 12-byte fixed part; fewer remaining bytes end the
                    // section without error.
                    while (iDescrPos + 12 <= iSectionDescrsEnd)
                    {
                        // Fixed part layout: event_id (2 bytes), start_time (5 bytes, kept as one
                        // 40-bit value), duration (3 bytes), then a 16-bit field with
                        // running_status in its top 3 bits, free_CA_mode in bit 4 and
                        // descriptors_loop_length in the low 12 bits.
                        Int32 iEventId = gSectionData[iDescrPos+1] + (gSectionData[iDescrPos]<<8);
                        Int64 iEventStartDate = gSectionData[iDescrPos + 2];
                        iEventStartDate = (iEventStartDate << 8) + gSectionData[iDescrPos +3];
                        iEventStartDate = (iEventStartDate << 8) + gSectionData[iDescrPos +4];
                        iEventStartDate = (iEventStartDate << 8) + gSectionData[iDescrPos +5];
                        iEventStartDate = (iEventStartDate << 8) + gSectionData[iDescrPos +6];
                        Int32 iDuration = gSectionData[iDescrPos+7];
                        iDuration = (iDuration<<8) + gSectionData[iDescrPos+8];
                        iDuration = (iDuration<<8) + gSectionData[iDescrPos+9];
                        Int32 iUpper12Bits = gSectionData[iDescrPos + 10];
                        Int32 iDescrLength = gSectionData[iDescrPos + 11] + ((iUpper12Bits & 0x0F) << 8);
                        // Example: bytes 10 and 11 of 0x94 0x20 give running status 0x94>>5 = 4,
                        // free CA mode 1, and loop length (4<<8)+0x20 = 1056.
                        Int32 iRunningStatus = iUpper12Bits >> 5;
                        Int32 iFreeCaMode = (iUpper12Bits & 0x10) >> 4;

                        TimeType mStartTime = new TimeType(iEventStartDate);
                        // The caller's offset is added to each start time before it is stored;
                        // duration is kept as its raw 24-bit value.
                        mStartTime.AddOffset(timeOffset);

                        eEventType = default(EitEventType);
                        if (isEitPf == true)
                        {
                          // Only section 0 gives Present and section 1 gives Following; events in
                          // any later p/f section keep the enum's default value.
                          if (i == 0)
                            eEventType = EitEventType.Present;
                          else if (i == 1)
                            eEventType = EitEventType.Following;
                        }
                        else
                          eEventType = EitEventType.Schedule;


                        MultiplexConfig.CEvent mEvent = new MultiplexConfig.CEvent(new EventIdType(iEventId), eEventType,
                                    mStartTime, new DurationType(iDuration), new RunningStatusType(iRunningStatus), new FlagType(iFreeCaMode));

                        // EN 300 468 chapter 6.3:
                        //  If the programme information of the current event is changed, e.g. because event_id is changed,   
                        //  the EIT now/next table sections shall be repeated until event_id has changed to a new value. 
                        //  The repetition rate for this period shall conform with the repetition rates for tables in this chapter.
                        // So duplicate now/next events replace the existing ones.
                        gEitEvents.AddOrReplaceEvent(mEvent);

                        // The descriptor loop must end at or before the CRC, or the whole table is
                        // rejected.
                        iDescrPos += 12;
                        Int32 iLoopEnd = iDescrLength + iDescrPos; // there is no trailer after the event loop in EIT
                        if (iLoopEnd > iSectionDescrsEnd)
                        {
                            throw new TableContentException("ProcessEitLoop() DescrLoopLength  check failed"
                                + " TableId: " + gSectionData[0].ToString()
                                + " SectionNr: " + i.ToString()
                                + " DescrLoopLength: " + iDescrLength.ToString()
                                + " DataLength: " + gSectionData.Length.ToString());
                        }

                        // Parse descriptors
                        DescrTagScope ePDSStatus = DescrTagScope.Public;
                        // Private data specifier state starts fresh for each event: descriptors
                        // before a private_data_specifier descriptor are Public with an undefined
                        // specifier, and that descriptor and every later one carry its value as
                        // Private until another replaces it.
                        PrivDataSpecifierType gPDS = PrivDataSpecifierType.Undefined;
                        // iDescrEndPos points at the length byte, so the loop runs only while both
                        // tag and length lie inside the event's loop; a single trailing byte is
                        // left unread and the next event is parsed from that position.
                        for (Int32 iDescrEndPos = iDescrPos + 1; iDescrEndPos < iLoopEnd; iDescrEndPos = iDescrPos + 1)
                        {
                            // Tag
                            Byte iDescrTag = gSectionData[iDescrPos];
                            // Length
                            Byte iDescrLen = gSectionData[iDescrEndPos];
                            // Move to start of Data
                            iDescrPos += 2;
                            Int32 iDescrDataEnd = iDescrPos + iDescrLen;

                            // A descriptor whose data would run past the event's loop end fails
                            // the whole table.
                            if (iDescrDataEnd > iLoopEnd)
                            {
                                throw new TableContentException("ProcessEitLoop() DescrLength  check failed"
                                + " TableId: " + gSectionData[0].ToString()
                                + " SectionNr: " + i.ToString()
                                + " Offset: " + iDescrPos.ToString()
                                + " Tag: " + iDescrTag.ToString()
                                + " Length: " + iDescrLen.ToString());
                            }

                            if (iDescrTag == TableDefinitions.DescrConst.PrivateDataSpecifier)
                            {
                                // The specifier is a 32-bit big-endian value in the first 4 data
                                // bytes; a shorter descriptor is a content error.
                                if (iDescrLen < 4)
                                {
                                    throw new TableContentException("ProcessEitLoop() PrivateDataSpecifier Descr check failed"
                                        + " TableId: " + gSectionData[0].ToString()
                                        + " SectionNr: " + i.ToString()
                                        + " Offset: " + iDescrPos.ToString()
                                        + " Tag: " + iDescrTag.ToString()
                                        + " Length: " + iDescrLen.ToString());
                                }
                                gPDS = new PrivDataSpecifierType(
                                    (uint)((((((gSectionData[iDescrPos] * 256) + gSectionData[iDescrPos+1]) * 256) + gSectionData[iDescrPos+2]) * 256) + gSectionData[iDescrPos+3]));
                                ePDSStatus = DescrTagScope.Private;
                            }

                            // Each descriptor gets its own array of its data bytes, without tag
                            // and length.
                            Byte[] gDescrData = new Byte[iDescrLen];
                            Array.Copy(gSectionData, iDescrPos, gDescrData, 0, iDescrLen);

                            MultiplexConfig.CDescr gDescr = new MultiplexConfig.CDescr(new DescrTagType(iDescrTag),
                                gPDS, ePDSStatus, gDescrData, true);

                            mEvent.EventLoopDescrs.AddDescr(gDescr);

                            // Moves to the next tag; a zero-length descriptor advances by its two
                            // header bytes only.
                            iDescrPos = iDescrDataEnd;
                        }
                    } // while events in EIT
                    i++; // nextsection;
                    // The outer loop ends after the last section; with the length check above it
                    // there is no other exit except an exception.
                    if (i >= gSections.Length)
                    {
                        break;
                    }
                }
            }

            GC.KeepAlive(this);
        }

        // GetOnwTsSvcIdsFromEit
        private void GetOnwTsSvcIdsFromEit(TableDefinitions.SectionHolderType[] gSections,
                                   out NwIdType OnwId,
                                   out TsIdType TsId,
                                   out SvcIdType SvcId)
        {
            // Only section 0 is read; an empty array fails on this index with an
            // IndexOutOfRangeException, which the Process methods do not catch since it is not a
            // TableContentException.
            Byte[] gSectionData = gSections[0].m_gSectionData;    // First section
            Int32 iLength = gSectionData.Length;

            // Section Basic check
            Byte iTableId = gSectionData[0];
            // Any EIT table id is accepted here, actual or other; telling them apart is left to
            // the callers' switch on the sub-table key.
            switch (iTableId)
            {
                case 0x4E:
                case 0x4F:
                case 0x50:
                case 0x51:
                case 0x52:
                case 0x53:
                case 0x54:
                case 0x55:
                case 0x56:
                case 0x57:
                case 0x58:
                case 0x59:
                case 0x5A:
                case 0x5B:
                case 0x5C:
                case 0x5D:
                case 0x5E:
                case 0x5F:
                case 0x60:
                case 0x61:
                case 0x62:
                case 0x63:
                case 0x64:
                case 0x65:
                case 0x66:
                case 0x67:
                case 0x68:
                case 0x69:
                case 0x6A:
                case 0x6B:
                case 0x6C:
                case 0x6D:
                case 0x6E:
                case 0x6F:
                    break;
                default:
                    throw new TableContentException("GetOnwTsIdsFromEit() Basic check failed"
                        + " TableId: " + iTableId.ToString()
                        + " DataLength: " + iLength.ToString());
            };

            // Section length checks
            if (iLength < 18 || iLength > 4096)
            {
                // Same 18 to 4096 byte bounds as ProcessEitLoop, checked before the fixed-offset
                // reads below.
                throw new TableContentException("GetOnwTsIdsFromEit() Basic check failed"
                    + " TableId: " + iTableId.ToString()
                    + " DataLength: " + gSectionData.Length.ToString());
            }

            // Big-endian reads: service_id is the table id extension at bytes 3 and 4,
            // transport_stream_id is at 8 and 9, original_network_id at 10 and 11; bytes 5 to 7
            // are skipped.
            SvcId = new SvcIdType((UInt16)((gSectionData[3] << 8) + gSectionData[4]));
            TsId  = new TsIdType((UInt16)((gSectionData[8] << 8) + gSectionData[9]));
            OnwId = new NwIdType((UInt16)((gSectionData[10] << 8) + gSectionData[11]));

            GC.KeepAlive(this);
        } 
        #endregion
    }
}
