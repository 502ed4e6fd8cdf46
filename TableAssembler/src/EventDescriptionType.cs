using System;
using Logger;
using DescriptorUtils;
using GarleRio.Mux.CommonTypes;

namespace TableAssembler
{
    /// <summary>
    /// EventDescription.
    /// </summary>
    public struct EventDescriptionType
    {
        #region Public fields

        /// <summary>
        /// Event id.
        /// </summary>
        public EventIdType m_EventId;

        /// <summary>
        /// Event type.
        /// </summary>
        public EitEventType m_EventType;

        /// <summary>
        /// Event start time.
        /// </summary>
        public TimeType m_StartTime;

        /// <summary>
        /// Event duration.
        /// </summary>
        public DurationType m_Duration;

        /// <summary>
        /// Event running status.
        /// </summary>
        public RunningStatusType m_RunningStatus;
        
        /// <summary>
        /// Event free_CA_mode.
        /// </summary>
        public FlagType m_FreeCaMode;
        
        /// <summary>
        /// Event descriptors.
        /// </summary>
        public ValueType[] m_gEventDescrs;
        #endregion

        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="eventId">Event id.</param>
        /// <param name="eventType">Event type.</param>
        /// <param name="startTime">Event start time.</param>
        /// <param name="duration">Event duration.</param>
        /// <param name="runningStatus">Event running status.</param>
        /// <param name="freeCaMode">Event free_CA_mode.</param>
        /// <param name="eventDescrs">Event descriptors.</param>
        public EventDescriptionType(
            EventIdType eventId,
            EitEventType eventType,
            TimeType startTime,
            DurationType duration,
            RunningStatusType runningStatus,
            FlagType freeCaMode,
            ValueType[] eventDescrs)
        {
            m_EventId = eventId;
            m_EventType = eventType;
            m_StartTime = startTime;
            m_Duration = duration;
            m_RunningStatus = runningStatus;
            m_FreeCaMode = freeCaMode;
            m_gEventDescrs = eventDescrs;
        }
        #endregion
    }
}
