/*
 * Builds DVB event information sections for one service, as present/following or schedule
 * subtables in "actual" or "other" form. The four public methods only pick the first table id and
 * the service, TS and original network ids, then hand over to one of two private builders. The
 * builders select or group events, encode each one with CreateEventItem, put a CreateEitHead head
 * in front and call CSectionWriter.CreateSection per section. Results go back through the ref
 * section array and subtable key. The logger and the descriptor utilities are shared fields, and
 * SetLogLevel keeps their levels in step.
 */
using System;
using System.Collections.Generic;
using GarleRio.Mux.CommonTypes;
using DescriptorUtils;
using Logger;
using MultiplexConfig;
using TableDefinitions;

namespace TableCreators
{
    /// <summary>Creates the event information sections (ETSI EN 300 468 5.2.4).</summary>
    public class CEitCreator
    {
        private CLogging m_gLogging;
        /// <summary>
        /// Used only to build each event's descriptor loop in CreateEventItem.
        /// </summary>
        private CDescriptorUtils m_gDescriptorUtils;

        /// <summary>Constructor.</summary>
        /// <param name="gEventLogHandler">Event logger.</param>
        /// <param name="gDebugLogHandler">Debug logger.</param>
        /// <param name="iLogLevel">Log level.</param>
        public CEitCreator(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            // Both helpers get the same handlers and level, so debug output from event building
            // and from descriptor handling is filtered alike.
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gDescriptorUtils = new CDescriptorUtils(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        /// <summary>Constructor.</summary>
        public CEitCreator()
        {
            m_gLogging = new CLogging();
            m_gDescriptorUtils = new CDescriptorUtils();
        }

        /// <summary>Set a new log level.</summary>
        /// <param name="iLogLevel">Log level.</param>
        public void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
            // Both helpers are updated together so their debug output stays at one level.
            m_gDescriptorUtils.SetLogLevel(iLogLevel);
        }

        /// <summary>Create the EIT present/following actual subtable of a service.</summary>
        public void CreateEitPfActualSubTable(CTsCollection gTssOut, CTs gTsOut, CSvc gSvcOut, CSvc gSvcEit, DateTime CurrentUtcTime, TimeSpan UtcOffset,
                                              bool bFilterPfEvents, int iVersionNr, DescrSortOrderType[] gDescrSorting, bool bAttrRelocation,
                                              ref SectionHolderType[] rgSections, ref SubTableKeyType rLastKey)
        {
            // For "actual", the service id comes from the output service and the TS and network
            // ids from the output TS carrying the table.
            CreateEitPfSubTable(TableIdConst.Eit_Pf_Actual, gTssOut, gTsOut, gSvcOut, gSvcOut.AssignedSvcId, gTsOut.AssignedTsId, gTsOut.AssignedOnwId,
                                gSvcEit, CurrentUtcTime, bFilterPfEvents, iVersionNr, gDescrSorting, bAttrRelocation, ref rgSections, ref rLastKey);
        }

        /// <summary>Create the EIT present/following other subtable of a service of another TS.</summary>
        public void CreateEitPfOtherSubTable(CTsCollection gTssOut, CTs gTsOut, CSvc gSvcOut, CSvc gSvcEit, DateTime CurrentUtcTime, TimeSpan UtcOffset,
                                             bool bFilterPfEvents, int iVersionNr, DescrSortOrderType[] gDescrSorting, bool bAttrRelocation,
                                             ref SectionHolderType[] rgSections, ref SubTableKeyType rLastKey)
        {
            // For "other", every id comes from gSvcEit, the service in the other TS. gTsOut and
            // gSvcOut are still passed on as context for building the descriptor loops.
            CreateEitPfSubTable(TableIdConst.Eit_Pf_Other, gTssOut, gTsOut, gSvcOut, gSvcEit.AssignedSvcId, gSvcEit.AssignedTsId, gSvcEit.AssignedOnwId,
                                gSvcEit, CurrentUtcTime, bFilterPfEvents, iVersionNr, gDescrSorting, bAttrRelocation, ref rgSections, ref rLastKey);
        }

        /// <summary>Create one EIT schedule actual subtable (table_id 0x50 + iTableNr) of a service.</summary>
        /// <param name="iMaxNrOfSegments">Only segments before this one (counted from today 0:00 UTC) are made; negative: all</param>
        /// <param name="iTableNr">Number of the 4-day period (0-15)</param>
        /// <param name="riLastTableNr">Out: number of the last 4-day period that holds events</param>
        public void CreateEitSchedActualSubTable(CTsCollection gTssOut, CTs gTsOut, CSvc gSvcOut, CSvc gSvcEit, DateTime CurrentUtcTime, TimeSpan UtcOffset,
                                                 int iMaxNrOfSegments, int iTableNr, ref int riLastTableNr, int iVersionNr,
                                                 DescrSortOrderType[] gDescrSorting, bool bAttrRelocation,
                                                 ref SectionHolderType[] rgSections, ref SubTableKeyType rLastKey)
        {
            CreateEitSchedSubTable(TableIdConst.Eit_Sched_Actual_Min, gTssOut, gTsOut, gSvcOut, gSvcOut.AssignedSvcId, gTsOut.AssignedTsId, gTsOut.AssignedOnwId,
                                   gSvcEit, CurrentUtcTime, iMaxNrOfSegments, iTableNr, ref riLastTableNr, iVersionNr, gDescrSorting, bAttrRelocation,
                                   ref rgSections, ref rLastKey);
        }

        /// <summary>Create one EIT schedule other subtable (table_id 0x60 + iTableNr) of a service of another TS.</summary>
        public void CreateEitSchedOtherSubTable(CTsCollection gTssOut, CTs gTsOut, CSvc gSvcOut, CSvc gSvcEit, DateTime CurrentUtcTime, TimeSpan UtcOffset,
                                                int iMaxNrOfSegments, int iTableNr, ref int riLastTableNr, int iVersionNr,
                                                DescrSortOrderType[] gDescrSorting, bool bAttrRelocation,
                                                ref SectionHolderType[] rgSections, ref SubTableKeyType rLastKey)
        {
            CreateEitSchedSubTable(TableIdConst.Eit_Sched_Other_Min, gTssOut, gTsOut, gSvcOut, gSvcEit.AssignedSvcId, gSvcEit.AssignedTsId, gSvcEit.AssignedOnwId,
                                   gSvcEit, CurrentUtcTime, iMaxNrOfSegments, iTableNr, ref riLastTableNr, iVersionNr, gDescrSorting, bAttrRelocation,
                                   ref rgSections, ref rLastKey);
        }

        // Section 0 holds the present event, section 1 the following one (EN 300 468 5.2.4); either may be empty
        private void CreateEitPfSubTable(int iTableId, CTsCollection gTssOut, CTs gTsOut, CSvc gSvcOut, SvcIdType SvcId, TsIdType TsId, NwIdType OnwId,
                                         CSvc gSvcEit, DateTime CurrentUtcTime, bool bFilterPfEvents, int iVersionNr,
                                         DescrSortOrderType[] gDescrSorting, bool bAttrRelocation,
                                         ref SectionHolderType[] rgSections, ref SubTableKeyType rLastKey)
        {
            // The level check comes first so the debug string is only built when level 3 output is
            // on.
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "Creating EIT p/f" + " TableId: " + iTableId.ToString() + " SvcId: " + SvcId.ToString());

            CEvent gPresent = null;
            CEvent gFollowing = null;
            CEventCollection gEvents = gSvcEit.EitPfEvents;
            // m_Time holds the 40-bit DVB start_time: MJD in the top 16 bits, then BCD hours,
            // minutes and seconds. Comparing these raw values therefore orders times correctly.
            long lNow = TimeType.FromDateTime(CurrentUtcTime).m_Time;
            for (int i = 0; i < gEvents.NumEvents; i++)
            {
                CEvent gEvent = gEvents[i];
                // Without filtering, events tagged Present or Following are taken as they are, and
                // a later tag overwrites an earlier one. Untagged events, and every event when
                // filtering, go through the time rules below.
                if (!bFilterPfEvents && (gEvent.EventType == EitEventType.Present))
                    gPresent = gEvent;
                else if (!bFilterPfEvents && (gEvent.EventType == EitEventType.Following))
                    gFollowing = gEvent;
                else if (gEvent.StartTime.m_Time <= lNow)
                {
                    // Started: the latest started event is the present one
                    if ((gPresent == null) || (gPresent.StartTime.m_Time < gEvent.StartTime.m_Time))
                        gPresent = gEvent;
                }
                else if ((gFollowing == null) || (gEvent.StartTime.m_Time < gFollowing.StartTime.m_Time))
                    gFollowing = gEvent;
            }

            // Exactly two sections are made, numbered 0 and 1 with last_section_number 1, even
            // when there is no present or following event.
            rgSections = new SectionHolderType[2];
            CEvent[] rgPfEvents = new CEvent[] { gPresent, gFollowing };
            for (int iSectionNr = 0; iSectionNr < 2; iSectionNr++)
            {
                // A p/f subtable has only sections 0 and 1, so segment_last_section_number is 1
                // and last_table_id is the table itself.
                List<byte> gBody = CreateEitHead(TsId, OnwId, 1, iTableId);
                if (rgPfEvents[iSectionNr] != null)
                    gBody.AddRange(CreateEventItem(gTssOut, gTsOut, gSvcOut, rgPfEvents[iSectionNr], gDescrSorting, bAttrRelocation));
                // 8 bytes of section header, the body including the 6-byte EIT head, and the
                // 4-byte CRC must fit. One event cannot be split over sections, so an oversized
                // event is an error.
                if (8 + gBody.Count + 4 > EitConst.MaxSectSize)
                    throw new TableAssembler.TableAssemblingException("CreateEitPfSubTable() Event too long" + " SvcId: " + SvcId.ToString());
                rgSections[iSectionNr].m_gSectionData = CSectionWriter.CreateSection(iTableId, false, SvcId.m_SvcId, iVersionNr, iSectionNr, 1, gBody.ToArray());
            }
            rLastKey = new SubTableKeyType(iTableId, SvcId.m_SvcId, 1, PidConst.Eit_Pf_Actual);
        }

