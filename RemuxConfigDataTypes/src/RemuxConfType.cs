using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GarleRio.Mux.CommonTypes;

namespace RemuxConfigDataTypes
{
    /// <summary>ISDB-T modulator output parameters</summary>
    public partial struct IsdbtOutParsType : TsOutParsType
    {
        /// <summary>Broadcast type</summary>
        private IsdbtBType m_broadcastType;
        /// <summary>Transmission mode</summary>
        private IsdbtTmMode m_transmissionMode;
        /// <summary>Guard interval</summary>
        private IsdbtGuard m_guardInterval;
        /// <summary>Partial reception enable/disable</summary>
        private bool m_partialRx;
        /// <summary>Emergency enable/disable</summary>
        private bool m_emergency;
        /// <summary>PID for Intermediate-Ip-Packet (IIP) Information Stream (IIS)</summary>
        private PidType m_iipPid;
        /// <summary>Default layer</summary>
        private IsdbtLayer m_defaultLayer;
        /// <summary>RF frequency</summary>
        private RfFrequencyType m_rfFrequency;
        /// <summary>RF level</summary>
        private RfLevelType m_rfLevel;
        /// <summary>Layer A's parameters</summary>
        private ValueType m_LayerA;
        /// <summary>Layer B's parameters</summary>
        private ValueType m_LayerB;
        /// <summary>Layer C's parameters</summary>
        private ValueType m_LayerC;
        /// <summary>Get modulator's broadcast type</summary>
        public IsdbtBType BroadcastType { get { return m_broadcastType; } }
        /// <summary>Get modulator's transmission mode</summary>
        public IsdbtTmMode TransmissionMode { get { return m_transmissionMode; } }
        /// <summary>Get modulator's guard interval</summary>
        public IsdbtGuard GuardInterval { get { return m_guardInterval; } }
        /// <summary>Set modulator's partial reception on/off</summary>
        public bool PartialRx { [return: MarshalAs(UnmanagedType.U1)] get { return m_partialRx; } [param: MarshalAs(UnmanagedType.U1)] set { m_partialRx = value; } }
        /// <summary>Set modulator's emergency on/off</summary>
        public bool Emergency { [return: MarshalAs(UnmanagedType.U1)] get { return m_emergency; } [param: MarshalAs(UnmanagedType.U1)] set { m_emergency = value; } }
        /// <summary>Get modulator's Intermediate Ip Packet Pid</summary>
        public PidType IipPid { get { return m_iipPid; } set { m_iipPid = value; } }
        /// <summary>Get modulator's default layer</summary>
        public IsdbtLayer DefaultLayer { get { return m_defaultLayer; } }
        /// <summary>Get or set modulator's RF frequency</summary>
        public RfFrequencyType RfFrequency { get { return m_rfFrequency; } set { m_rfFrequency = value; } }
        /// <summary>Get or set modulator's RF level</summary>
        public RfLevelType RfLevel { get { return m_rfLevel; } set { m_rfLevel = value; } }

        /// <summary>Get or set layer A services</summary>
        public ValueType LayerA { get { return m_LayerA; } set { m_LayerA = value; } }
        /// <summary>Get or set layer B services</summary>
        public ValueType LayerB { get { return m_LayerB; } set { m_LayerB = value; } }
        /// <summary>Get or set layer C services</summary>
        public ValueType LayerC { get { return m_LayerC; } set { m_LayerC = value; } }


