/*
 * Picks packet identifiers, as a single PID or a MinPid-to-MaxPid range, inside a transport stream
 * named either by DVB network and TS IDs or by a logical TS ID. The single-PID selectors use the
 * same MinPid and MaxPid fields as the range selectors and set both to the one PID, so a reader of
 * MinPid and MaxPid sees a single PID as a range whose ends are equal. PidSel holds only static
 * factories that forward to the four constructors. ElemSubsetSelType pairs a SelectionMethod with
 * an array of PidSelType values that may mix all four kinds, each boxed.
 */
using System;

namespace GarleRio.Mux.CommonTypes
{
    //---- DvbPidSelType -----
    /// <summary>Immutable struct that represents a DVB PID selector.</summary>
    [Serializable]
    public struct DvbPidSelType : DvbSelType, PidSelType
    {
        /// <summary>Transport stream ID.</summary>
        private TsIdType m_TsId;//immutable
        /// <summary>Organizational network ID.</summary>
        private NwIdType m_OnwId;//immutable
        /// <summary>Minimum PID.</summary>
        private PidType m_MinPid;//immutable
        /// <summary>Maximum PID.</summary>
        private PidType m_MaxPid;//immutable

        /// <summary>Immutable TsId property.</summary>
        public TsIdType TsId//immutable
        {
            get { return m_TsId; }
            private set { m_TsId = value; }
        }

        /// <summary>Immutable OnwId property.</summary>
        public NwIdType OnwId//immutable
        {
            get { return m_OnwId; }
            private set { m_OnwId = value; }
        }

        /// <summary>Immutable Pid property.</summary>
        public PidType Pid//immutable
        {
            // Pid reads MinPid, and its private setter writes both ends, so for a single-PID
            // selector the two bounds stay equal.
            get { return m_MinPid; }
            private set { m_MinPid = value; m_MaxPid = value; }
        }

        /// <summary>Immutable MinPid property.</summary>
        public PidType MinPid//immutable
        {
            // MinPid and MaxPid share their backing fields with Pid, so both read the same value
            // on a selector built from one PID.
            get { return m_MinPid; }
            private set { m_MinPid = value; }
        }
        /// <summary>Immutable MaxPid property.</summary>
        public PidType MaxPid//immutable
        {
            get { return m_MaxPid; }
            private set { m_MaxPid = value; }
        }

        /// <summary>Construct a DvbPidSelType.</summary>
        /// <param name="onwId">Specifies the organizational network ID for the PID selection.</param>
        /// <param name="tsId">Specifies the transport stream ID for the PID selection.</param>
        /// <param name="pid">Specifies the PID for the PID selection.</param>
        public DvbPidSelType(NwIdType onwId, TsIdType tsId, PidType pid)
        {
            // Fields are filled one at a time; C# requires every field of a struct to be assigned
            // before its constructor returns.
            NwIdType ond = onwId;
            m_OnwId = ond;
            TsIdType tsd = tsId;
            m_TsId = tsd;
            PidType pd = pid;
            // The one PID fills both ends, so with pid 256 MinPid and MaxPid both read 256.
            m_MinPid = pd;
            m_MaxPid = pd;
        }