        // Events are put in segments of 3 hours counted from today 0:00 UTC; table iTableNr holds the
        // 32 segments of days 4*iTableNr to 4*iTableNr+3. Each segment up to the last one with events
        // has at least one section, numbered 8*segment + n (EN 300 468 5.2.4, TR 101 211 4.1.4).
        private void CreateEitSchedSubTable(int iFirstTableId, CTsCollection gTssOut, CTs gTsOut, CSvc gSvcOut, SvcIdType SvcId, TsIdType TsId, NwIdType OnwId,
                                            CSvc gSvcEit, DateTime CurrentUtcTime, int iMaxNrOfSegments, int iTableNr, ref int riLastTableNr, int iVersionNr,
                                            DescrSortOrderType[] gDescrSorting, bool bAttrRelocation,
                                            ref SectionHolderType[] rgSections, ref SubTableKeyType rLastKey)
        {
            // Each 4-day period has its own table id, e.g. the actual base plus iTableNr 2 gives
            // the third schedule table.
            int iTableId = iFirstTableId + iTableNr;
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "Creating EIT schedule" + " TableId: " + iTableId.ToString() + " SvcId: " + SvcId.ToString());

            long lTodayMjd = TimeType.FromDateTime(CurrentUtcTime).ToMJD();
            int iNrSegments = EitConst.MaxNrFourDayPeriods * EitConst.NrSegmentsPerFourDayPeriod;
            List<CEvent>[] rgSegments = new List<CEvent>[EitConst.NrSegmentsPerFourDayPeriod];
            // Starting at 0 means segment 0 is always built, so a table with no events still gets
            // one empty section.
            int iLastSegment = 0;
            // Raised over all events in range, not just this table's, so every call for the same
            // service reports the same last table.
            riLastTableNr = 0;
            CEventCollection gEvents = gSvcEit.EitSchedEvents;
            // Sorting happens in place on the service's collection, so events within a segment
            // keep the sorted order.
            gEvents.SortEvents();
            for (int i = 0; i < gEvents.NumEvents; i++)
            {
                CEvent gEvent = gEvents[i];
                long lDay = gEvent.StartTime.ToMJD() - lTodayMjd;
                long lTime = gEvent.StartTime.m_Time;
                // The hour is read from the two BCD digits in bits 23-16, e.g. a time of 14:30:00
                // gives 1*10 + 4 = 14.
                int iHour = (int)(((lTime >> 20) & 0xF) * 10 + ((lTime >> 16) & 0xF));
                // Eight 3-hour segments per day: an event tomorrow at 14:30 gets segment 1*8 +
                // 14/3 = 12.
                long lSegment = lDay * 8 + iHour / 3;
                // Events before today 0:00 UTC, beyond the last period, or at or after
                // iMaxNrOfSegments (when that is not negative) are left out everywhere, including
                // the last-table count.
                if ((lSegment < 0) || (lSegment >= iNrSegments) || ((iMaxNrOfSegments >= 0) && (lSegment >= iMaxNrOfSegments)))
                    continue;
                // The period number is taken before the filter below, so events of other tables
                // still raise riLastTableNr.
                riLastTableNr = Math.Max(riLastTableNr, (int)(lSegment / EitConst.NrSegmentsPerFourDayPeriod));
                if (lSegment / EitConst.NrSegmentsPerFourDayPeriod != iTableNr)
                    continue;
                // This is the index within this table; with 32 segments per period, segment 40 is
                // table 1, index 8.
                int iSegment = (int)(lSegment % EitConst.NrSegmentsPerFourDayPeriod);
                if (rgSegments[iSegment] == null)
                    rgSegments[iSegment] = new List<CEvent>();
                rgSegments[iSegment].Add(gEvent);
                iLastSegment = Math.Max(iLastSegment, iSegment);
            }