        /// <summary>Constructor with input parameters</summary>
        /// <param name="broadcastType">Broadcast type</param>
        /// <param name="transmissionMode">Transmission mode</param>
        /// <param name="guardInterval">Guard interval</param>
        /// <param name="partialRx">Partial reception</param>
        /// <param name="emergency">Emergency</param>
        /// <param name="iipPid">PID for Intermediate IP Packet Information Stream (IIS) </param>
        /// <param name="defaultLayer">Default layer</param>
        /// <param name="rfFrequency">RF frequency</param>
        /// <param name="rfLevel">RF level</param>
        /// <param name="layerA">Layer A services</param>
        /// <param name="layerB">Layer B services</param>
        /// <param name="layerC">Layer C services</param>
        public IsdbtOutParsType(IsdbtBType broadcastType, IsdbtTmMode transmissionMode,
                                IsdbtGuard guardInterval, [MarshalAs(UnmanagedType.U1)]bool partialRx,
                                [MarshalAs(UnmanagedType.U1)]bool emergency, PidType iipPid, IsdbtLayer defaultLayer,
                                RfFrequencyType rfFrequency, RfLevelType rfLevel,
                                ValueType layerA, ValueType layerB, ValueType layerC)
        {
            m_broadcastType = broadcastType;
            m_transmissionMode = transmissionMode;
            m_guardInterval = guardInterval;
            m_partialRx = partialRx;
            m_emergency = emergency;
            m_iipPid = iipPid;
            m_defaultLayer = defaultLayer;
            m_rfFrequency = rfFrequency;
            m_rfLevel = rfLevel;
            m_LayerA = layerA;
            m_LayerB = layerB;
            m_LayerC = layerC;
        }
    }

    /// <summary>Play List element</summary>
    public struct PlayListItemType
    {
        /// <summary>File name including directory</summary>
        private string m_filename;
        /// <summary>File IID for this playlist item</summary>
        private int m_fileIid;
        /// <summary>Bitrate</summary>
        private BitrateType m_bitrate;
        /// <summary>Variable bitrate</summary>
        private bool m_varTsRate;
        /// <summary>Start position in the file</summary>
        private Int64 m_startPosition;
        /// <summary>End position in the file</summary>
        private Int64 m_endPosition;
        /// <summary>Number of loops</summary>
        private int m_nrLoops;
        /// <summary>Local start time</summary>
        private ValueType m_localStartTime;

        /// <summary>Get or set file name of this playlist item</summary>
        public string Filename { get { return m_filename; } set { m_filename = value; } }
        /// <summary>Get or set File IID of this playlist item</summary>
        public int FileIid { get { return m_fileIid; } set { m_fileIid = value; } }
        /// <summary>Get Bitrate of this playlist item</summary>
        public BitrateType Bitrate { get { return m_bitrate; } set { m_bitrate = value; } }
        /// <summary>Get or set variable bitrate flag</summary>
        public bool VarTsRate { [return: MarshalAs(UnmanagedType.U1)] get { return m_varTsRate; } [param: MarshalAs(UnmanagedType.U1)] set { m_varTsRate = value; } }
        /// <summary>Get Start position of this playlist item</summary>
        public Int64 StartPosition { get { return m_startPosition; } set { m_startPosition = value; } }
        /// <summary>Get End position of this playlist item</summary>
        public Int64 EndPosition { get { return m_endPosition; } set { m_endPosition = value; } }
        /// <summary>Get Number of loops of this playlist item</summary>
        public int NrLoops { get { return m_nrLoops; } set { m_nrLoops = value; } }
        /// <summary>Get or set local start time of this playlist item</summary>
        public ValueType LocalStartTime { get { return m_localStartTime; } set { m_localStartTime = value; } }

        /// <summary>Constructor with input parameters</summary>
        /// <param name="filename">File name including directory</param>
        /// <param name="fileIid">File IID of the file in this playlist item</param>
        /// <param name="bitrate">Bitrate of this playlist item</param>
        /// <param name="varTsRate">Variable bitrate</param>
        /// <param name="startPos">Start position of this playlist item</param>
        /// <param name="endPos">End position of this playlist item</param>
        /// <param name="nrLoops">Number of loops of this playlist item</param>
        /// <param name="startTime">Local start time of the lement</param>
        public PlayListItemType(string filename, int fileIid, BitrateType bitrate, [MarshalAs(UnmanagedType.U1)]bool varTsRate,
                                Int64 startPos, Int64 endPos, int nrLoops, ValueType startTime)
        {
            m_filename = filename;
            m_fileIid = fileIid;
            m_bitrate = bitrate;
            m_varTsRate = varTsRate;
            m_startPosition = startPos;
            m_endPosition = endPos;
            m_nrLoops = nrLoops;
            m_localStartTime = startTime;
        }
    } // public struct PlayListItemType

