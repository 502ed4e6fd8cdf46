/*
 * Models one programme-guide event: its id, type, start time, duration, running status, free-CA
 * mode and event-loop descriptors. Id, type, start time and duration are fixed at construction,
 * while running status and free-CA mode can still be changed. The IItem members let a generic
 * collection match events by id alone, order them by start time and then id, and test them against
 * a list of selectors.
 */
using GarleRio.Mux.CommonTypes;
using System;
using System.Runtime.InteropServices;

namespace MultiplexConfig
{
    public partial class CEvent : IItem
    {
        #region Private fields

        private EventIdType m_EventId;
        private EitEventType m_EventType;
        private TimeType m_StartTime;
        private DurationType m_Duration;
        private RunningStatusType m_RunningStatus;
        private FlagType m_FreeCaMode;
        /// <summary>
        /// Starts empty. The getter hands out this instance itself, so descriptors added through
        /// EventLoopDescrs change this event.
        /// </summary>
        private CDescrCollection m_gEventLoopDescrs;

        #endregion Private fields
        #region Public constructors

        /// <summary>
        /// Every value is stored as given; no range or Undefined checks happen here.
        /// </summary>
        public CEvent(EventIdType eventId, EitEventType eventType, TimeType startTime, DurationType duration, RunningStatusType runningStatus, FlagType freeCaMode)
        {
            m_EventId = eventId;
            m_EventType = eventType;
            m_StartTime = startTime;
            m_Duration = duration;
            m_RunningStatus = runningStatus;
            m_FreeCaMode = freeCaMode;
            m_gEventLoopDescrs = new CDescrCollection();
        }

        #endregion Public constructors
        #region Public properties

        public EventIdType EventId
        {
            get { return m_EventId; }
        }

        public EitEventType EventType
        {
            get { return m_EventType; }
        }

        public TimeType StartTime
        {
            get { return m_StartTime; }
        }

        public DurationType Duration
        {
            get { return m_Duration; }
        }

        public RunningStatusType RunningStatus
        {
            get { return m_RunningStatus; }

            set { m_RunningStatus = value; }
        }

        public FlagType FreeCaMode
        {
            get { return m_FreeCaMode; }

            set { m_FreeCaMode = value; }
        }

        public CDescrCollection EventLoopDescrs
        {
            get { return m_gEventLoopDescrs; }
        }

        /// <summary>
        /// True only when at least one event-loop descriptor is attached.
        /// </summary>
        public bool HasRelations
        {
            // The result is marshalled as a one-byte boolean for interop callers.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool eRetVal = (m_gEventLoopDescrs.NumDescrs > 0);
                // GC.KeepAlive keeps the instance reachable until after the descriptor count has
                // been read.
                GC.KeepAlive(this);
                return eRetVal;
            }
        }

        #endregion Public properties
        #region Virtual methods

        /// <summary>
        /// Matches on event id alone; start time, type and the other fields are ignored. A null
        /// item gives false, and an item that is not a CEvent makes the cast throw
        /// InvalidCastException.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IdsAreEqual(IItem gItem)
        {
            if (gItem == null)
                return false;
            else
            {
                bool eIdsAreEqual;
                CEvent gEvent = (CEvent)gItem;

                eIdsAreEqual = (m_EventId == gEvent.m_EventId);

                GC.KeepAlive(this);

                return eIdsAreEqual;
            }
        }

        /// <summary>
        /// Orders by start time first and uses the event id only to break ties. A null item
        /// compares as equal and returns 0.
        /// </summary>
        public virtual Int32 Compare(IItem gItem)
        {
            if (gItem == null)
                return 0;
            else
            {
                Int32 iEventId1;
                Int32 iEventId2;
                Int64 lTime1;
                Int64 lTime2;

                CEvent gEvent = (CEvent)gItem;

                lTime1 = m_StartTime.m_Time;
                lTime2 = gEvent.m_StartTime.m_Time;
                // A later start time sorts after, whatever the ids are.
                if (lTime1 > lTime2)
                    return 1;
                else
                    if (lTime1 == lTime2)
                {
                    iEventId1 = m_EventId.m_EventId;
                    iEventId2 = gEvent.m_EventId.m_EventId;
                    if (iEventId1 > iEventId2)
                        return 1;
                    else
                    {
                        // With equal times and ids 5 against 7, iRetVal flips from 0 to ~0, which
                        // is -1. Equal ids keep 0.
                        Int32 iRetVal = 0;
                        if (iEventId1 != iEventId2)
                            iRetVal = ~iRetVal;
                        return iRetVal;
                    } //else
                } //if
                else                    
                    return -1;
            }
        }
        
        /// <summary>
        /// Returns true as soon as any selector matches under the single-selector overload. A null
        /// or empty array gives false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsSelected(SelectionMethod eSelMethod, ItemSelType[] gItemSels)
        {
            if (gItemSels == null)
                return false;
            else
            {
                Int32 iItemSelIdx;
                bool eFound = false;

                // The !eFound condition stops the loop at the first match, so later selectors are
                // not evaluated.
                for (iItemSelIdx = 0; iItemSelIdx < gItemSels.Length && !eFound; iItemSelIdx++)
                    eFound = IsSelected(eSelMethod, gItemSels[iItemSelIdx]);

                return eFound;
            }
        }

        #endregion Virtual methods
    } //class
}