            // Sections per segment, an event is never split
            List<byte[]>[] rgSegmentBodies = new List<byte[]>[iLastSegment + 1];
            // Segments without events up to iLastSegment still get one empty section, so numbering
            // has no missing segment before the last used one.
            for (int iSegment = 0; iSegment <= iLastSegment; iSegment++)
            {
                rgSegmentBodies[iSegment] = new List<byte[]>();
                List<byte> gLoop = new List<byte>();
                if (rgSegments[iSegment] != null)
                {
                    foreach (CEvent gEvent in rgSegments[iSegment])
                    {
                        byte[] gItem = CreateEventItem(gTssOut, gTsOut, gSvcOut, gEvent, gDescrSorting, bAttrRelocation);
                        // The 6 is the EIT head repeated in every section. When the next event
                        // would overflow, the current loop is closed as a section and the event
                        // starts a new one.
                        if (8 + 6 + gLoop.Count + gItem.Length + 4 > EitConst.MaxSectSize)
                        {
                            // An empty loop means this single event does not fit a section on its
                            // own.
                            if (gLoop.Count == 0)
                                throw new TableAssembler.TableAssemblingException("CreateEitSchedSubTable() Event too long" + " SvcId: " + SvcId.ToString());
                            rgSegmentBodies[iSegment].Add(gLoop.ToArray());
                            gLoop.Clear();
                        }
                        gLoop.AddRange(gItem);
                    }
                }
                // The remaining loop is always added, which is what gives an empty segment its
                // single empty section.
                rgSegmentBodies[iSegment].Add(gLoop.ToArray());
                // More sections would spill into the next segment's number range.
                if (rgSegmentBodies[iSegment].Count > EitConst.NrSectionsPerSegment)
                    throw new TableAssembler.TableAssemblingException("CreateEitSchedSubTable() Too many sections in segment" + " SvcId: " + SvcId.ToString());
            }

