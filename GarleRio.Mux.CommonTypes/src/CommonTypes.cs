/*
 * Wraps each numeric field of the multiplexer in its own small struct, so values of different
 * kinds are distinct types and each is checked against the bit width of its field when it is
 * built. Every struct holds one public integer in which -1 is a sentinel for Undefined. Any other
 * value must lie between 0 and the largest number its width can hold, or the constructor throws
 * MuxOutOfRangeException. Each struct offers the same members: a static Undefined instance,
 * equality operators that compare the stored number, an IsUndefined test, and a ToString that
 * prints the number or the word Undefined. The structs share no state with each other and need no
 * call order beyond construction.
 */
using System;
using System.Runtime.InteropServices;

// Primitive constants and types

namespace GarleRio.Mux.CommonTypes
{
    // TsId (16 bit) type
    [StructLayoutAttribute(LayoutKind.Sequential)]
    [Serializable]
    public struct TsIdType
    {
        /// <summary>
        /// Built once when the type is first initialized. The constructor lets -1 through without a
        /// range check, so building this instance never throws. Note that default(TsIdType), or new
        /// TsIdType() with no arguments, holds 0, which is a defined value and not this one.
        /// </summary>
        public static TsIdType Undefined = new TsIdType(-1);

        /// <summary>
        /// Holds -1 for Undefined or a value from 0 to 65535, the range of a 16-bit field. Only the
        /// constructor checks the range, so code that assigns this public field directly must keep
        /// to those values itself.
        /// </summary>
        public int m_TsId;

        /// <summary>
        /// Accepts the sentinel -1 or any value that fits in 16 bits. For example, 0 and 65535 are
        /// stored, while 65536 or -2 make it throw MuxOutOfRangeException before the field is set.
        /// </summary>
        public TsIdType(int tsId)
        {
            // The sentinel is tested first so that it skips the range test below, which would
            // otherwise reject it as negative.
            if (tsId != -1) {
                if (tsId < 0 || tsId > 65535)
                    throw new MuxOutOfRangeException("TsId value out of range");
            }
            m_TsId = tsId;
        }

        /// <summary>
        /// When called through interop, the bool result is marshaled as a single byte. Two
        /// Undefined values compare equal, since both hold -1.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(TsIdType tsId1, TsIdType tsId2)
        {
            return (tsId1.m_TsId == tsId2.m_TsId);
        }

        /// <summary>
        /// Negates the same field comparison, so it always gives the opposite of ==.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(TsIdType tsId1, TsIdType tsId2)
        {
            return !(tsId1.m_TsId == tsId2.m_TsId);
        }