        /// <summary>Returns a string representation of the object.</summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            // Only MinPid is printed, since it equals MaxPid here; IDs printing as 1 and 2 with
            // PID 256 give "(1,2,256)".
            return "(" + m_OnwId.ToString() + "," + m_TsId.ToString() + "," +
                m_MinPid.ToString() + ")";
        }
    }

    //---- LogPidSelType -----
    /// <summary>Immutable struct that represents a logical TS PID selector.</summary>
    [Serializable]
    public struct LogPidSelType : LogSelType, PidSelType
    {
        /// <summary>Logical TS ID.</summary>
        private LogTsIdType m_LogTsId;//immutable
        /// <summary>Minimum PID.</summary>
        private PidType m_MinPid;//immutable
        /// <summary>Maximum PID.</summary>
        private PidType m_MaxPid;//immutable
        /// <summary>Immutable LogTsId property.</summary>
        public LogTsIdType LogTsId//immutable
        {
            get { return m_LogTsId; }
            private set { m_LogTsId = value; }
        }

        /// <summary>Immutable Pid property.</summary>
        public PidType Pid//immutable
        {
            // As in the DVB form, Pid is MinPid, and setting it sets both ends.
            get { return m_MinPid; }
            private set { m_MinPid = value; m_MaxPid = value; }
        }

        /// <summary>Immutable MinPid property.</summary>
        public PidType MinPid//immutable
        {
            get { return m_MinPid; }
            private set { m_MinPid = value; }
        }
        /// <summary>Immutable MaxPid property.</summary>
        public PidType MaxPid//immutable
        {
            get { return m_MaxPid; }
            private set { m_MaxPid = value; }
        }

        /// <summary>Construct a LogPidSelType.</summary>
        /// <param name="logId">Specifies the logical TS ID for the PID selection.</param>
        /// <param name="pid">Specifies the PID for the PID selection.</param>
        public LogPidSelType(LogTsIdType logId, PidType pid)
        {
            LogTsIdType lid = logId;
            m_LogTsId = lid;
            PidType pd = pid;
            // Both bounds take the single PID, which gives a range of one.
            m_MinPid = pd;
            m_MaxPid = pd;
        }

        /// <summary>Returns a string representation of the object.</summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            // Prints the logical TS ID and the PID, for example "(9,256)".
            return "(" + m_LogTsId.ToString() + "," + m_MinPid.ToString() + ")";
        }
    }

    //---- DvbPidRangeSelType -----

    /// <summary>Immutable struct that represents a DVB PID range selector.</summary>
    [Serializable]
    public struct DvbPidRangeSelType : DvbSelType, PidSelType
    {
        /// <summary>Transport stream ID.</summary>
        private TsIdType m_TsId;//immutable
        /// <summary>Organizational network ID.</summary>
        private NwIdType m_OnwId;//immutable
        /// <summary>Minimum PID.</summary>
        private PidType m_MinPid;//immutable
        /// <summary>Maximum PID.</summary>
        private PidType m_MaxPid;//immutable

        /// <summary>Immutable TsId property.</summary>
        public TsIdType TsId//immutable
        {
            get { return m_TsId; }
            private set { m_TsId = value; }
        }

        /// <summary>Immutable OnwId property.</summary>
        public NwIdType OnwId//immutable
        {
            get { return m_OnwId; }
            private set { m_OnwId = value; }
        }

        /// <summary>Immutable MinPid property.</summary>
        public PidType MinPid//immutable
        {
            // This range selector has no Pid property; MinPid and MaxPid are set separately from
            // two arguments.
            get { return m_MinPid; }
            private set { m_MinPid = value; }
        }
        /// <summary>Immutable MaxPid property.</summary>
        public PidType MaxPid//immutable
        {
            get { return m_MaxPid; }
            private set { m_MaxPid = value; }
        }

        /// <summary>Construct a DvbPidRangeSelType.</summary>
        /// <param name="onwId">Specifies the organizational network ID for the PID range selection.</param>
        /// <param name="tsId">Specifies the transport stream ID for the PID range selection.</param>
        /// <param name="minPid">Specifies the minimum PID for the PID range selection.</param>
        /// <param name="maxPid">Specifies the maximum PID for the PID range selection.</param>
        public DvbPidRangeSelType(NwIdType onwId, TsIdType tsId, PidType minPid,
                PidType maxPid)
        {
            // Both bounds are stored exactly as passed. The constructor does not compare minPid
            // with maxPid.
            NwIdType ond = onwId;
            m_OnwId = ond;
            TsIdType tsd = tsId;
            m_TsId = tsd;
            PidType pd = minPid;
            m_MinPid = pd;
            PidType px = maxPid;
            m_MaxPid = px;
        }

        /// <summary>Returns a string representation of the object.</summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            // The bounds are joined with two dots; IDs 1 and 2 with PIDs 32 to 47 print as
            // "(1,2,32..47)". An equal pair such as 32 and 32 prints "(1,2,32..32)", unlike the
            // single-PID form.
            return "(" + m_OnwId.ToString() + "," + m_TsId.ToString() + "," +
                m_MinPid.ToString() + ".." + m_MaxPid.ToString() + ")";
        }
    }

    //---- LogPidRangeSelType -----

    /// <summary>Immutable struct that represents a logical TS PID range selector.</summary>
    [Serializable]
    public struct LogPidRangeSelType : LogSelType, PidSelType
    {
        /// <summary>Logical TS ID.</summary>
        private LogTsIdType m_LogTsId;//immutable
        /// <summary>Minimum PID.</summary>
        private PidType m_MinPid;//immutable
        /// <summary>Maximum PID.</summary>
        private PidType m_MaxPid;//immutable
        /// <summary>Immutable LogTsId property.</summary>
        public LogTsIdType LogTsId//immutable
        {
            get { return m_LogTsId; }
            private set { m_LogTsId = value; }
        }

        /// <summary>Immutable MinPid property.</summary>
        public PidType MinPid//immutable
        {
            get { return m_MinPid; }
            private set { m_MinPid = value; }
        }
        /// <summary>Immutable MaxPid property.</summary>
        public PidType MaxPid//immutable
        {
            get { return m_MaxPid; }
            private set { m_MaxPid = value; }
        }

        /// <summary>Construct a LogPidRangeSelType.</summary>
        /// <param name="logId">Specifies the logical TS ID for the PID range selection.</param>
        /// <param name="minPid">Specifies the minimum PID for the PID range selection.</param>
        /// <param name="maxPid">Specifies the maximum PID for the PID range selection.</param>
        public LogPidRangeSelType(LogTsIdType logId, PidType minPid, PidType maxPid)
        {
            // The logical-ID counterpart of the DVB range selector: no network or TS ID, and
            // bounds stored as given.
            LogTsIdType lid = logId;
            m_LogTsId = lid;
            PidType pd = minPid;
            m_MinPid = pd;
            PidType px = maxPid;
            m_MaxPid = px;
        }

        /// <summary>Returns a string representation of the object.</summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            // Same range text without the DVB IDs; logical ID 9 with PIDs 32 to 47 gives
            // "(9,32..47)".
            return "(" + m_LogTsId.ToString() + "," + m_MinPid.ToString() + ".." +
                m_MaxPid.ToString() + ")";
        }
    }

    /// <summary>This class is a factory for the PidSelType types.</summary>
    [Serializable]
    public struct PidSel
    {

        //---- DvbPidSelType -----

        /// <summary>Factory method a construct a DvbPidSelType.</summary>
        /// <param name="onwId">Specifies the organizational network ID for the PID selection.</param>
        /// <param name="tsId">Specifies the transport stream ID for the PID selection.</param>
        /// <param name="pid">Specifies the PID for the PID selection.</param>
        /// <returns>The constructed DvbPidSelType.</returns>
        public static DvbPidSelType DvbPidSel(NwIdType onwId, TsIdType tsId, PidType pid)
        {
            // The local has the same name as the method, which C# allows; the struct is returned
            // by value, so the caller gets its own copy.
            DvbPidSelType DvbPidSel = new DvbPidSelType(onwId, tsId, pid);
            return DvbPidSel;
        }

        //---- LogPidSelType -----

        /// <summary>Factory method a construct a LogPidSelType.</summary>
        /// <param name="logId">Specifies the logical TS ID for the PID selection.</param>
        /// <param name="pid">Specifies the PID for the PID selection.</param>
        /// <returns>The constructed LogPidSelType.</returns>
        public static LogPidSelType LogPidSel(LogTsIdType logId, PidType pid)
        {
            // Forwards to the single-PID logical constructor, which sets MinPid and MaxPid to the
            // same value.
            LogPidSelType LogPidSel = new LogPidSelType(logId, pid);
            return LogPidSel;
        }

        //---- DvbPidRangeSelType -----

        /// <summary>Factory method a construct a DvbPidRangeSelType.</summary>
        /// <param name="onwId">Specifies the organizational network ID for the PID range selection.</param>
        /// <param name="tsId">Specifies the transport stream ID for the PID range selection.</param>
        /// <param name="minPid">Specifies the minimum PID for the PID range selection.</param>
        /// <param name="maxPid">Specifies the maximum PID for the PID range selection.</param>
        /// <returns>The constructed DvbPidRangeSelType.</returns>
        public static DvbPidRangeSelType DvbPidRangeSel(NwIdType onwId, TsIdType tsId,
                PidType minPid, PidType maxPid)
        {
            // Arguments go through in the same order as the constructor: network, TS, lower bound,
            // upper bound.
            DvbPidRangeSelType DvbPidRangeSel = new DvbPidRangeSelType(onwId, tsId, minPid, maxPid);
            return DvbPidRangeSel;
        }

        //---- LogPidRangeSelType -----

        /// <summary>Factory method a construct a LogPidRangeSelType.</summary>
        /// <param name="logId">Specifies the logical TS ID for the PID range selection.</param>
        /// <param name="minPid">Specifies the minimum PID for the PID range selection.</param>
        /// <param name="maxPid">Specifies the maximum PID for the PID range selection.</param>
        /// <returns>The constructed LogPidRangeSelType.</returns>
        public static LogPidRangeSelType LogPidRangeSel(LogTsIdType logId, PidType minPid,
                PidType maxPid)
        {
            // The logical range form; minPid is the lower bound and maxPid the upper bound.
            LogPidRangeSelType logPidRangeSel = new LogPidRangeSelType(logId, minPid,
                    maxPid);
            return logPidRangeSel;
        }
    }

    /// <summary>Immutable struct that represents an elementary stream selector.</summary>
    [Serializable]
    public struct ElemSubsetSelType
    {
        /// <summary>Selection method.</summary>
        private SelectionMethod m_SelMethod;//immutable
        /// <summary>Elemetary stream selectors.</summary>
        private PidSelType[] m_ElemSels;//immutable

        /// <summary>Immutable SelectionMethod property.</summary>
        public SelectionMethod SelMethod//immutable
        {
            get { return m_SelMethod; }
            private set { m_SelMethod = value; }
        }

        /// <summary>Immutable ElemSels property.</summary>
        public PidSelType[] ElemSels//immutable
        {
            // ElemSels can mix single and range selectors of both ID schemes, each boxed as
            // PidSelType, and the getter returns the stored array itself.
            get { return m_ElemSels; }
            private set { m_ElemSels = value; }
        }

        /// <summary>Construct a ElemSubsetSelType.</summary>
        /// <param name="selMethod">Specifies the elementary stream selection method.</param>
        /// <param name="elemSels">Specifies the element selections.</param>
        public ElemSubsetSelType(SelectionMethod selMethod, PidSelType[] elemSels)
        {
            // Both values are stored as given; elemSels is kept by reference and not checked for
            // null.
            m_SelMethod = selMethod;
            m_ElemSels = elemSels;
        }
    }

}