            // last_section_number of the subtable: if segment 12 is the last one and holds 2
            // sections, it is 12*8 + 1 = 97.
            int iLastSectionNr = iLastSegment * EitConst.NrSectionsPerSegment + rgSegmentBodies[iLastSegment].Count - 1;
            List<SectionHolderType> gSections = new List<SectionHolderType>();
            for (int iSegment = 0; iSegment <= iLastSegment; iSegment++)
            {
                // Per-segment value for the head, e.g. segment 3 with one section gives 24.
                int iSegmentLastSectionNr = iSegment * EitConst.NrSectionsPerSegment + rgSegmentBodies[iSegment].Count - 1;
                for (int i = 0; i < rgSegmentBodies[iSegment].Count; i++)
                {
                    // last_table_id points at the highest period holding events, counted from the
                    // same first table id.
                    List<byte> gBody = CreateEitHead(TsId, OnwId, iSegmentLastSectionNr, iFirstTableId + riLastTableNr);
                    gBody.AddRange(rgSegmentBodies[iSegment][i]);
                    SectionHolderType gSection = new SectionHolderType();
                    // Section numbers restart at 8*segment for each segment, so numbers within a
                    // segment are consecutive but gaps appear between segments.
                    gSection.m_gSectionData = CSectionWriter.CreateSection(iTableId, false, SvcId.m_SvcId, iVersionNr,
                                                                           iSegment * EitConst.NrSectionsPerSegment + i, iLastSectionNr, gBody.ToArray());
                    gSections.Add(gSection);
                }
            }
            rgSections = gSections.ToArray();
            // The key is formed from this table id and the service id.
            rLastKey = new SubTableKeyType(iTableId, SvcId.m_SvcId, 1, PidConst.Eit_Sched_Actual);
        }