    public struct PlayListType
    {
        /// <summary>Start playing the List</summary>
        private bool m_play;
        /// <summary>Feed daemon loops current file</summary>
        private bool m_loopFile;
        /// <summary>Feed daemon loops playlist items</summary>
        private bool m_loopList;
        /// <summary>List of play list items</summary>
        private PlayListItemType[] m_playListItems;

        /// <summary>Get or set Play flag</summary>
        public bool Play { [return: MarshalAs(UnmanagedType.U1)] get { return m_play; } [param: MarshalAs(UnmanagedType.U1)] set { m_play = value; } }
        /// <summary>Get or set loop-file flag</summary>
        public bool LoopFile { [return: MarshalAs(UnmanagedType.U1)] get { return m_loopFile; } [param: MarshalAs(UnmanagedType.U1)] set { m_loopFile = value; } }
        /// <summary>Get or set the LoopList flag</summary>
        public bool LoopList { [return: MarshalAs(UnmanagedType.U1)] get { return m_loopList; } [param: MarshalAs(UnmanagedType.U1)] set { m_loopList = value; } }
        /// <summary>Get or set list of play list items</summary>
        public PlayListItemType[] PlayListItems { get { return m_playListItems; } set { m_playListItems = value; } }

        /// <summary>Constructor with input parameters</summary>
        /// <param name="play">Play List item</param>
        /// <param name="loopFile">Loop current file</param>
        /// <param name="loopList">Loop list of play list items</param>
        /// <param name="playListItems">Play list items</param>
        public PlayListType([MarshalAs(UnmanagedType.U1)] bool play, [MarshalAs(UnmanagedType.U1)] bool loopFile, [MarshalAs(UnmanagedType.U1)] bool loopList, PlayListItemType[] playListItems)
        {
            m_play = play;
            m_loopFile = loopFile;
            m_loopList = loopFile ? loopList : false;   // Loop list is not allowed if loop file is disabled
            m_playListItems = playListItems;
        }
    }

    /// <summary>File input parameters</summary>
    public struct FileInParsType : TsInParsType
    {
        private string m_PlayListFile;
        private ValueType m_PlayList;

        /// <summary>Play List file path</summary>
        public string PlayListFile { get { return m_PlayListFile; } set { m_PlayListFile = value; } }

        /// <summary>Play list object</summary>
        public ValueType PlayList { get { return m_PlayList; } set { m_PlayList = value; } }

        public FileInParsType(string playListFile, ValueType playList)
        {
            this.m_PlayListFile = playListFile;
            this.m_PlayList = playList;
        }
    }

    /// <summary>IP input parameters</summary>
    public struct IpInParsType : TsInParsType
    {
        /// <summary>IP address</summary>
        private IpAddressType m_ipAddress;
        /// <summary>UDP-port number</summary>
        private int m_ipPortNr;

        /// <summary>Source filter IP address</summary>
        private IpAddressType m_SrcFltIpAddress;
        /// <summary>Source filter UDP-port number</summary>
        private int m_SrcFltIpPortNr;

        /// <summary>Streaming protocol to use.</summary>
        private IpProtocol m_Protocol;
        /// <summary>FEC mode when using RTP two dimensional parity FEC / SMPTE2022-1</summary>
        private IpFecMode m_FecMode;

        /// <summary>Indicates variable rate SPTS support</summary>
        private bool m_VarRateSptsSupport;

        /// <summary>Get or set IP address</summary>
        public IpAddressType IpAddress { get { return m_ipAddress; } set { m_ipAddress = value; } }
        /// <summary>Get or set port number</summary>
        public int IpPortNr { get { return m_ipPortNr; } set { m_ipPortNr = value; } }