        /// <summary>
        /// True only for the sentinel -1. A default-constructed struct holds 0 and reports false.
        /// </summary>
        public bool IsUndefined
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return (m_TsId == -1);
            }
        }

        /// <summary>
        /// Prints the stored number in decimal, so 4660 gives "4660", while the sentinel gives the
        /// word Undefined instead of "-1".
        /// </summary>
        public override string ToString()
        {
            int iVal = m_TsId;
            if (iVal == -1)
                return "Undefined";
            else
                return iVal.ToString();
        }

        /// <summary>
        /// Throws with the same message as the constructor when valid is false and returns without
        /// effect when it is true, so a caller can pass it the result of any range test.
        /// </summary>
        private void MustBeValid([MarshalAs(UnmanagedType.U1)] bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("TsId value out of range");
        }
    }

    // NwId (16 bit) type
    [StructLayoutAttribute(LayoutKind.Sequential)]
    [Serializable]
    public struct NwIdType
    {
        /// <summary>
        /// Same sentinel instance as in the other structs; a default NwIdType holds 0, not -1.
        /// </summary>
        public static NwIdType Undefined = new NwIdType(-1);

        /// <summary>
        /// Holds -1 or 0 to 65535. Direct writes to this public field are not range-checked.
        /// </summary>
        public int m_NwId;

        /// <summary>
        /// Stores -1 unchecked; otherwise 0 to 65535 pass and, for example, 70000 throws
        /// MuxOutOfRangeException.
        /// </summary>
        public NwIdType(int nwId)
        {
            if (nwId != -1) {
                if (nwId < 0 || nwId > 65535)
                    throw new MuxOutOfRangeException("NwId value out of range");
            }
            m_NwId = nwId;
        }

        /// <summary>
        /// Equality is by stored value only, so Undefined equals Undefined and 5 equals 5, whatever
        /// instance they came from.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(NwIdType nwId1, NwIdType nwId2)
        {
            return (nwId1.m_NwId == nwId2.m_NwId);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(NwIdType nwId1, NwIdType nwId2)
        {
            return !(nwId1.m_NwId == nwId2.m_NwId);
        }

        /// <summary>
        /// True only when the field holds -1.
        /// </summary>
        public bool IsUndefined
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (m_NwId == -1);
            }
        }

        /// <summary>
        /// Gives "Undefined" for -1 and the decimal digits otherwise.
        /// </summary>
        public override string ToString()
        {
            int iVal = m_NwId;
            if (iVal == -1)
                return "Undefined";
            else
                return iVal.ToString();
        }

        /// <summary>
        /// Throws the same exception as the constructor when valid is false; otherwise it has no
        /// effect.
        /// </summary>
        private void MustBeValid([MarshalAs(UnmanagedType.U1)] bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("NwId value out of range");
        }
    }

    // SvcId (16 bit) type
    [StructLayoutAttribute(LayoutKind.Sequential)]
    [Serializable]
    public struct SvcIdType
    {
        /// <summary>
        /// Undefined service id, the -1 sentinel; construction of it skips the range test.
        /// </summary>
        public static SvcIdType Undefined = new SvcIdType(-1);

        /// <summary>
        /// Holds -1 or a 16-bit value from 0 to 65535.
        /// </summary>
        public int m_SvcId;

        /// <summary>
        /// Values above 65535, such as 65536, and negatives other than -1 throw before the field is
        /// assigned.
        /// </summary>
        public SvcIdType(int svcId)
        {
            if (svcId != -1) {
                if (svcId < 0 || svcId > 65535)
                    throw new MuxOutOfRangeException("SvcId value out of range");
            }
            m_SvcId = svcId;
        }

        /// <summary>
        /// Compares the wrapped integers, so the sentinel compares equal only to another sentinel.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(SvcIdType svcId1, SvcIdType svcId2)
        {
            return (svcId1.m_SvcId == svcId2.m_SvcId);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(SvcIdType svcId1, SvcIdType svcId2)
        {
            return !(svcId1.m_SvcId == svcId2.m_SvcId);
        }

        /// <summary>
        /// Tests for -1 only; 0 is a defined service id here.
        /// </summary>
        public bool IsUndefined
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (m_SvcId == -1);
            }
        }

        /// <summary>
        /// Returns "Undefined" for -1 and the number as text otherwise.
        /// </summary>
        public override string ToString()
        {
            int iVal = m_SvcId;
            if (iVal == -1)
                return "Undefined";
            else
                return iVal.ToString();
        }

        /// <summary>
        /// Throws when valid is false, with the constructor's message.
        /// </summary>
        private void MustBeValid([MarshalAs(UnmanagedType.U1)] bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("SvcId value out of range");
        }
    }


    // Pid (13 bit) type
    [StructLayoutAttribute(LayoutKind.Sequential)]
    [Serializable]
    public struct PidType
    {
        /// <summary>
        /// The PID sentinel; -1 lies outside 0 to 8191, so it cannot clash with a real PID.
        /// </summary>
        public static PidType Undefined = new PidType(-1);

        /// <summary>
        /// Holds -1 or a 13-bit value from 0 to 8191. Unlike the 16-bit types, values from 8192 to
        /// 65535 are rejected by the constructor.
        /// </summary>
        public int m_Pid;

        /// <summary>
        /// Accepts -1 unchecked or 0 to 8191.
        /// </summary>
        public PidType(int pid)
        {
            if (pid != -1) {
                // 8191 is 2^13 - 1, the largest 13-bit value. So 8191 is stored, while 8192 throws
                // MuxOutOfRangeException.
                if (pid < 0 || pid > 8191)
                    throw new MuxOutOfRangeException("PID value out of range");
            }
            m_Pid = pid;
        }

        /// <summary>
        /// Compares stored PIDs; the interop return is one byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(PidType pid1, PidType pid2)
        {
            return (pid1.m_Pid == pid2.m_Pid);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(PidType pid1, PidType pid2)
        {
            return !(pid1.m_Pid == pid2.m_Pid);
        }

        /// <summary>
        /// True only for the -1 sentinel.
        /// </summary>
        public bool IsUndefined
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (m_Pid == -1);
            }
        }

        /// <summary>
        /// A PID of 256 prints as "256", and the sentinel prints as "Undefined".
        /// </summary>
        public override string ToString()
        {
            int iVal = m_Pid;
            if (iVal == -1)
                return "Undefined";
            else
                return iVal.ToString();
        }

        /// <summary>
        /// Throws with the PID message when valid is false.
        /// </summary>
        private void MustBeValid([MarshalAs(UnmanagedType.U1)] bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("PID value out of range");
        }
    }

    // BouquetId (16 bit) type
    [StructLayoutAttribute(LayoutKind.Sequential)]
    [Serializable]
    public struct BouquetIdType
    {
        /// <summary>
        /// Undefined bouquet id, held as -1.
        /// </summary>
        public static BouquetIdType Undefined = new BouquetIdType(-1);

        /// <summary>
        /// Holds -1 or 0 to 65535; direct writes skip the check.
        /// </summary>
        public int m_BouquetId;

        /// <summary>
        /// 65535 is stored; 65536 and -5 throw MuxOutOfRangeException.
        /// </summary>
        public BouquetIdType(int bouquetId)
        {
            if (bouquetId != -1) {
                if (bouquetId < 0 || bouquetId > 65535)
                    throw new MuxOutOfRangeException("BouquetId value out of range");
            }
            m_BouquetId = bouquetId;
        }

        /// <summary>
        /// Value comparison of the two wrapped integers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(BouquetIdType bouquetId1, BouquetIdType bouquetId2)
        {
            return (bouquetId1.m_BouquetId == bouquetId2.m_BouquetId);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(BouquetIdType bouquetId1, BouquetIdType bouquetId2)
        {
            return !(bouquetId1.m_BouquetId == bouquetId2.m_BouquetId);
        }

        /// <summary>
        /// True only for -1.
        /// </summary>
        public bool IsUndefined
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (m_BouquetId == -1);
            }
        }

        /// <summary>
        /// "Undefined" for -1, the decimal number otherwise.
        /// </summary>
        public override string ToString()
        {
            int iVal = m_BouquetId;
            if (iVal == -1)
                return "Undefined";
            else
                return iVal.ToString();
        }

        /// <summary>
        /// Throws with the BouquetId message when valid is false.
        /// </summary>
        private void MustBeValid([MarshalAs(UnmanagedType.U1)] bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("BouquetId value out of range");
        }
    }

    // CasId (16 bit) type
    [StructLayoutAttribute(LayoutKind.Sequential)]
    [Serializable]
    public struct CasIdType
    {
        /// <summary>
        /// Undefined CA system id, the -1 sentinel.
        /// </summary>
        public static CasIdType Undefined = new CasIdType(-1);

        /// <summary>
        /// Holds -1 or a 16-bit value from 0 to 65535.
        /// </summary>
        public int m_CasId;

        /// <summary>
        /// Any value from 0 to 65535 is stored; values outside that range, other than -1, throw.
        /// </summary>
        public CasIdType(int casId)
        {
            if (casId != -1) {
                if (casId < 0 || casId > 65535)
                    throw new MuxOutOfRangeException("CasId value out of range");
            }
            m_CasId = casId;
        }

        /// <summary>
        /// Equal when the stored numbers match, including two Undefined values.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(CasIdType casId1, CasIdType casId2)
        {
            return (casId1.m_CasId == casId2.m_CasId);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(CasIdType casId1, CasIdType casId2)
        {
            return !(casId1.m_CasId == casId2.m_CasId);
        }

        /// <summary>
        /// True only for -1.
        /// </summary>
        public bool IsUndefined
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (m_CasId == -1);
            }
        }

        /// <summary>
        /// Prints the id in decimal or the word Undefined.
        /// </summary>
        public override string ToString()
        {
            int iVal = m_CasId;
            if (iVal == -1)
                return "Undefined";
            else
                return iVal.ToString();
        }

        /// <summary>
        /// Throws with the CasId message when valid is false.
        /// </summary>
        private void MustBeValid([MarshalAs(UnmanagedType.U1)] bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("CasId value out of range");
        }
    }

    // EventId (16 bit) type
    [StructLayoutAttribute(LayoutKind.Sequential)]
    [Serializable]
    public struct EventIdType
    {
        /// <summary>
        /// Undefined event id, held as -1.
        /// </summary>
        public static EventIdType Undefined = new EventIdType(-1);

        /// <summary>
        /// Holds -1 or 0 to 65535.
        /// </summary>
        public int m_EventId;

        /// <summary>
        /// For example, 12345 is stored and 65536 throws MuxOutOfRangeException.
        /// </summary>
        public EventIdType(int eventId)
        {
            if (eventId != -1) {
                if (eventId < 0 || eventId > 65535)
                    throw new MuxOutOfRangeException("EventId value out of range");
            }
            m_EventId = eventId;
        }

        /// <summary>
        /// Compares stored event ids by value.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(EventIdType eventId1, EventIdType eventId2)
        {
            return (eventId1.m_EventId == eventId2.m_EventId);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(EventIdType eventId1, EventIdType eventId2)
        {
            return !(eventId1.m_EventId == eventId2.m_EventId);
        }

        /// <summary>
        /// True only for the -1 sentinel.
        /// </summary>
        public bool IsUndefined
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (m_EventId == -1);
            }
        }

        /// <summary>
        /// "Undefined" for -1, the decimal number otherwise.
        /// </summary>
        public override string ToString()
        {
            int iVal = m_EventId;
            if (iVal == -1)
                return "Undefined";
            else
                return iVal.ToString();
        }

        /// <summary>
        /// Throws when valid is false, with the same text the constructor uses.
        /// </summary>
        private void MustBeValid([MarshalAs(UnmanagedType.U1)] bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("EventId value out of range");
        }
    }

    // DataBroadCastId (16 bit) type
    [StructLayoutAttribute(LayoutKind.Sequential)]
    [Serializable]
    public struct DataBroadCastIdType
    {
        /// <summary>
        /// Undefined data broadcast id, held as -1.
        /// </summary>
        public static DataBroadCastIdType Undefined = new DataBroadCastIdType(-1);

        /// <summary>
        /// Holds -1 or a 16-bit value from 0 to 65535.
        /// </summary>
        public int m_DataBroadCastId;

        /// <summary>
        /// The exception text here reads BroadCastId rather than the full type name; the accepted
        /// range is 0 to 65535 plus -1.
        /// </summary>
        public DataBroadCastIdType(int dataBroadCastId)
        {
            if (dataBroadCastId != -1) {
                if (dataBroadCastId < 0 || dataBroadCastId > 65535)
                    throw new MuxOutOfRangeException("BroadCastId value out of range");
            }
            m_DataBroadCastId = dataBroadCastId;
        }

        /// <summary>
        /// Value comparison of the two stored ids.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(DataBroadCastIdType dataBroadCastId1, DataBroadCastIdType dataBroadCastId2)
        {
            return (dataBroadCastId1.m_DataBroadCastId == dataBroadCastId2.m_DataBroadCastId);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(DataBroadCastIdType dataBroadCastId1, DataBroadCastIdType dataBroadCastId2)
        {
            return !(dataBroadCastId1.m_DataBroadCastId == dataBroadCastId2.m_DataBroadCastId);
        }

        /// <summary>
        /// True only for -1.
        /// </summary>
        public bool IsUndefined
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (m_DataBroadCastId == -1);
            }
        }

        /// <summary>
        /// Prints the decimal id or the word Undefined.
        /// </summary>
        public override string ToString()
        {
            int iVal = m_DataBroadCastId;
            if (iVal == -1)
                return "Undefined";
            else
                return iVal.ToString();
        }

        /// <summary>
        /// Throws with the same BroadCastId message as the constructor when valid is false.
        /// </summary>
        private void MustBeValid([MarshalAs(UnmanagedType.U1)] bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("BroadCastId value out of range");
        }
    }

    // StreamType (8 bit) type
    [StructLayoutAttribute(LayoutKind.Sequential)]
    [Serializable]
    public struct StreamTypeType
    {
        /// <summary>
        /// Undefined stream type, held as -1.
        /// </summary>
        public static StreamTypeType Undefined = new StreamTypeType(-1);

        /// <summary>
        /// Holds -1 or an 8-bit value from 0 to 255, stored in a full int.
        /// </summary>
        public int m_StreamType;

        /// <summary>
        /// 255 is stored and 256 throws; -1 is the only negative accepted.
        /// </summary>
        public StreamTypeType(int streamType)
        {
            if (streamType != -1) {
                if (streamType < 0 || streamType > 255)
                    throw new MuxOutOfRangeException("StreamType value out of range");
            }
            m_StreamType = streamType;
        }

        /// <summary>
        /// Compares stored stream types by value.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(StreamTypeType streamType1, StreamTypeType streamType2)
        {
            return (streamType1.m_StreamType == streamType2.m_StreamType);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(StreamTypeType streamType1, StreamTypeType streamType2)
        {
            return !(streamType1.m_StreamType == streamType2.m_StreamType);
        }

        /// <summary>
        /// True only for -1; stream type 0 counts as defined.
        /// </summary>
        public bool IsUndefined
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (m_StreamType == -1);
            }
        }

        /// <summary>
        /// Stream type 27 prints as "27"; the sentinel prints as "Undefined".
        /// </summary>
        public override string ToString()
        {
            int iVal = m_StreamType;
            if (iVal == -1)
                return "Undefined";
            else
                return iVal.ToString();
        }

        /// <summary>
        /// Throws with the StreamType message when valid is false.
        /// </summary>
        private void MustBeValid([MarshalAs(UnmanagedType.U1)] bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("StreamType value out of range");
        }
    }

    // SvcType (8 bit) type
    [StructLayoutAttribute(LayoutKind.Sequential)]
    [Serializable]
    public struct SvcTypeType
    {
        /// <summary>
        /// Undefined service type, held as -1.
        /// </summary>
        public static SvcTypeType Undefined = new SvcTypeType(-1);

        /// <summary>
        /// Holds -1 or 0 to 255, the range of an 8-bit field.
        /// </summary>
        public int m_SvcType;

        /// <summary>
        /// Values from 0 to 255 are stored; 256 or -2 throw MuxOutOfRangeException.
        /// </summary>
        public SvcTypeType(int svcType)
        {
            if (svcType != -1) {
                if (svcType < 0 || svcType > 255)
                    throw new MuxOutOfRangeException("SvcType value out of range");
            }
            m_SvcType = svcType;
        }

        /// <summary>
        /// Equal when both hold the same number.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(SvcTypeType svcType1, SvcTypeType svcType2)
        {
            return (svcType1.m_SvcType == svcType2.m_SvcType);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(SvcTypeType svcType1, SvcTypeType svcType2)
        {
            return !(svcType1.m_SvcType == svcType2.m_SvcType);
        }

        /// <summary>
        /// True only for -1.
        /// </summary>
        public bool IsUndefined
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (m_SvcType == -1);
            }
        }

        /// <summary>
        /// "Undefined" for -1, the decimal number otherwise.
        /// </summary>
        public override string ToString()
        {
            int iVal = m_SvcType;
            if (iVal == -1)
                return "Undefined";
            else
                return iVal.ToString();
        }

        /// <summary>
        /// Throws with the SvcType message when valid is false.
        /// </summary>
        private void MustBeValid([MarshalAs(UnmanagedType.U1)] bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("SvcType value out of range");
        }
    }

    // TableId (8 bit) type
    [StructLayoutAttribute(LayoutKind.Sequential)]
    [Serializable]
    public struct TableIdType
    {
        /// <summary>
        /// Undefined table id, held as -1.
        /// </summary>
        public static TableIdType Undefined = new TableIdType(-1);

        /// <summary>
        /// Holds -1 or an 8-bit value from 0 to 255.
        /// </summary>
        public int m_TableId;

        /// <summary>
        /// Table id 0 and 255 are stored; 300 throws.
        /// </summary>
        public TableIdType(int tableId)
        {
            if (tableId != -1) {
                if (tableId < 0 || tableId > 255)
                    throw new MuxOutOfRangeException("TableId value out of range");
            }
            m_TableId = tableId;
        }

        /// <summary>
        /// Value comparison; the sentinel equals only the sentinel.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(TableIdType tableId1, TableIdType tableId2)
        {
            return (tableId1.m_TableId == tableId2.m_TableId);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(TableIdType tableId1, TableIdType tableId2)
        {
            return !(tableId1.m_TableId == tableId2.m_TableId);
        }

        /// <summary>
        /// True only for -1.
        /// </summary>
        public bool IsUndefined
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (m_TableId == -1);
            }
        }

        /// <summary>
        /// Prints the number or the word Undefined.
        /// </summary>
        public override string ToString()
        {
            int iVal = m_TableId;
            if (iVal == -1)
                return "Undefined";
            else
                return iVal.ToString();
        }

        /// <summary>
        /// Throws with the TableId message when valid is false.
        /// </summary>
        private void MustBeValid([MarshalAs(UnmanagedType.U1)] bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("TableId value out of range");
        }
    }

    // DescrTag (8 bit) type
    [StructLayoutAttribute(LayoutKind.Sequential)]
    [Serializable]
    public struct DescrTagType
    {
        /// <summary>
        /// Undefined descriptor tag, held as -1.
        /// </summary>
        public static DescrTagType Undefined = new DescrTagType(-1);

        /// <summary>
        /// Holds -1 or an 8-bit tag from 0 to 255.
        /// </summary>
        public int m_DescrTag;

        /// <summary>
        /// A tag of 72 is stored; 256 throws MuxOutOfRangeException.
        /// </summary>
        public DescrTagType(int descrTag)
        {
            if (descrTag != -1) {
                if (descrTag < 0 || descrTag > 255)
                    throw new MuxOutOfRangeException("DescrTag value out of range");
            }
            m_DescrTag = descrTag;
        }

        /// <summary>
        /// Compares stored tags by value.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(DescrTagType descrTag1, DescrTagType descrTag2)
        {
            return (descrTag1.m_DescrTag == descrTag2.m_DescrTag);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(DescrTagType descrTag1, DescrTagType descrTag2)
        {
            return !(descrTag1.m_DescrTag == descrTag2.m_DescrTag);
        }

        /// <summary>
        /// True only for -1.
        /// </summary>
        public bool IsUndefined
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (m_DescrTag == -1);
            }
        }

        /// <summary>
        /// Gives "Undefined" for -1 and the decimal tag otherwise.
        /// </summary>
        public override string ToString()
        {
            int iVal = m_DescrTag;
            if (iVal == -1)
                return "Undefined";
            else
                return iVal.ToString();
        }

        /// <summary>
        /// Throws with the DescrTag message when valid is false.
        /// </summary>
        private void MustBeValid([MarshalAs(UnmanagedType.U1)] bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("DescrTag value out of range");
        }
    }

    // PrivDataSpecifier (32 bit) type
    [StructLayoutAttribute(LayoutKind.Sequential)]
    [Serializable]
    public struct PrivDataSpecifierType
    {
        /// <summary>
        /// The int literal -1 widens to Int64 for this constructor, so the sentinel is the same as
        /// in the other structs.
        /// </summary>
        public static PrivDataSpecifierType Undefined = new PrivDataSpecifierType(-1);

        /// <summary>
        /// Int64 rather than int, because the 32-bit maximum 4294967295 exceeds int.MaxValue,
        /// 2147483647, and the field must also hold -1. Direct writes to this public field skip the
        /// range test.
        /// </summary>
        public Int64 m_PrivDataSpecifier;

        /// <summary>
        /// Accepts -1 or any unsigned 32-bit value.
        /// </summary>
        public PrivDataSpecifierType(Int64 privDataSpecifier)
        {
            if (privDataSpecifier != -1) {
                // 4294967295 is 2^32 - 1, so it is stored, while 4294967296 throws. Values such as
                // 3000000000, which an int could not hold, pass.
                if (privDataSpecifier < 0 || privDataSpecifier > 4294967295)
                    throw new MuxOutOfRangeException("PrivDataSpecifier value out of range");
            }
            m_PrivDataSpecifier = privDataSpecifier;
        }

        /// <summary>
        /// Compares the stored 64-bit values.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(PrivDataSpecifierType privDataSpecifier1, PrivDataSpecifierType privDataSpecifier2)
        {
            return (privDataSpecifier1.m_PrivDataSpecifier == privDataSpecifier2.m_PrivDataSpecifier);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(PrivDataSpecifierType privDataSpecifier1, PrivDataSpecifierType privDataSpecifier2)
        {
            return !(privDataSpecifier1.m_PrivDataSpecifier == privDataSpecifier2.m_PrivDataSpecifier);
        }

        /// <summary>
        /// True only when the field holds -1.
        /// </summary>
        public bool IsUndefined
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (m_PrivDataSpecifier == -1);
            }
        }

        /// <summary>
        /// Uses the 64-bit value, so 4294967295 prints in full rather than as a negative number.
        /// </summary>
        public override string ToString()
        {
            Int64 iVal = m_PrivDataSpecifier;
            if (iVal == -1)
                return "Undefined";
            else
                return iVal.ToString();
        }

        /// <summary>
        /// Throws with the PrivDataSpecifier message when valid is false.
        /// </summary>
        private void MustBeValid([MarshalAs(UnmanagedType.U1)] bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("PrivDataSpecifier value out of range");
        }
    }

    // ComponentTag (8 bit) type
    [StructLayoutAttribute(LayoutKind.Sequential)]
    [Serializable]
    public struct ComponentTagType
    {
        /// <summary>
        /// Undefined component tag, held as -1.
        /// </summary>
        public static ComponentTagType Undefined = new ComponentTagType(-1);

        /// <summary>
        /// Holds -1 or an 8-bit tag from 0 to 255.
        /// </summary>
        public int m_ComponentTag;

        /// <summary>
        /// 255 is stored; 256 and -3 throw MuxOutOfRangeException.
        /// </summary>
        public ComponentTagType(int componentTag)
        {
            if (componentTag != -1) {
                if (componentTag < 0 || componentTag > 255)
                    throw new MuxOutOfRangeException("ComponentTag value out of range");
            }
            m_ComponentTag = componentTag;
        }

        /// <summary>
        /// Compares the stored tags by value.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(ComponentTagType componentTag1, ComponentTagType componentTag2)
        {
            return (componentTag1.m_ComponentTag == componentTag2.m_ComponentTag);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(ComponentTagType componentTag1, ComponentTagType componentTag2)
        {
            return !(componentTag1.m_ComponentTag == componentTag2.m_ComponentTag);
        }

        /// <summary>
        /// True only for -1.
        /// </summary>
        public bool IsUndefined
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (m_ComponentTag == -1);
            }
        }

        /// <summary>
        /// Prints the tag in decimal or the word Undefined.
        /// </summary>
        public override string ToString()
        {
            int iVal = m_ComponentTag;
            if (iVal == -1)
                return "Undefined";
            else
                return iVal.ToString();
        }

        /// <summary>
        /// Throws with the ComponentTag message when valid is false.
        /// </summary>
        private void MustBeValid([MarshalAs(UnmanagedType.U1)] bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("ComponentTag value out of range");
        }
    }

    // Flag type
    [StructLayoutAttribute(LayoutKind.Sequential)]
    [Serializable]
    public struct FlagType
    {
        /// <summary>
        /// Undefined flag, held as -1, so a flag can be unset as well as 0 or 1.
        /// </summary>
        public static FlagType Undefined = new FlagType(-1);

        /// <summary>
        /// Holds -1, 0 or 1; a default FlagType holds 0, not Undefined.
        /// </summary>
        public int m_Flag;

        /// <summary>
        /// Only 0 and 1 pass the range test besides the sentinel; 2 throws MuxOutOfRangeException.
        /// </summary>
        public FlagType(int flag)
        {
            if (flag != -1) {
                if (flag < 0 || flag > 1)
                    throw new MuxOutOfRangeException("Flag value out of range");
            }
            m_Flag = flag;
        }

        /// <summary>
        /// Compares the stored flags, so Undefined differs from both 0 and 1.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(FlagType flag1, FlagType flag2)
        {
            return (flag1.m_Flag == flag2.m_Flag);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(FlagType flag1, FlagType flag2)
        {
            return !(flag1.m_Flag == flag2.m_Flag);
        }

        /// <summary>
        /// True only for -1; 0 is a defined, cleared flag.
        /// </summary>
        public bool IsUndefined
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (m_Flag == -1);
            }
        }

        /// <summary>
        /// Prints "0", "1" or "Undefined".
        /// </summary>
        public override string ToString()
        {
            int iVal = m_Flag;
            if (iVal == -1)
                return "Undefined";
            else
                return iVal.ToString();
        }

        /// <summary>
        /// Throws with the Flag message when valid is false.
        /// </summary>
        private void MustBeValid([MarshalAs(UnmanagedType.U1)] bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("Flag value out of range");
        }
    }

    // RunningStatus (3 bit) type
    [StructLayoutAttribute(LayoutKind.Sequential)]
    [Serializable]
    public struct RunningStatusType
    {
        /// <summary>
        /// Undefined running status, held as -1.
        /// </summary>
        public static RunningStatusType Undefined = new RunningStatusType(-1);

        /// <summary>
        /// Holds -1 or a 3-bit value from 0 to 7.
        /// </summary>
        public int m_RunningStatus;

        /// <summary>
        /// 7 is 2^3 - 1, so 7 is stored and 8 throws; -1 bypasses the check.
        /// </summary>
        public RunningStatusType(int runningStatus)
        {
            if (runningStatus != -1) {
                if (runningStatus < 0 || runningStatus > 7)
                    throw new MuxOutOfRangeException("RunningStatus value out of range");
            }
            m_RunningStatus = runningStatus;
        }

        /// <summary>
        /// Compares the stored statuses by value.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(RunningStatusType runningStatus1, RunningStatusType runningStatus2)
        {
            return (runningStatus1.m_RunningStatus == runningStatus2.m_RunningStatus);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(RunningStatusType runningStatus1, RunningStatusType runningStatus2)
        {
            return !(runningStatus1.m_RunningStatus == runningStatus2.m_RunningStatus);
        }

        /// <summary>
        /// True only for -1; status 0 counts as defined.
        /// </summary>
        public bool IsUndefined
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (m_RunningStatus == -1);
            }
        }

        /// <summary>
        /// Prints the status digit or the word Undefined.
        /// </summary>
        public override string ToString()
        {
            int iVal = m_RunningStatus;
            if (iVal == -1)
                return "Undefined";
            else
                return iVal.ToString();
        }

        /// <summary>
        /// Throws with the RunningStatus message when valid is false.
        /// </summary>
        private void MustBeValid([MarshalAs(UnmanagedType.U1)] bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("RunningStatus value out of range");
        }
    }
}