        // transport_stream_id, original_network_id, segment_last_section_number, last_table_id
        private List<byte> CreateEitHead(TsIdType TsId, NwIdType OnwId, int iSegmentLastSectionNr, int iLastTableId)
        {
            // The ids are written big-endian; the last two fields are cut to one byte each.
            List<byte> gHead = new List<byte>();
            gHead.Add((byte)(TsId.m_TsId >> 8));
            gHead.Add((byte)TsId.m_TsId);
            gHead.Add((byte)(OnwId.m_NwId >> 8));
            gHead.Add((byte)OnwId.m_NwId);
            gHead.Add((byte)iSegmentLastSectionNr);
            gHead.Add((byte)iLastTableId);
            return gHead;
        }

        private byte[] CreateEventItem(CTsCollection gTssOut, CTs gTsOut, CSvc gSvcOut, CEvent gEvent,
                                       DescrSortOrderType[] gDescrSorting, bool bAttrRelocation)
        {
            // The descriptor loop is built first because its length goes into the event's fixed
            // header.
            byte[] gLoop = CSectionWriter.CreateDescrLoop(m_gDescriptorUtils, gTssOut, gTsOut, gSvcOut, null, gEvent.EventLoopDescrs,
                                                          gDescrSorting, bAttrRelocation);
            int iEventId = gEvent.EventId.m_EventId;
            long lStart = gEvent.StartTime.m_Time;
            int iDuration = gEvent.Duration.m_Duration;
            List<byte> gItem = new List<byte>();
            gItem.Add((byte)(iEventId >> 8));
            gItem.Add((byte)iEventId);
            // The five bytes of the 40-bit start time are written most significant first, with
            // shifts of 32, 24, 16, 8 and 0.
            for (int i = 0; i < 5; i++)
                gItem.Add((byte)(lStart >> (8 * (4 - i))));
            // duration is a 24-bit field, taken from the low three bytes.
            gItem.Add((byte)(iDuration >> 16));
            gItem.Add((byte)(iDuration >> 8));
            gItem.Add((byte)iDuration);
            // running_status takes 3 bits and free_CA_mode 1 bit; the low nibble carries the top
            // bits of the 12-bit descriptors_loop_length, and the next byte carries its low 8
            // bits.
            gItem.Add((byte)(((gEvent.RunningStatus.m_RunningStatus & 7) << 5) | ((gEvent.FreeCaMode.m_Flag & 1) << 4) | (gLoop.Length >> 8)));
            gItem.Add((byte)gLoop.Length);
            gItem.AddRange(gLoop);
            return gItem.ToArray();
        }
    }
}