        /// <summary>Get or set source filter IP address</summary>
        public IpAddressType SrcFltIpAddress { get { return m_SrcFltIpAddress; } set { m_SrcFltIpAddress = value; } }
        /// <summary>Get or set source filter port number</summary>
        public int SrcFltIpPortNr { get { return m_SrcFltIpPortNr; } set { m_SrcFltIpPortNr = value; } }

        /// <summary>Get streaming protocol</summary>
        public IpProtocol Protocol { get { return m_Protocol; } }
        /// <summary>Get FEC mode</summary>
        public IpFecMode FecMode { get { return m_FecMode; } }
        /// <summary>Get or set whether to support variable rate</summary>
        public bool VarRateSptsSupport { [return: MarshalAs(UnmanagedType.U1)] get { return m_VarRateSptsSupport; } [param: MarshalAs(UnmanagedType.U1)] set { m_VarRateSptsSupport = value; } }
        /// <summary>Constructor with input parameters</summary>
        /// <param name="ipAddress">IP address</param>
        /// <param name="ipPortNr">UDP port number</param>
        /// <param name="srcFltIpAddress">Source filter IP address</param>
        /// <param name="srcFltIpPortNr">Source filter IP port number</param>
        /// <param name="protocol">Streaming protocol to use.</param>
        /// <param name="fecMode">FEC mode</param>
        /// <param name="varRateSptsSupport">Indicates if variable rate SPTS is supported</param>
        public IpInParsType(IpAddressType ipAddress, int ipPortNr,
                            IpAddressType srcFltIpAddress, int srcFltIpPortNr,
                            IpProtocol protocol,
                            IpFecMode fecMode,
                            [MarshalAs(UnmanagedType.U1)] bool varRateSptsSupport)
        {
            m_ipAddress = ipAddress;
            m_ipPortNr = ipPortNr;
            m_SrcFltIpAddress = srcFltIpAddress;
            m_SrcFltIpPortNr = srcFltIpPortNr;
            m_Protocol = protocol;
            m_FecMode = fecMode;
            m_VarRateSptsSupport = varRateSptsSupport;
        }
    }


    /// <summary>ATSC input parameters</summary>
    public struct AtscInParsType : TsInParsType
    {
        private AtscModPar m_Constellation;
        private RfFrequencyType m_RfFrequency;

        /// <summary>Constellation</summary>
        public AtscModPar Constellation { get { return m_Constellation; } set { m_Constellation = value; } }

        /// <summary>Get or set RF/IF frequency to tune to</summary>
        public RfFrequencyType RfFrequency { get { return m_RfFrequency; } set { m_RfFrequency = value; } }

        /// <summary>Constructor</summary>
        public AtscInParsType(RfFrequencyType rfFrequency)
        {
            m_Constellation = (AtscModPar)(-1);
            m_RfFrequency = rfFrequency;
        }
        /// <summary>Return true if the parameters are valid</summary>
        public bool IsValid { [return: MarshalAs(UnmanagedType.U1)] get { return m_Constellation != (AtscModPar)(-1) ? true : false; } }
    }

    /// <summary>DVB-C2 input parameters</summary>
    public struct Dvbc2InParsType : TsInParsType
    {
        /// <summary>Channel Bandwidth</summary>
        private Dvbc2Bandwidth m_bandwidth;
        /// <summary>Physical layer pipe id</summary>
        private int m_plpId;
        /// <summary>RF/IF frequency to tune to</summary>
        private RfFrequencyType m_RfFrequency;

        /// <summary>Channel Bandwidth</summary>
        public Dvbc2Bandwidth Bandwidth { get { return m_bandwidth; } }
        /// <summary>Physical layer pipe id</summary>
        public int PlpId { get { return m_plpId; } set { m_plpId = value; } }
        /// <summary>RF/IF frequency to tune to</summary>
        public RfFrequencyType RfFrequency { get { return m_RfFrequency; } set { m_RfFrequency = value; } }

        /// <summary>Constructor</summary>
        public Dvbc2InParsType(Dvbc2Bandwidth bandwidth, int plpId, RfFrequencyType rfFrequency)
        {
            m_bandwidth = bandwidth;
            m_plpId = plpId;
            m_RfFrequency = rfFrequency;
        }
    }


