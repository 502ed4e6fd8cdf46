using System;
using System.Collections.Generic;
using System.Linq;
using GarleRio.Mux.CommonTypes;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.Out
{
    #region Dvbt2OutParsType help structs
    /// <summary>DVB-T2 PLP parameters.</summary>
    [Serializable]
    public struct Dvbt2PlpType
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="modulation">Modulation type</param>
        /// <param name="codeRate">Code rate</param>
        /// <param name="fec">FEC length</param>
        /// <param name="ilType">Interleaver type</param>
        /// <param name="ilLength">Interleaver length</param>
        /// <param name="issy">Idicate whether ISSY is put in the PLP.</param>
        /// <param name="hem">Indicate whether in-band signaling is active for the PLP.</param>
        /// <param name="rotation">Indicate of modulation rotation is to be performed.</param>
        /// <param name="numBlocks">Number of FEC blocks.</param>
        public Dvbt2PlpType(Dvbt2PlpModulation modulation,
                            Dvbt2PlpCodeRate codeRate,
                            Dvbt2PlpFec fec,
                            int ilType,
                            int ilLength,
                            [MarshalAs(UnmanagedType.U1)] bool issy,
                            [MarshalAs(UnmanagedType.U1)] bool hem,
                            [MarshalAs(UnmanagedType.U1)] bool rotation,
                            int numBlocks)
        {
            this.m_Modulation = modulation;
            this.m_CodeRate = codeRate;
            this.m_Fec = fec;
            this.m_IlType = ilType;
            this.m_IlLength = ilLength;
            this.m_Issy = issy;
            this.m_Hem = hem;
            this.m_Rotation = rotation;
            this.m_NumBlocks = numBlocks;
        }
        private GarleRio.Mux.CommonTypes.Dvbt2PlpModulation m_Modulation;
        private GarleRio.Mux.CommonTypes.Dvbt2PlpCodeRate m_CodeRate;
        private GarleRio.Mux.CommonTypes.Dvbt2PlpFec m_Fec;
        private int m_IlType;
        private int m_IlLength;
        private bool m_Issy;
        private bool m_Hem;
        private bool m_Rotation;
        private int m_NumBlocks;
        /// <summary>Modulation type.</summary>
        public GarleRio.Mux.CommonTypes.Dvbt2PlpModulation Modulation { get { return this.m_Modulation; } }
        /// <summary>Code rate.</summary>
        public GarleRio.Mux.CommonTypes.Dvbt2PlpCodeRate CodeRate { get { return this.m_CodeRate; } }
        /// <summary>FEC length.</summary>
        public GarleRio.Mux.CommonTypes.Dvbt2PlpFec Fec { get { return this.m_Fec; } }
        /// <summary>Interleaver type.</summary>
        public int IlType
        {
            get { return this.m_IlType; }
            set { this.m_IlType = value;}
        }
        /// <summary>Interleaver length.</summary>
        public int IlLength
        {
            get { return this.m_IlLength; }
            set { this.m_IlLength = value;}
        }
        /// <summary>Indicate whether ISSY info is in the PLP.</summary>
        public bool Issy
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return this.m_Issy; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { this.m_Issy = value; }
        }
        /// <summary>Indicate whether in-band signaling is enabled.</summary>
        public bool Hem
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return this.m_Hem; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { this.m_Hem = value; }
        }
        /// <summary>Indicate whether modulation type rotation is is performed.</summary>
        public bool Rotation
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return this.m_Rotation; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { this.m_Rotation = value; }
        }
        /// <summary>Number of FEC blocks.</summary>
        public int NumBlocks
        {
            get { return m_NumBlocks; }
            set { m_NumBlocks = value; }
        }
    }

    /// <summary>DVB-T2 RF settings.</summary>
    [Serializable]
    public struct Dvbt2RfType
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="rfFrequency">RF frequency</param>
        /// <param name="rfLevel">RF level</param>
        public Dvbt2RfType(RfFrequencyType rfFrequency, RfLevelType rfLevel)
        {
            this.m_RfFrequency = rfFrequency;
            this.m_RfLevel = rfLevel;
        }
        private GarleRio.Mux.CommonTypes.RfFrequencyType m_RfFrequency;
        private GarleRio.Mux.CommonTypes.RfLevelType m_RfLevel;
        /// <summary>RF frequency.</summary>
        public GarleRio.Mux.CommonTypes.RfFrequencyType RfFrequency
        {
            get { return this.m_RfFrequency; }
            set { this.m_RfFrequency = value;}
        }
        /// <summary>RF level.</summary>
        public GarleRio.Mux.CommonTypes.RfLevelType RfLevel
        {
            get { return this.m_RfLevel; }
            set { this.m_RfLevel = value;}
        }
    }
    #endregion

    #region OutParsType implementations
    /// <summary>DVB-T2 output parameters.</summary>
    [Serializable]
    public struct Dvbt2OutParsType : TsOutParsType
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="general">General settings</param>
        /// <param name="t2Frame">T2-Frame settings</param>
        /// <param name="fef">FEF settings</param>
        /// <param name="plp0">PLP-0 parameters</param>
        /// <param name="rf">RF settings</param>
        public Dvbt2OutParsType(Dvbt2T2GeneralType general,
                                Dvbt2T2FrameType t2Frame,
                                Dvbt2FefType fef,
                                Dvbt2PlpType plp0,
                                Dvbt2RfType rf)
        {
            this.m_General = general;
            this.m_T2Frame = t2Frame;
            this.m_Fef = fef;
            this.m_Plp0 = plp0;
            this.m_Rf = rf;
        }
        private Dvbt2T2GeneralType m_General;
        private Dvbt2T2FrameType m_T2Frame;
        private Dvbt2FefType m_Fef;
        private Dvbt2PlpType m_Plp0;
        private Dvbt2RfType m_Rf;
        /// <summary>General settings.</summary>
        public Dvbt2T2GeneralType General
        {
            get { return this.m_General; }
            set { this.m_General = value;}
        }
        /// <summary>T2-Frame settings.</summary>
        public Dvbt2T2FrameType T2Frame
        {
            get { return this.m_T2Frame; }
            set { this.m_T2Frame = value; }
        }
        /// <summary>FEF settings.</summary>
        public Dvbt2FefType Fef
        {
            get { return this.m_Fef; }
            set { m_Fef = value; }
        }
        /// <summary>PLP-0 parameters.</summary>
        public Dvbt2PlpType Plp0
        {
            get { return this.m_Plp0; }
            set { this.m_Plp0 = value;}
        }
        /// <summary>RF settings.</summary>
        public Dvbt2RfType Rf
        {
            get { return this.m_Rf; }
            set { this.m_Rf = value;}
        }
    }

    /// <summary>IP output stream type.</summary>
    [Serializable]
    public struct IpOutParsType : TsOutParsType
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="bitrate">Output bitrate (bps)</param>
        /// <param name="ipAddress">IP address</param>
        /// <param name="ipPortNr">IP port number</param>
        /// <param name="protocol">IP protocol</param>
        /// <param name="fecMode">FEC mode</param>
        /// <param name="fecNumRows">FEC number of rows</param>
        /// <param name="fecNumCols">FEC number of columns</param>
        /// <param name="ipTimeToLive">IP Time-to-live</param>
        /// <param name="numTpPerIp">Number of TPs per IP packet</param>
        public IpOutParsType(BitrateType bitrate,
                             IpAddressType ipAddress,
                             int ipPortNr,
                             IpProtocol protocol,
                             IpFecMode fecMode,
                             int fecNumRows,
                             int fecNumCols,
                             int ipTimeToLive,
                             int numTpPerIp)
        {
            this.m_Bitrate = bitrate;
            this.m_IpAddress = ipAddress;
            this.m_IpPortNr = ipPortNr;
            this.m_Protocol = protocol;
            this.m_FecMode = fecMode;
            this.m_FecNumRows = fecNumRows;
            this.m_FecNumCols = fecNumCols;
            this.m_IpTimeToLive = ipTimeToLive;
            this.m_NumTpPerIp = numTpPerIp;
        }
        private GarleRio.Mux.CommonTypes.BitrateType m_Bitrate;
        private GarleRio.Mux.CommonTypes.IpAddressType m_IpAddress;
        private int m_IpPortNr;
        private GarleRio.Mux.CommonTypes.IpProtocol m_Protocol;
        private GarleRio.Mux.CommonTypes.IpFecMode m_FecMode;
        private int m_FecNumRows;
        private int m_FecNumCols;
        private int m_IpTimeToLive;
        private int m_NumTpPerIp;
        /// <summary>Output bitrate (bps).</summary>
        public GarleRio.Mux.CommonTypes.BitrateType Bitrate
        {
            get { return this.m_Bitrate; }
            set { this.m_Bitrate = value;}
        }
        /// <summary>IP address.</summary>
        public GarleRio.Mux.CommonTypes.IpAddressType IpAddress
        {
            get { return this.m_IpAddress; }
            set { this.m_IpAddress = value; }
        }
        /// <summary>IP port number.</summary>
        public int IpPortNr
        {
            get { return this.m_IpPortNr; }
            set { this.m_IpPortNr = value;}
        }
        /// <summary>IP protocol used for transmit.</summary>
        public GarleRio.Mux.CommonTypes.IpProtocol Protocol { get { return this.m_Protocol; } }
        /// <summary>FEC mode</summary>
        public GarleRio.Mux.CommonTypes.IpFecMode FecMode { get { return this.m_FecMode; } }
        /// <summary>FEC number of rows.</summary>
        public int FecNumRows
        {
            get { return this.m_FecNumRows; }
            set { this.m_FecNumRows = value;}
        }
        /// <summary>FEC number of columns.</summary>
        public int FecNumCols
        {
            get { return this.m_FecNumCols; }
            set { this.m_FecNumCols = value;}
        }
        /// <summary>IP time-to-live.</summary>
        public int IpTimeToLive
        {
            get { return this.m_IpTimeToLive; }
            set { this.m_IpTimeToLive = value;}
        }
        /// <summary>Number of TPs per IP packet.</summary>
        public int NumTpPerIp
        {
            get { return this.m_NumTpPerIp; }
            set { this.m_NumTpPerIp = value; }
        }
    }

    /// <summary>ISDB-S output stream type.</summary>
    [Serializable]
    public struct IsdbsOutParsType : TsOutParsType
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="modCod">Modulation-code ID according to spec.</param>
        /// <param name="tsId">Transport stream ID/origin network ID</param>
        /// <param name="emergency">Indicates emergency state.</param>
        /// <param name="rfFrequency">Desired RF satellite frequency</param>
        /// <remarks>
        /// <para>For the conversion between satellite frequency and transports stream 
        /// frequency (which is typically 2 billion) see the JIB-X reference manual</para>
        /// <para>As the RF level is not defined in satellite standards, this constructor
        /// leaves that unmodified (at the value that was last set for that parameter)
        /// </para>
        /// </remarks>
        public IsdbsOutParsType(
            IsdbsModCod modCod,
            TsIdType tsId,
            [MarshalAs(UnmanagedType.U1)] bool emergency,
            RfFrequencyType rfFrequency)
        {
            this.m_ModCod = modCod;
            this.m_TsId = tsId;
            this.m_Emergency = emergency;
            this.m_RfFrequency = rfFrequency;
            this.m_RfLevel = RfLevelType.Undefined;    // Leave unmodified after that.
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="modCod">Modulation-code ID according to spec.</param>
        /// <param name="tsId">Transport stream ID/origin network ID</param>
        /// <param name="emergency">Indicates emergency state.</param>
        /// <param name="rfFrequency">Desired RF satellite frequency (Hz)</param>
        /// <param name="rfLevel">RF level</param>
        /// <remarks>
        /// <para>For the conversion between satellite frequency and transports stream 
        /// frequency (which is typically 2 billion) see the JIB-X reference manual</para>
        /// </remarks>
        public IsdbsOutParsType(IsdbsModCod modCod,
                                TsIdType tsId,
                                [MarshalAs(UnmanagedType.U1)] bool emergency,
                                RfFrequencyType rfFrequency,
                                RfLevelType rfLevel)
        {
            this.m_ModCod = modCod;
            this.m_TsId = tsId;
            this.m_Emergency = emergency;
            this.m_RfFrequency = rfFrequency;
            this.m_RfLevel = rfLevel;
        }
        private GarleRio.Mux.CommonTypes.IsdbsModCod m_ModCod;
        private GarleRio.Mux.CommonTypes.TsIdType m_TsId;
        private bool m_Emergency;
        private GarleRio.Mux.CommonTypes.RfFrequencyType m_RfFrequency;
        private GarleRio.Mux.CommonTypes.RfLevelType m_RfLevel;
        /// <summary>Modulation-code ID according to spec.</summary>
        public GarleRio.Mux.CommonTypes.IsdbsModCod ModCod { get { return this.m_ModCod; } }
        /// <summary>Transport stream ID/Origin Network ID.</summary>
        public GarleRio.Mux.CommonTypes.TsIdType TsId
        {
            get { return this.m_TsId; }
            set { m_TsId = value; }
        }
        /// <summary>Indicates emergency state.</summary>
        public bool Emergency
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_Emergency; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_Emergency = value; }
        }
        /// <summary>RF satellite frequency.</summary>
        public GarleRio.Mux.CommonTypes.RfFrequencyType RfFrequency
        {
            get { return m_RfFrequency; }
            set { m_RfFrequency = value; }
        }
        /// <summary>RF level.</summary>
        public GarleRio.Mux.CommonTypes.RfLevelType RfLevel
        {
            get { return m_RfLevel; }
            set { m_RfLevel = value;}
        }
    }

    /// <summary>Helper type for ISDB-T OutPars.</summary>
    [Serializable]
    public struct IsdbtLayerParsType
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="numSegments">Number of segments</param>
        /// <param name="modulationType">Modulation type</param>
        /// <param name="codeRate">Code rate</param>
        /// <param name="timeInterleave">Time interleave</param>
        public IsdbtLayerParsType(
            int numSegments, IsdbtModType modulationType, IsdbtCodeRate codeRate, int timeInterleave)
        {
            this.m_NumSegments = numSegments;
            this.m_ModulationType = modulationType;
            this.m_CodeRate = codeRate;
            this.m_TimeInterleave = timeInterleave;
        }
        private int m_NumSegments;
        private GarleRio.Mux.CommonTypes.IsdbtModType m_ModulationType;
        private GarleRio.Mux.CommonTypes.IsdbtCodeRate m_CodeRate;
        private int m_TimeInterleave;
        /// <summary>Number of segments.</summary>
        public int NumSegments
        {
            get { return m_NumSegments; }
            set { m_NumSegments = value; }
        }
        /// <summary>Modulation type.</summary>
        public GarleRio.Mux.CommonTypes.IsdbtModType ModulationType { get { return m_ModulationType; } }
        /// <summary>Code rate.</summary>
        public GarleRio.Mux.CommonTypes.IsdbtCodeRate CodeRate { get { return m_CodeRate; } }
        /// <summary>Time interleave.</summary>
        public int TimeInterleave
        {
            get { return m_TimeInterleave; }
            set { m_TimeInterleave = value; }
        }
    }

    /// <summary>ISDB-T output stream type.</summary>
    [Serializable]
    public struct IsdbtOutParsType : TsOutParsType
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public IsdbtOutParsType(IsdbtBType broadcastType,
                               IsdbtTmMode transmissionMode,
                               IsdbtGuard guardInterval,
                               [MarshalAs(UnmanagedType.U1)] bool partialRx,
                               [MarshalAs(UnmanagedType.U1)] bool emergency,
                               PidType iipPid, 
                               IsdbtLayer defaultLayer,
                               RfFrequencyType rfFrequency,
                               RfLevelType rfLevel, 
                               IsdbtLayerParsType layerA,
                               IsdbtLayerParsType layerB,
                               IsdbtLayerParsType layerC
            )
        {
            this.m_BroadcastType = broadcastType;
            this.m_TransmissionMode = transmissionMode;
            this.m_GuardInterval = guardInterval;
            this.m_PartialRx = partialRx;
            this.m_Emergency = emergency;
            this.m_IipPid = iipPid;
            this.m_DefaultLayer = defaultLayer;
            this.m_RfFrequency = rfFrequency;
            this.m_RfLevel = rfLevel;
            this.m_LayerA = layerA;
            this.m_LayerB = layerB;
            this.m_LayerC = layerC;
        }
        private GarleRio.Mux.CommonTypes.IsdbtBType m_BroadcastType;
        private GarleRio.Mux.CommonTypes.IsdbtTmMode m_TransmissionMode;
        private GarleRio.Mux.CommonTypes.IsdbtGuard m_GuardInterval;
        private bool m_PartialRx;
        private bool m_Emergency;
        private GarleRio.Mux.CommonTypes.PidType m_IipPid;
        private GarleRio.Mux.CommonTypes.IsdbtLayer m_DefaultLayer;
        private GarleRio.Mux.CommonTypes.RfFrequencyType m_RfFrequency;
        private GarleRio.Mux.CommonTypes.RfLevelType m_RfLevel;
        private IsdbtLayerParsType m_LayerA;
        private IsdbtLayerParsType m_LayerB;
        private IsdbtLayerParsType m_LayerC;
        /// <summary>Broadcast type.</summary>
        public GarleRio.Mux.CommonTypes.IsdbtBType BroadcastType { get { return this.m_BroadcastType; } }
        /// <summary>Set transmission mode.</summary>
        public GarleRio.Mux.CommonTypes.IsdbtTmMode TransmissionMode { get { return this.m_TransmissionMode; } }
        /// <summary>Set guard interval.</summary>
        public GarleRio.Mux.CommonTypes.IsdbtGuard GuardInterval { get { return this.m_GuardInterval; } }
        /// <summary>
        /// Indicates partial receive or not.
        /// </summary>
        public bool PartialRx
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return this.m_PartialRx; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { this.m_PartialRx = value; }
        }
        /// <summary>
        /// Indicates emergency state (true) or not (false).
        /// </summary>
        public bool Emergency
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return this.m_Emergency; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { this.m_Emergency = value; }
        }
        /// <summary>PID for IIP Stream.</summary>
        public GarleRio.Mux.CommonTypes.PidType IipPid
        {
            get { return this.m_IipPid; }
            set { this.m_IipPid = value; }
        }
        /// <summary>Default layer.</summary>
        public GarleRio.Mux.CommonTypes.IsdbtLayer DefaultLayer { get { return this.m_DefaultLayer; } }
        /// <summary>RF frequency.</summary>
        public GarleRio.Mux.CommonTypes.RfFrequencyType RfFrequency
        {
            get { return m_RfFrequency; }
            set { m_RfFrequency = value; }
        }
        /// <summary>RF level.</summary>
        public GarleRio.Mux.CommonTypes.RfLevelType RfLevel
        {
            get { return m_RfLevel; }
            set { m_RfLevel = value; }
        }
        /// <summary>Layer A parameters.</summary>
        public IsdbtLayerParsType LayerA
        {
            get { return m_LayerA; }
            set { m_LayerA = value; }
        }
        /// <summary>Layer B parameters.</summary>
        public IsdbtLayerParsType LayerB
        {
            get { return m_LayerB; }
            set { m_LayerB = value; }
        }
        /// <summary>Layer C parameters.</summary>
        public IsdbtLayerParsType LayerC
        {
            get { return m_LayerC; }
            set { m_LayerC = value; }
        }
    }

    /// <summary>QAM output stream type for J83B.</summary>
    [Serializable]
    public struct QambOutParsType : TsOutParsType
    {
        /// <summary>
        /// Ctor to create TxModeQAMB parameters.
        /// </summary>
        /// <param name="modulationType">Modulation type </param>
        /// <param name="interleaving">Interleaving type</param>
        /// <param name="rfFrequency">Frequency in Hz</param>
        /// <param name="rfLevel">RF output level</param>
        public QambOutParsType(ModType modulationType,
                               QambInterleaving interleaving,
                               RfFrequencyType rfFrequency,
                               RfLevelType rfLevel)
        {
            this.m_ModulationType = modulationType;
            this.m_Interleaving = interleaving;
            this.m_RfFrequency = rfFrequency;
            this.m_RfLevel = rfLevel;
        }
        private GarleRio.Mux.CommonTypes.ModType m_ModulationType;
        private GarleRio.Mux.CommonTypes.QambInterleaving m_Interleaving;
        private GarleRio.Mux.CommonTypes.RfFrequencyType m_RfFrequency;
        private GarleRio.Mux.CommonTypes.RfLevelType m_RfLevel;
        /// <summary>
        /// QAM modulation type.
        /// </summary>
        public GarleRio.Mux.CommonTypes.ModType ModulationType { get { return m_ModulationType; } }
        /// <summary>
        /// Interleaving type.
        /// </summary>
        public GarleRio.Mux.CommonTypes.QambInterleaving Interleaving { get { return m_Interleaving; } }
        /// <summary>RF frequency.</summary>
        public GarleRio.Mux.CommonTypes.RfFrequencyType RfFrequency
        {
            get { return m_RfFrequency; }
            set { m_RfFrequency = value; }
        }
        /// <summary>RF level.</summary>
        public GarleRio.Mux.CommonTypes.RfLevelType RfLevel
        {
            get { return m_RfLevel; }
            set { m_RfLevel = value; }
        }
    }

    /// <summary>QAM output stream type for DVB-C.</summary>
    [Serializable]
    public struct QamcOutParsType : TsOutParsType
    {
        /// <summary>
        /// Ctor to create TxModeDVBC parameters.
        /// </summary>
        /// <param name="symbolRate">Symbol rate</param>
        /// <param name="modulationType">Modulation type</param>
        /// <param name="rfFrequency">RF frequency</param>
        /// <param name="rfLevel">RF level</param>
        public QamcOutParsType(SymbolRateType symbolRate,
                               ModType modulationType,
                               RfFrequencyType rfFrequency,
                               RfLevelType rfLevel)
        {
            this.m_SymbolRate = symbolRate;
            this.m_ModulationType = modulationType;
            this.m_RfFrequency = rfFrequency;
            this.m_RfLevel = rfLevel;
        }
        private GarleRio.Mux.CommonTypes.SymbolRateType m_SymbolRate;
        private GarleRio.Mux.CommonTypes.ModType m_ModulationType;
        private GarleRio.Mux.CommonTypes.RfFrequencyType m_RfFrequency;
        private GarleRio.Mux.CommonTypes.RfLevelType m_RfLevel;
        /// <summary>
        /// Symbol rate.
        /// </summary>
        public GarleRio.Mux.CommonTypes.SymbolRateType SymbolRate
        {
            get { return m_SymbolRate; }
            set { m_SymbolRate = value; }
        }
        /// <summary>
        /// Modulation type.
        /// </summary>
        public GarleRio.Mux.CommonTypes.ModType ModulationType { get { return m_ModulationType; } }
        /// <summary>RF frequency.</summary>
        public GarleRio.Mux.CommonTypes.RfFrequencyType RfFrequency
        {
            get { return m_RfFrequency; }
            set { m_RfFrequency = value; }
        }
        /// <summary>RF level.</summary>
        public GarleRio.Mux.CommonTypes.RfLevelType RfLevel
        {
            get { return m_RfLevel; }
            set { m_RfLevel = value; }
        }
    }

    /// <summary>SPI output stream type.</summary>
    [Serializable]
    public struct SpiOutParsType : TsOutParsType
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="bitrate">Output bitrate (bps)</param>
        /// <param name="transmitMode">Transmit mode</param>
        public SpiOutParsType(BitrateType bitrate, TxMode transmitMode)
        {
            this.m_Bitrate = bitrate;
            this.m_TransmitMode = transmitMode;
        }
        private GarleRio.Mux.CommonTypes.BitrateType m_Bitrate;
        private GarleRio.Mux.CommonTypes.TxMode m_TransmitMode;
        /// <summary>Output bitrate (bps).</summary>
        public GarleRio.Mux.CommonTypes.BitrateType Bitrate
        {
            get { return m_Bitrate; }
            set { m_Bitrate = value; }
        }
        /// <summary>Transmit mode.</summary>
        public GarleRio.Mux.CommonTypes.TxMode TransmitMode { get { return m_TransmitMode; } }
    }
    #endregion

    #region TsOutPars implementation
    /// <summary>
    /// Transport stream output parameters.
    /// </summary>
    public class TsOutPars : MarshalByRefObject
    {
        private IsdbtMapping m_Isdbt;
        /// <summary>Reference to ISDB-T specific output parameters.</summary>
        public IsdbtMapping Isdbt
        {
            get { return m_Isdbt; }
            private set { m_Isdbt = value; } 
        }

        private TsOutParsType m_Outpars;
        /// <summary>Reference to output stream parameters.</summary>
        public TsOutParsType OutPars
        {
            get { return m_Outpars; }
            set
            {
                m_Outpars = value;
                // Create Isdbt mapping when needed and not yet done
                if (value != null && value.GetType() == typeof(GarleRio.Mux.MuxConfigItf.Out.IsdbtOutParsType))
                {
                    if (Isdbt == null)
                        Isdbt = new IsdbtMapping();
                }
                else // Not of type ISDB-T output parameters => clear Isdbt mapping
                    Isdbt = null;
            }
        }        

        /// <summary>
        /// Construct an ouput stream paramaters collection item.
        /// </summary>
        internal TsOutPars()
        {
            OutPars = null;
            Isdbt = null;
        }
    }
    #endregion

    #region TsTimeOffset implementation
    /// <summary>
    /// Time offset.
    /// </summary>
    public class TsTimeOffset : MarshalByRefObject
    {
        private TimeSpan m_TimeOffset;
        /// <summary>
        /// Indicates the time offset.
        /// </summary>
        public TimeSpan TimeOffset
        {
            get { return m_TimeOffset; }
            set { m_TimeOffset = value; }
        }

        /// <summary>
        /// Construct a time offset item.
        /// </summary>
        internal TsTimeOffset()
        {
            this.TimeOffset = new TimeSpan(0L);
        }
    }
    #endregion

    #region TsOut implementation
    /// <summary>
    /// Transport stream output.
    /// </summary>
    public class TsOut : MarshalByRefObject, CollectionItemType
    {
        private GarleRio.Mux.CommonTypes.LogTsIdType m_LogTsId;
        /// <summary>
        /// Logical TsOut identifier of this output stream.
        /// </summary>
        public LogTsIdType LogTsId
        {
            get { return m_LogTsId; }
            private set { m_LogTsId = value; }
        }
        /// <summary>
        /// Overriden virtual.
        /// Can check element equalities based on LogTsID.
        /// </summary>
        /// <param name="item">Another CollectionItemType.</param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1) ]
        public virtual bool AreEqual(Object item)
        {
            if(item == null) return false;

            if (item.GetType() == typeof(GarleRio.Mux.CommonTypes.LogTsIdType))
            {
                var result = LogTsId == (GarleRio.Mux.CommonTypes.LogTsIdType)item;
                GC.KeepAlive(this);
                return result;
            }

            if (item.GetType() == typeof(TsOut))
            {
                var result = LogTsId == ((TsOut)item).LogTsId;
                GC.KeepAlive(this);
                return result;
            }

            GC.KeepAlive(this);
            return false;
        }

        private TsAttributes m_Attributes;
        /// <summary>
        /// Attributes of this output stream.
        /// </summary>
        public TsAttributes Attributes
        {
            get { return m_Attributes; }
            private set { m_Attributes = value; }
        }
  
        private TsOutPars m_OutPars;
        /// <summary>
        /// Output stream parameters, e.g. modulation type, interleaving, etc. 
        /// </summary>
        public TsOutPars OutPars
        {
            get { return m_OutPars; }
            private set { m_OutPars = value; }
        }
          
        private TsTimeOffset m_TimeOffset;
        /// <summary>
        /// Time offset relative to reference time.
        /// </summary>
        public TsTimeOffset TimeOffset
        {
            get { return m_TimeOffset; }
            private set { m_TimeOffset = value; }
        }

        private TsComposition m_Composition;
        private TsComposition InternalComposition
        {
            get { return m_Composition; }
            set { m_Composition = value; }
        }
        /// <summary>
        /// Composition details of this output stream.
        /// This is the static TS compilation, the dynamic TS compilation that can be found using the
        /// TsCompileInfoCollection will update the behavior of the output stream in case of an
        /// error in the composition rule or for example a dynamic scrambling composition
        /// </summary>
        public TsComposition Composition
        {
            get { return InternalComposition; }
            private set { InternalComposition = value; }
        }

        private TsAdaptation m_Adaptation;
        /// <summary>
        /// Adaptation details of this output stream.
        /// </summary>
        public TsAdaptation Adaptation
        {
            get { return m_Adaptation; }
            private set { m_Adaptation = value; }
        }

        private GarleRio.Mux.MuxConfigItf.Common.PidCollection m_ReservedPids;
        /// <summary>
        /// List of PIDs that have to be reserved for this mux.
        /// This is a list of PIDs that can be used in by adaptation rules.
        /// </summary>
        public GarleRio.Mux.MuxConfigItf.Common.PidCollection ReservedPids
        {
            get { return m_ReservedPids; }  
            private set { m_ReservedPids = value; }  
        }

        private GarleRio.Mux.MuxConfigItf.Tables.TableCollection m_Tables;
        /// <summary>
        /// List of tables that can be added to the transport stream
        /// </summary>
        public GarleRio.Mux.MuxConfigItf.Tables.TableCollection Tables
        {
            get { return m_Tables; }
            private set { m_Tables = value; }
        }
        /// <summary>
        /// Construct a transport stream output.
        /// </summary>
        internal TsOut(GarleRio.Mux.CommonTypes.LogTsIdType logTsId)
        {
            LogTsId = logTsId;
            Attributes = new TsAttributes(logTsId);
            OutPars = new TsOutPars();
            TimeOffset = new TsTimeOffset();
            Composition = new TsComposition();
            Adaptation = new TsAdaptation();
            ReservedPids = new GarleRio.Mux.MuxConfigItf.Common.PidCollection();
            Tables = new GarleRio.Mux.MuxConfigItf.Tables.TableCollection();
        }
    }
    #endregion

    #region TsOutCollection implementation
    /// <summary>
    /// Transport stream output parameters for all output streams.
    /// </summary>
    public class TsOutCollection : MarshalByRefObject
    {
        private GarleRio.Mux.MuxConfigItf.Common.ItemCollection m_TsOuts;
        /// <summary>
        /// Create a new collection.
        /// </summary>
        public TsOutCollection()
        {
            m_TsOuts = new GarleRio.Mux.MuxConfigItf.Common.ItemCollection();
        }

        /// <summary>
        /// Number of output streams in this collection.
        /// </summary>
        public int Count
        {
            get { int result = m_TsOuts.NumItems; GC.KeepAlive(this); return result; }
        }

        /// <summary>
        /// Access an TsOut item at position 'idx'.
        /// </summary>
        /// <param name="idx">Zero based item index.</param>
        /// <returns>TsOut item at position 'idx'.</returns>
        public TsOut this[int idx]
        {
            get { TsOut result = (TsOut)m_TsOuts.GetItemAt(idx); GC.KeepAlive(this); return result; }
        }

        /// <summary>
        /// Clears all previously added items.
        /// </summary>
        public void Clear()
        {
            m_TsOuts.ClearItems();
            GC.KeepAlive(this);
        }

        /// <summary>Add a new 'TsOut' instance to the collection.</summary>
        /// <param name="logTsId">Logical TsOut identifier to use in composition commands.</param>
        /// <returns>New created TsOut instance or NULL if the item already exists (i.e., an item with the same logTsId already exists in the collection).</returns>
        public TsOut Add(LogTsIdType logTsId)
        {
            var tsOut = new TsOut(logTsId);
            // Add item, fails if item is already added
            if (m_TsOuts.AddItem(tsOut, false))
            {
                GC.KeepAlive(this);
                return tsOut;
            }
            return null;
        }

        /// <summary>Sets a 'TsOut' instance the collection.</summary>
        /// <remarks>
        /// <para>This method is similiar to the 'Add' method, except that it will overwrite
        /// any existing item with the same identifier.</para></remarks>
        /// <param name="logTsId">Logical TsOut identifier to use in composition commands.</param>
        /// <returns>New created TsOut instance.</returns>
        public TsOut Set(LogTsIdType logTsId)
        {
            var tsOut = new TsOut(logTsId);
            m_TsOuts.AddItem(tsOut, true);
            GC.KeepAlive(this);
            return tsOut;
        }

        /// <summary>Removes a 'TsOut' instance from the collection based on the logical TsID.</summary>
        /// <param name="logTsId">Logical TsOut identifier of the item to remove.</param>
        /// <returns>True if item was succesfully removed, false otherwise.</returns>
        [return: MarshalAs(UnmanagedType.U1) ]
        public bool Remove(LogTsIdType logTsId)
        {
            bool result = m_TsOuts.RemoveItem(logTsId);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Removes a 'TsOut' instance from the collection based on the position 'idx'.
        /// </summary>
        /// <param name="idx">Position of item to remove.</param>
        public void RemoveAt(int idx)
        {
             m_TsOuts.RemoveItemAt(idx);
        }
        /// <summary>
        /// Returns a 'TsOut' instance from the collection with a certain logTsId
        /// </summary>
        /// <param name="logTsId">Logical TsOut identifier of the item to return.</param>
        /// <returns> The requested 'TsOut' instance. If the requested 'TsOut' instance was not in the 
        /// collection 'null' is returned.</returns>
        public TsOut Get(LogTsIdType logTsId)
        {
            TsOut result = (TsOut)m_TsOuts.GetItem(logTsId); GC.KeepAlive(this);
            return result;
        }
    }
    #endregion
}
