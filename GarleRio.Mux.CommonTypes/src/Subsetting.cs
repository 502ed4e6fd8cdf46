/*
 * Holds value types that pick networks, transport streams and services, plus subset wrappers that
 * pair a SelectionMethod with an array of those picks. Each concrete selector is a struct that
 * implements interfaces such as DvbSelType, LogSelType, TsSelType or SvcSelType. Because of this,
 * one TsSubsetSelType or SvcSubsetSelType array can mix DVB and logical identifier schemes, with
 * each element boxed. Fields are set only in the constructors, and property setters are private.
 * The TsSel and SvcSel structs hold only static factory methods that forward to those
 * constructors. Each selector's ToString prints its identifiers in parentheses, comma-separated,
 * in the same order as the constructor parameters.
 */
using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>Immutable struct that represents a NW selector.</summary>
    [Serializable]
    public struct NwSubsetSelType
    {
        /// <summary>Selection method.</summary>
        private SelectionMethod m_SelMethod;//immutable
        /// <summary>Network selectors.</summary>
        private NwSelType[] m_NwSels;

        /// <summary>Immutable SelectionMethod property.</summary>
        public SelectionMethod SelMethod
        {
            //immutable
            get { return m_SelMethod; }
            // The setter is private, so outside code sees a read-only property and the value can
            // only come from the constructor argument.
            private set { m_SelMethod = value; }
        }

        /// <summary>Immutable NwSels property.</summary>
        public NwSelType[] NwSels
        {
            //immutable
            get { return m_NwSels; }
            // The getter returns the stored array itself, not a copy, so anyone holding the array
            // can change elements this struct then reports.
            private set { m_NwSels = value; }
        }

        /// <summary>Construct a NwSubsetSelType.</summary>
        /// <param name="selMethod">Specifies the network subset selection method.</param>
        /// <param name="nwSels">Specifies the network subset selections.</param>
        public NwSubsetSelType(SelectionMethod selMethod, NwSelType[] nwSels)
        {
            // A C# struct constructor must assign every field before it returns; nwSels is kept by
            // reference and is not checked for null or emptiness.
            m_SelMethod = selMethod;
            m_NwSels = nwSels;
        }
    }

    /// <summary>Immutable struct that represents a DVB TS selector.</summary>
    [Serializable]
    public struct DvbTsSelType : DvbSelType, TsSelType
    {
        /// <summary>Transport stream ID.</summary>
        private TsIdType m_TsId;//immutable
        /// <summary>Oranizational network ID.</summary>
        private NwIdType m_OnwId;//immutable

        /// <summary>Immutable TsId property.</summary>
        public TsIdType TsId
        {
            //immutable
            get { return m_TsId; }
            private set { m_TsId = value; }
        }

        /// <summary>Immutable OnwId property.</summary>
        public NwIdType OnwId
        {
            //immutable
            get { return m_OnwId; }
            // Like every property here, the setter is private; the constructor writes the backing
            // fields directly instead of going through it.
            private set { m_OnwId = value; }
        }

        /// <summary>Construct a DvbTsSelType.</summary>
        /// <param name="onwId">Specifies the organizational network ID for the TS selection.</param>
        /// <param name="tsId">Specifies the transport stream ID for the TS selection.</param>
        public DvbTsSelType(NwIdType onwId, TsIdType tsId)
        {
            // Routing the value through a local gives the same result as assigning onwId directly;
            // only the fact that both fields end up assigned matters.
            NwIdType ond = onwId;
            m_OnwId = ond;
            TsIdType tsd = tsId;
            m_TsId = tsd;
        }

        /// <summary>Returns a string representation of the object.</summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            // Prints OnwId and then TsId, each through its own ToString; if they print as 1 and 2,
            // the result is "(1,2)".
            return "(" + m_OnwId.ToString() + "," + m_TsId.ToString() + ")";
        }
    }

    /// <summary>Immutable struct that represents a logical TS selector.</summary>
    [Serializable]
    public struct LogTsSelType : LogSelType, TsSelType
    {
        /// <summary>Logical TS ID.</summary>
        private LogTsIdType m_LogTsId;//immutable

        /// <summary>Immutable LogTsId property.</summary>
        public LogTsIdType LogTsId
        {
            //immutable
            get { return m_LogTsId; }
            private set { m_LogTsId = value; }
        }

        /// <summary>Construct a LogTsSelType.</summary>
        /// <param name="logId">Specifies the logical TS ID for the TS selection.</param>
        public LogTsSelType(LogTsIdType logId)
        {
            // The logical TS ID is the only field, so this selector names a stream without any
            // network or transport stream ID.
            LogTsIdType lid = logId;
            m_LogTsId = lid;
        }

        /// <summary>Returns a string representation of the object.</summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            // Keeps the bracketed look of the DVB form with a single value; a logical ID printing
            // as 7 gives "(7)".
            return "(" + m_LogTsId.ToString() + ")";
        }
    }

    /// <summary>This class is a factory for the TsSelType structs.</summary>
    [Serializable]
    public struct TsSel
    {
        /// <summary>Factory method to construct a LogTsSelType.</summary>
        /// <param name="logId">Specifies the logical TS ID for the TS selection.</param>
        /// <returns>
        /// The constructed LogTsSelType.
        /// </returns>
        public static LogTsSelType LogTsSel(LogTsIdType logId)
        {
            // TsSel has no instance fields; its static methods only forward to the selector
            // constructors, so TsSel.LogTsSel(id) equals new LogTsSelType(id).
            LogTsSelType logTsSel = new LogTsSelType(logId);
            return logTsSel;
        }

        /// <summary>
        /// Factory method to construct a DvbTsSelType.
        /// </summary>
        /// <param name="onwId">
        /// Specifies the organizational network ID for the TS selection.
        /// </param>
        /// <param name="tsId">
        /// Specifies the transport stream ID for the TS selection.
        /// </param>
        /// <returns>
        /// The constructed DvbTsSelType.
        /// </returns>
        public static DvbTsSelType DvbTsSel(NwIdType onwId, TsIdType tsId)
        {
            // The argument order is network ID and then TS ID, which matches both the constructor
            // and the ToString output.
            DvbTsSelType dvbTsSel = new DvbTsSelType(onwId, tsId);
            return dvbTsSel;
        }
    }

    /// <summary>Immutable struct that represents a TS selector.</summary>
    [Serializable]
    public struct TsSubsetSelType
    {
        /// <summary>Selection method.</summary>
        private SelectionMethod m_SelMethod;//immutable
        /// <summary>TS Selectors.</summary>
        private TsSelType[] m_TsSels;

        /// <summary>Immutable SelectionMethod property.</summary>
        public SelectionMethod SelMethod
        {
            //immutable
            get { return m_SelMethod; }
            private set { m_SelMethod = value; }
        }

        /// <summary>Immutable TsSels property.</summary>
        public TsSelType[] TsSels
        {
            //immutable
            get { return m_TsSels; }
            // TsSels can hold DvbTsSelType and LogTsSelType values side by side, each boxed as
            // TsSelType; getting the struct back needs a type test or cast.
            private set { m_TsSels = value; }
        }

        /// <summary>Construct a TsSubsetSelType.</summary>
        /// <param name="selMethod">
        /// Specifies the transport stream subset selection method.
        /// </param>
        /// <param name="tsSels">Specifies the transport stream subset selections.</param>
        public TsSubsetSelType(SelectionMethod selMethod, TsSelType[] tsSels)
        {
            // Both values are stored without checks; how selMethod is applied to the array is
            // decided by the code that reads this struct.
            m_SelMethod = selMethod;
            m_TsSels = tsSels;
        }
    }

    /// <summary>Immutable struct that represents a DVB service selector.</summary>
    [Serializable]
    public struct DvbSvcSelType : DvbSelType, SvcSelType
    {
        /// <summary>Transport stream ID.</summary>
        private TsIdType m_TsId;//immutable
        /// <summary>Organizational network ID.</summary>
        private NwIdType m_OnwId;//immutable
        /// <summary>Service ID.</summary>
        private SvcIdType m_SvcId;//immutable

        /// <summary>Immutable TsId property.</summary>
        public TsIdType TsId
        {
            //immutable
            get { return m_TsId; }
            private set { m_TsId = value; }
        }

        /// <summary>Immutable OnwId property.</summary>
        public NwIdType OnwId
        {
            //immutable
            get { return m_OnwId; }
            private set { m_OnwId = value; }
        }

        /// <summary>Immutable SvcId property.</summary>
        public SvcIdType SvcId
        {
            //immutable
            get { return m_SvcId; }
            private set { m_SvcId = value; }
        }

        /// <summary>Construct a DvbSvcSelType.</summary>
        /// <param name="onwId">
        /// Specifies the organizational network ID for the service selection.
        /// </param>
        /// <param name="tsId">
        /// Specifies the transport stream ID for the service selection.
        /// </param>
        /// <param name="svcId">
        /// Specifies the service ID for the service selection.
        /// </param>
        public DvbSvcSelType(NwIdType onwId, TsIdType tsId, SvcIdType svcId)
        {
            // A DVB service is named by three IDs together: network, transport stream and service.
            // All three must be assigned before the constructor ends.
            NwIdType ond = onwId;
            m_OnwId = ond;
            TsIdType tsd = tsId;
            m_TsId = tsd;
            SvcIdType sd = svcId;
            m_SvcId = sd;
        }

        /// <summary>Returns a string representation of the object.</summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            // Prints network, TS and service IDs in that order; values printing as 1, 2 and 3 give
            // "(1,2,3)".
            return "(" + m_OnwId.ToString() + "," + m_TsId.ToString() + "," +
                m_SvcId.ToString() + ")";
        }
    }

    /// <summary>Immutable struct that represents a full service selector.</summary>
    [Serializable]
    public struct FullSvcSelType : LogSelType, DvbSelType, SvcSelType
    {
        /// <summary>Transport stream ID.</summary>
        private TsIdType m_TsId;//immutable
        /// <summary>Organizational network ID.</summary>
        private NwIdType m_OnwId;//immutable
        /// <summary>Service ID.</summary>
        private SvcIdType m_SvcId;//immutable
        /// <summary>Logical interface ID.</summary>
        private LogTsIdType m_LogTsId;//immutable

        /// <summary>Immutable TsId property.</summary>
        public TsIdType TsId//immutable
        {
            // This selector carries both the DVB triple and a logical TS ID, which is why it
            // implements LogSelType and DvbSelType at once.
            get { return m_TsId; }
            private set { m_TsId = value; }
        }

        /// <summary>Immutable OnwId property.</summary>
        public NwIdType OnwId//immutable
        {
            get { return m_OnwId; }
            private set { m_OnwId = value; }
        }

        /// <summary>Immutable SvcId property.</summary>
        public SvcIdType SvcId//immutable
        {
            get { return m_SvcId; }
            private set { m_SvcId = value; }
        }

        /// <summary>Immutable LogTsId property.</summary>
        public LogTsIdType LogTsId//immutable
        {
            get { return m_LogTsId; }
            private set { m_LogTsId = value; }
        }

        /// <summary>Construct a FullSvcSelType.</summary>
        /// <param name="onwId">
        /// Specifies the organizational network ID for the service selection.
        /// </param>
        /// <param name="tsId">
        /// Specifies the transport stream ID for the service selection.
        /// </param>
        /// <param name="logId">
        /// Specifies the logical TS ID for the service selection.
        /// </param>
        /// <param name="svcId">
        /// Specifies the service ID for the service selection.
        /// </param>
        public FullSvcSelType(NwIdType onwId, TsIdType tsId, LogTsIdType logId,
                SvcIdType svcId)
        {
            // All four fields are set; the logical ID is the third parameter, between the TS ID
            // and the service ID.
            NwIdType ond = onwId;
            m_OnwId = ond;
            TsIdType tsd = tsId;
            m_TsId = tsd;
            SvcIdType sd = svcId;
            m_SvcId = sd;
            LogTsIdType lid = logId;
            m_LogTsId = lid;
        }

        /// <summary>Returns a string representation of the object.</summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            // The logical TS ID is printed between the TS ID and the service ID, following the
            // parameter order; 1, 2, 9 and 3 give "(1,2,9,3)".
            return "(" + m_OnwId.ToString() + "," + m_TsId.ToString() + "," +
                m_LogTsId.ToString() + "," + m_SvcId.ToString() + ")";
        }
    }

    /// <summary>Immutable struct that represents a logical service selector.</summary>
    [Serializable]
    public struct LogSvcSelType : LogSelType, SvcSelType
    {
        /// <summary>Service ID.</summary>
        private SvcIdType m_SvcId;//immutable
        /// <summary>Logical transport stream ID.</summary>
        private LogTsIdType m_LogTsId;//immutable

        /// <summary>Immutable SvcId property.</summary>
        public SvcIdType SvcId
        {
            //immutable
            get { return m_SvcId; }
            private set { m_SvcId = value; }
        }

        /// <summary>Immutable LogTsId property.</summary>
        public LogTsIdType LogTsId
        {
            //immutable
            get { return m_LogTsId; }
            private set { m_LogTsId = value; }
        }

        /// <summary>Construct a LogSvcSelType.</summary>
        /// <param name="logId">
        /// Specifies the logical TS ID for the service selection.
        /// </param>
        /// <param name="svcId">
        /// Specifies the service ID for the service selection.
        /// </param>
        public LogSvcSelType(LogTsIdType logId, SvcIdType svcId)
        {
            // The service field is assigned before the logical ID although the parameters come in
            // the other order; assignment order has no effect.
            SvcIdType sd = svcId;
            m_SvcId = sd;
            LogTsIdType lid = logId;
            m_LogTsId = lid;
        }

        /// <summary>Returns a string representation of the object.</summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            // The logical ID comes first in the text; logical ID 9 with service 3 prints "(9,3)".
            return "(" + m_LogTsId.ToString() + "," + m_SvcId.ToString() + ")";
        }
    }

    /// <summary>Immutable struct that represents a new service selector.</summary>
    [Serializable]
    public struct NewSvcSelType : SvcSelType
    {
        /// <summary>Service ID.</summary>
        private SvcIdType m_SvcId;//immutable

        /// <summary>Immutable SvcId property.</summary>
        public SvcIdType SvcId
        {
            //immutable
            get { return m_SvcId; }
            private set { m_SvcId = value; }
        }

        /// <summary>Construct a NewSvcSelType.</summary>
        /// <param name="svcId">
        /// Specifies the ID of the (new) service.
        /// </param>
        public NewSvcSelType(SvcIdType svcId)
        {
            // Only a service ID is kept, with no network, transport stream or logical ID beside
            // it.
            SvcIdType sd = svcId;
            m_SvcId = sd;
        }

        /// <summary>Returns a string representation of the object.</summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            // Prints just the service ID, for example "(3)".
            return "(" + m_SvcId.ToString() + ")";
        }
    }

    /// <summary>This class is a factory for the SvcSelType structs.</summary>
    [Serializable]
    public struct SvcSel
    {
        /// <summary>Factory method to construct a LogSvcSelType.</summary>
        /// <param name="logId">
        /// Specifies the logical TS ID for the service selection.
        /// </param>
        /// <param name="svcId">
        /// Specifies the service ID for the service selection.
        /// </param>
        /// <returns>
        /// The constructed LogSvcSelType.
        /// </returns>
        public static LogSvcSelType LogSvcSel(LogTsIdType logId, SvcIdType svcId)
        {
            // Passes logId and svcId in the same order the LogSvcSelType constructor takes them.
            LogSvcSelType logSvcSel = new LogSvcSelType(logId, svcId);
            return logSvcSel;
        }

        /// <summary>
        /// Factory method to construct a FullSvcSelType.
        /// </summary>
        /// <param name="onwId">
        /// Specifies the organizational network ID for the service selection.
        /// </param>
        /// <param name="tsId">
        /// Specifies the transport stream ID for the service selection.
        /// </param>
        /// <param name="logId">
        /// Specifies the logical TS ID for the service selection.
        /// </param>
        /// <param name="svcId">
        /// Specifies the service ID for the service selection.
        /// </param>
        /// <returns>
        /// The constructed FullSvcSelType.
        /// </returns>
        public static FullSvcSelType FullSvcSel(NwIdType onwId, TsIdType tsId,
                LogTsIdType logId, SvcIdType svcId)
        {
            // Arguments pass straight through in the order network, TS, logical, service; swapping
            // the two middle ones would still compile if their types allowed it, so keep the
            // order.
            FullSvcSelType fullSvcSel = new FullSvcSelType(onwId, tsId, logId, svcId);
            return fullSvcSel;
        }

        /// <summary>
        /// Factory method to construct a DvbSvcSelType.
        /// </summary>
        /// <param name="onwId">
        /// Specifies the organizational network ID for the service selection.
        /// </param>
        /// <param name="tsId">
        /// Specifies the transport stream ID for the service selection.
        /// </param>
        /// <param name="svcId">
        /// Specifies the service ID for the service selection.
        /// </param>
        /// <returns>
        /// The constructed DvbSvcSelType.
        /// </returns>
        public static DvbSvcSelType DvbSvcSel(NwIdType onwId, TsIdType tsId,
                SvcIdType svcId)
        {
            // Builds the DVB triple form; the result has no logical TS ID.
            DvbSvcSelType dvbSvcSel = new DvbSvcSelType(onwId, tsId, svcId);
            return dvbSvcSel;
        }

        /// <summary>Factory method to construct a NewSvcSelType.</summary>
        /// <param name="svcId">
        /// Specifies the ID of the (new) service.
        /// </param>
        /// <returns>
        /// The constructed NewSvcSelType.
        /// </returns>
        public static NewSvcSelType NewSvcSel(SvcIdType svcId)
        {
            // The only factory taking a single argument, because this selector stores nothing but
            // the service ID.
            NewSvcSelType newSvcSel = new NewSvcSelType(svcId);
            return newSvcSel;
        }
    }

    /// <summary>Immutable struct that represents a service selector.</summary>
    [Serializable]
    public struct SvcSubsetSelType
    {
        /// <summary>Selection Method.</summary>
        private SelectionMethod m_SelMethod;//immutable
        /// <summary>Service Selectors.</summary>
        private SvcSelType[] m_SvcSels;//immutable

        /// <summary>Immutable SelectionMethod property.</summary>
        public SelectionMethod SelMethod
        {
            //immutable
            get { return m_SelMethod; }
            private set { m_SelMethod = value; }
        }

        /// <summary>Construct a SvcSubsetSelType.</summary>
        /// <param name="svcSels">
        /// Specifies the service subset selections.
        /// </param>
        /// <param name="selMethod">
        /// Specifies the service subset selection method.
        /// </param>
        public SvcSubsetSelType(SelectionMethod selMethod, SvcSelType[] svcSels)
        {
            // The constructor sits between the properties in this struct. It sets both fields, and
            // svcSels is kept by reference with no null or empty check.
            m_SelMethod = selMethod;
            m_SvcSels = svcSels;
        }

        /// <summary>Immutable SvcSels property.</summary>
        public SvcSelType[] SvcSels
        {
            //immutable
            get { return m_SvcSels; }
            // SvcSels returns the stored array itself; whatever was passed in, including null or
            // an empty array, comes back unchanged.
            private set { m_SvcSels = value; }
        }
    }
}