    /// <summary>DVB-C input parameters</summary>
    public struct DvbcInParsType : J83InParsType
    {
        private ModType m_ModulationType;
        private RfFrequencyType m_RfFrequency;

        /// <summary>Modulation type</summary>
        public ModType ModulationType { get { return m_ModulationType; } set { m_ModulationType = value; } }

        /// <summary>RF input frequency</summary>
        public RfFrequencyType RfFrequency { get { return m_RfFrequency; } set { m_RfFrequency = value; } }

        /// <summary>Constructor</summary>
        public DvbcInParsType(ModType modulationType, RfFrequencyType rfFrequency)
        {
            m_ModulationType = modulationType;
            m_RfFrequency = rfFrequency;
        }

        /// <summary>Return true if the parameters are valid</summary>
        public bool IsValid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                switch (m_ModulationType)
                {
                    case ModType.QAM16:
                    case ModType.QAM32:
                    case ModType.QAM64:
                    case ModType.QAM128:
                    case ModType.QAM256:
                    case ModType.QAM_AUTO:
                        return true;

                    default:
                        return false;
                }
            }
        }
    }

    /// <summary>QAM-B input parameters</summary>
    public struct QambInParsType : J83InParsType
    {
        private ModType m_ModulationType;
        private RfFrequencyType m_RfFrequency;

        /// <summary>Modulation type</summary>
        public ModType ModulationType { get { return m_ModulationType; } set { m_ModulationType = value; } }

        /// <summary>RF input frequency</summary>
        public RfFrequencyType RfFrequency { get { return m_RfFrequency; } set { m_RfFrequency = value; } }

        /// <summary>Constructor</summary>
        public QambInParsType(ModType modulationType, RfFrequencyType rfFrequency)
        {
            m_ModulationType = modulationType;
            m_RfFrequency = rfFrequency;
        }

        /// <summary>Return true if the parameters are valid</summary>
        public bool IsValid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                switch (m_ModulationType)
                {
                    case ModType.QAM64:
                    case ModType.QAM256:
                        return true;

                    default:
                        return false;
                }
            }
        }
    }

    /// <summary>QAM-C input parameters</summary>
    public struct QamcInParsType : J83InParsType
    {
        private ModType m_ModulationType;
        private RfFrequencyType m_RfFrequency;

        /// <summary>Modulation type</summary>
        public ModType ModulationType { get { return m_ModulationType; } set { m_ModulationType = value; } }

        /// <summary>RF input frequency</summary>
        public RfFrequencyType RfFrequency { get { return m_RfFrequency; } set { m_RfFrequency = value; } }

        /// <summary>Constructor</summary>
        public QamcInParsType(ModType modulationType, RfFrequencyType rfFrequency)
        {
            m_ModulationType = modulationType;
            m_RfFrequency = rfFrequency;
        }

        /// <summary>Return true if the parameters are valid</summary>
        public bool IsValid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                switch (m_ModulationType)
                {
                    case ModType.QAM16:
                    case ModType.QAM32:
                    case ModType.QAM64:
                    case ModType.QAM128:
                    case ModType.QAM256:
                        return true;

                    default:
                        return false;
                }
            }
        }
    }

    /// <summary>DVB-S input parameters</summary>
    public struct DvbsInParsType : TsInParsType
    {
        private RfFrequencyType m_RfFrequency;
        private bool m_LnbEnable;
        private bool m_LnbTone;
        private Polarisation m_LnbPolarisation;

        /// <summary>RF input frequency</summary>
        public RfFrequencyType RfFrequency { get { return m_RfFrequency; } set { m_RfFrequency = value; } }

        /// <summary>Enable or disable LNB</summary>
        public bool LnbEnable { [return: MarshalAs(UnmanagedType.U1)] get { return m_LnbEnable; } [param: MarshalAs(UnmanagedType.U1)] set { m_LnbEnable = value; } }

        /// <summary>Enable or disable LNB 22 KHz tone</summary>
        public bool LnbTone { [return: MarshalAs(UnmanagedType.U1)] get { return m_LnbTone; } [param: MarshalAs(UnmanagedType.U1)] set { m_LnbTone = value; } }

        /// <summary>LNB Polarisation</summary>
        public Polarisation LnbPolarisation { get { return m_LnbPolarisation; } }

        /// <summary>Constructor</summary>
        public DvbsInParsType(RfFrequencyType rfFrequency,
                                     [MarshalAs(UnmanagedType.U1)] bool lnbEnable,
                                     [MarshalAs(UnmanagedType.U1)] bool lnbTone,
                                     Polarisation lnbPolarisation)
        {
            m_RfFrequency = rfFrequency;
            m_LnbEnable = lnbEnable;
            m_LnbTone = lnbTone;
            m_LnbPolarisation = lnbPolarisation;
        }

        /// <summary>Return true if the parameters are valid</summary>
        public bool IsValid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return true;
            }
        }
    }

    /// <summary>DVB-S2 input parameters</summary>
    public struct Dvbs2InParsType : TsInParsType
    {
        private RfFrequencyType m_RfFrequency;
        private bool m_LnbEnable;
        private bool m_LnbTone;
        private Polarisation m_LnbPolarisation;

        /// <summary>RF input frequency</summary>
        public RfFrequencyType RfFrequency { get { return m_RfFrequency; } set { m_RfFrequency = value; } }

        /// <summary>Enable or disable LNB</summary>
        public bool LnbEnable { [return: MarshalAs(UnmanagedType.U1)] get { return m_LnbEnable; } [param: MarshalAs(UnmanagedType.U1)] set { m_LnbEnable = value; } }

        /// <summary>Enable or disable LNB 22 KHz tone</summary>
        public bool LnbTone { [return: MarshalAs(UnmanagedType.U1)] get { return m_LnbTone; } [param: MarshalAs(UnmanagedType.U1)] set { m_LnbTone = value; } }

        /// <summary>LNB Polarisation</summary>
        public Polarisation LnbPolarisation { get { return m_LnbPolarisation; } }

        /// <summary>Constructor</summary>
        public Dvbs2InParsType(RfFrequencyType rfFrequency,
                               [MarshalAs(UnmanagedType.U1)] bool lnbEnable,
                               [MarshalAs(UnmanagedType.U1)] bool lnbTone,
                               Polarisation lnbPolarisation)
        {
            m_RfFrequency = rfFrequency;
            m_LnbEnable = lnbEnable;
            m_LnbTone = lnbTone;
            m_LnbPolarisation = lnbPolarisation;
        }

        /// <summary>Return true if the parameters are valid</summary>
        public bool IsValid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return true;
            }
        }
    }

    /// <summary>DVB-T input parameters</summary>
    public struct DvbtInParsType : TsInParsType
    {
        private OfdmBandwidth m_Bandwidth;
        private RfFrequencyType m_RfFrequency;
        private bool m_AntPower;

        /// <summary>Bandwidth</summary>
        public OfdmBandwidth Bandwidth { get { return m_Bandwidth; } }

        /// <summary>RF input frequency</summary>
        public RfFrequencyType RfFrequency { get { return m_RfFrequency; } set { m_RfFrequency = value; } }

        /// <summary>Antenna power</summary>
        public bool AntPower { [return: MarshalAs(UnmanagedType.U1)] get { return m_AntPower; } [param: MarshalAs(UnmanagedType.U1)] set { m_AntPower = value; } }

        /// <summary>Constructor</summary>
        public DvbtInParsType(OfdmBandwidth bandwidth, RfFrequencyType rfFrequency, [MarshalAs(UnmanagedType.U1)] bool antPower)
        {
            m_Bandwidth = bandwidth;
            m_RfFrequency = rfFrequency;
            m_AntPower = antPower;
        }
    }

    /// <summary>DVB-T2 input parameters</summary>
    public struct Dvbt2InParsType : TsInParsType
    {
        private Dvbt2Bandwidth m_Bandwidth;
        private int m_PlpId;
        private RfFrequencyType m_RfFrequency;

        /// <summary>Bandwidth</summary>
        public Dvbt2Bandwidth Bandwidth { get { return m_Bandwidth; } }
        /// <summary>Physical layer pipe id</summary>
        public int PlpId { get { return m_PlpId; } set { m_PlpId = value; } }
        /// <summary>RF input frequency</summary>
        public RfFrequencyType RfFrequency { get { return m_RfFrequency; } set { m_RfFrequency = value; } }

        /// <summary>Constructor</summary>
        public Dvbt2InParsType(Dvbt2Bandwidth bandwidth, int plpId, RfFrequencyType rfFrequency)
        {
            m_Bandwidth = bandwidth;
            m_PlpId = plpId;
            m_RfFrequency = rfFrequency;
        }
    }

    #region IO port types

    /// <summary>TS hardware port data type</summary>
    public struct TsHwPortType : IoPortType
    {
        /// <summary>Type of DTAPI device</summary>
        private int m_AdapterType;
        /// <summary>Relative device number</summary>
        private int m_RelDvcNr;
        /// <summary>Port number</summary>
        private int m_PortNr;
        /// <summary>IO-interface type</summary>
        private IoItfType m_IoItf;

        /// <summary>Get or set type of DTAPI device</summary>
        public int AdapterType { get { return m_AdapterType; } set { m_AdapterType = value; } }
        /// <summary>Get or set relative device number</summary>
        public int RelDvcNr { get { return m_RelDvcNr; } set { m_RelDvcNr = value; } }
        /// <summary>Get or set port number</summary>
        public int PortNr { get { return m_PortNr; } set { m_PortNr = value; } }
        /// <summary>Get IO-interface type</summary>
        public IoItfType IoItf { get { return m_IoItf; } }

        /// <summary>Get input/output type of this IO port</summary>
        public bool IsInput { [return: MarshalAs(UnmanagedType.U1)] get { return ((m_IoItf & IoItfType.In) != 0) ? true : false; } }
        /// <summary>Get input/output type of this IO port</summary>
        public bool IsOutput { [return: MarshalAs(UnmanagedType.U1)] get { return ((m_IoItf & IoItfType.Out) != 0) ? true : false; } }

        /// <summary>Constructor with input parameters</summary>
        public TsHwPortType(int adapterType, int relDvcNr, int portNr, IoItfType ioItf)
        {
            m_AdapterType = adapterType;
            m_RelDvcNr = relDvcNr;
            m_PortNr = portNr;
            m_IoItf = ioItf;
        }
    }

    /// <summary>TS network port data type</summary>
    public struct TsNwPortType : IoPortType
    {
        /// <summary>Network type</summary>
        private int m_AdapterType;
        /// <summary>IP-Address</summary>
        private IpAddressType m_IpAddress;
        /// <summary>Port number</summary>
        private int m_PortNr;
        /// <summary>IO-interface type</summary>
        private IoItfType m_IoItf;

        /// <summary>Get or set adapter type</summary>
        public int AdapterType { get { return m_AdapterType; } set { m_AdapterType = value; } }
        /// <summary>Get or set IP-Address</summary>
        public IpAddressType IpAddress { get { return m_IpAddress; } set { m_IpAddress = value; } }
        /// <summary>Get or set port number</summary>
        public int PortNr { get { return m_PortNr; } set { m_PortNr = value; } }
        /// <summary>Get IO-interface type</summary>
        public IoItfType IoItf { get { return m_IoItf; } }

        /// <summary>Get input/output type of this IO port</summary>
        public bool IsInput { [return: MarshalAs(UnmanagedType.U1)] get { return ((m_IoItf & IoItfType.In) != 0) ? true : false; } }
        /// <summary>Get input/output type of this IO port</summary>
        public bool IsOutput { [return: MarshalAs(UnmanagedType.U1)] get { return ((m_IoItf & IoItfType.Out) != 0) ? true : false; } }

        /// <summary>Constructor with input parameters</summary>
        public TsNwPortType(int adapterType, IpAddressType ipAddress, int portNr, IoItfType ioItf)
        {
            m_AdapterType = adapterType;
            m_IpAddress = ipAddress;
            m_PortNr = portNr;
            m_IoItf = ioItf;
        }
    }

    /// <summary>TS network interface port data type</summary>
    public struct TsNicPortType : IoPortType
    {
        /// <summary>IP-Address</summary>
        private IpAddressType m_IpAddress;
        /// <summary>IO-interface type</summary>
        private IoItfType m_IoItf;

        /// <summary>Get or set IP-Address</summary>
        public IpAddressType IpAddress { get { return m_IpAddress; } set { m_IpAddress = value; } }
        /// <summary>Get IO-interface type</summary>
        public IoItfType IoItf { get { return m_IoItf; } }

        /// <summary>Get input/output type of this IO port</summary>
        public bool IsInput { [return: MarshalAs(UnmanagedType.U1)] get { return ((m_IoItf & IoItfType.In) != 0) ? true : false; } }
        /// <summary>Get input/output type of this IO port</summary>
        public bool IsOutput { [return: MarshalAs(UnmanagedType.U1)] get { return ((m_IoItf & IoItfType.Out) != 0) ? true : false; } }

        /// <summary>Constructor with input parameters</summary>
        public TsNicPortType(IpAddressType ipAddress, IoItfType ioItf)
        {
            m_IpAddress = ipAddress;
            m_IoItf = ioItf;
        }
    }

    /// <summary>TS file port data type</summary>
    public struct TsFilePortType : IoPortType
    {
        /// <summary>Instance number of player object </summary>
        private int m_PlayerNr;
        /// <summary>Output-interface type</summary>
        private IoItfType m_IoItf;

        /// <summary>Get or set instance number of player object</summary>
        public int PlayerNr { get { return m_PlayerNr; } set { m_PlayerNr = value; } }

        /// <summary>Get IO-interface type</summary>
        public IoItfType IoItf { get { return m_IoItf; } }
        /// <summary>Get input/output type of this IO port</summary>
        public bool IsInput { [return: MarshalAs(UnmanagedType.U1)] get { return ((m_IoItf & IoItfType.In) != 0) ? true : false; } }
        /// <summary>Get input/output type of this IO port</summary>
        public bool IsOutput { [return: MarshalAs(UnmanagedType.U1)] get { return ((m_IoItf & IoItfType.Out) != 0) ? true : false; } }

        /// <summary>Constructor with input parameters</summary>
        public TsFilePortType(int playerNr, IoItfType ioItf)
        {
            m_PlayerNr = playerNr;
            m_IoItf = ioItf;
        }
    }
    #endregion // IO port types

    /// <summary>Logical TS-Id description</summary>
    public struct LogTsIdDescrType
    {
        /// <summary>Logical TS-Id of the stream</summary>
        private LogTsIdType m_Id;

        /// <summary>Source port</summary>
        private IoPortType m_IoPort;

        /// <summary>Description name</summary>
        private string m_DescrName;

        /// <summary>Get or set the logical TS-Id</summary>
        public LogTsIdType LogTsId { get { return m_Id; } set { m_Id = value; } }

        /// <summary>Get or set IO-port</summary>
        public IoPortType IoPort { get { return m_IoPort; } set { m_IoPort = value; } }

        /// <summary>Get or set description name</summary>
        public string DescrName { get { return m_DescrName; } set { m_DescrName = value; } }

        /// <summary>Constructor with input parameters</summary>
        /// <param name="logTsId">Logical TS id</param>
        /// <param name="ioPort">IO port</param>
        /// <param name="descrName">Description name</param>
        public LogTsIdDescrType(LogTsIdType logTsId, IoPortType ioPort, string descrName)
        {
            m_Id = logTsId;
            m_IoPort = ioPort;
            m_DescrName = descrName;
        }
    }
}
