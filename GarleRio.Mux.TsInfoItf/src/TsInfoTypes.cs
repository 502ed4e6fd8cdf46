using System;
using GarleRio.Mux.CommonTypes;

namespace GarleRio.Mux.TsInfoItf
{
    /// <summary>Arguments of the TsInfo change events: the TS that changed</summary>
    [Serializable]
    public class TsInfoChangedEventArgs : EventArgs
    {
        private LogTsIdType m_LogTsId;

        /// <summary>Logical id of the TS that changed</summary>
        public LogTsIdType LogTsId
        {
            get { return m_LogTsId; }
            set { m_LogTsId = value; }
        }
    }

    /// <summary>Contents of a TS: its ids, network name, services, EMMs and unreferenced PIDs</summary>
    [Serializable]
    public struct TsDescriptionType
    {
        public NwIdType NwId;
        public NwIdType OnwId;
        public TsIdType TsId;
        public byte[] NwName;
        public SvcDescriptionType[] Svcs;
        public CaCompDescriptionType[] Emms;
        public PidType[] UnrefPids;
    }

    /// <summary>Contents of a service: its ids, PIDs, SDT fields, components and ECMs</summary>
    [Serializable]
    public struct SvcDescriptionType
    {
        public SvcIdType SvcId;
        public SvcTypeType SvcType;
        public PidType PmtPid;
        public PidType PcrPid;
        public byte[] SvcProvider;
        public byte[] SvcName;
        public FlagType SdtEitSchedFlag;
        public FlagType SdtEitPfFlag;
        public RunningStatusType SdtRunningStatus;
        public FlagType SdtFreeCaMode;
        public CompDescriptionType[] Comps;
        public CaCompDescriptionType[] Ecms;
    }

    /// <summary>A component of a service</summary>
    [Serializable]
    public struct CompDescriptionType
    {
        public PidType Pid;
        public ComponentTagType CompTag;
        public StreamTypeType StreamType;
        public DataBroadCastIdType DataBcId;
        public LanguageCodeType[] Languages;
        public LanguageCodeType[] SubtLanguages;
        public LanguageCodeType[] TxtLanguages;
        public CaCompDescriptionType[] Ecms;
    }

    /// <summary>An ECM or EMM stream</summary>
    [Serializable]
    public struct CaCompDescriptionType
    {
        public PidType Pid;
        public CasIdType CasId;
    }

    /// <summary>Rates of a TS: the TS rate and the rate of each of the 8192 PIDs</summary>
    [Serializable]
    public struct TsRatesType
    {
        public int TsRate;
        public int[] PidRates;
    }

    /// <summary>Status of an input TS as its input reports it</summary>
    [Serializable]
    public struct TsInStatusType : TsStatusType
    {
        public PacketSize PacketSize;
        public InvalidBytes InvalidBytes;
        public ClockDetect ClockDetect;
        public ClockLock ClockLock;
        public RateStatus RateStatus;
        public SignalInvert SignalInvert;

        public TsInStatusType(PacketSize packetSize, InvalidBytes invalidBytes, ClockDetect clockDetect,
                              ClockLock clockLock, RateStatus rateStatus, SignalInvert signalInvert)
        {
            PacketSize = packetSize;
            InvalidBytes = invalidBytes;
            ClockDetect = clockDetect;
            ClockLock = clockLock;
            RateStatus = rateStatus;
            SignalInvert = signalInvert;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool IsEqualTo(TsStatusType tsStatus)
        {
            return (tsStatus is TsInStatusType) && this.Equals(tsStatus);
        }
    }

    /// <summary>Status of an output TS: overflow (or PID deletion) of its multiplexer</summary>
    [Serializable]
    public struct TsOutStatusType : TsStatusType
    {
        public bool MuxOverflow;

        public TsOutStatusType(bool muxOverflow)
        {
            MuxOverflow = muxOverflow;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool IsEqualTo(TsStatusType tsStatus)
        {
            return (tsStatus is TsOutStatusType) && (((TsOutStatusType)tsStatus).MuxOverflow == MuxOverflow);
        }
    }
}
