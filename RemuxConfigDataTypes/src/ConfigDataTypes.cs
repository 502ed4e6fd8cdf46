using System;
using System.Runtime.InteropServices;

using GarleRio.Mux.CommonTypes;   // For TxMode, AtscModPar, RfLevelType

#region Configuration data types in native C# layout

/// <summary>
/// <para> Configuration data types whose native layout at the C# level corresponds to that
///        necessary for the native C++ RemuxCfg library.

/// <para>Lists:
/// <para> 1. Items TsTime*Type listed first to facilitate multiple file-per-type partitioning.
/// <para> 2. Other items.
/// </summary>
namespace RemuxConfigDataTypes
{
    public class ConfigDataException : System.ApplicationException
    {
        public ConfigDataException(string message)
            : base(message)
        {
        }
    }    // class ConfigDataException

    #region Muxer configuration

    /// <summary>
    /// Transport stream time correction type:
    /// correct SI timestamps by resetting the last SI timestamp to a fixed value (tsTime)
    /// </summary>
    public struct TsTimeCorrectionByFixedTsTime : TsTimeCorrectionType
    {
        DateTime m_TsTime;

        /// <summary>Time at which the last SI timestamp is reset.</summary>
        public DateTime TsTime
        {
            get { return m_TsTime; }
            set { m_TsTime = value; }
        }

        /// <summary>
        /// Constructors:
        /// <para> Usage: first construct using default constructor,then assign.</para>
        /// </summary>
        public TsTimeCorrectionByFixedTsTime(DateTime tsTime)
        {
            m_TsTime = tsTime;
        } // Constructor with arguments
    } // Struct TsTimeCorrectionByFixedTsTime

    #endregion Muxer configuration

    #region Input stream parameters

    #region Common Transport Stream parameters (PID subsetting)
    /// <summary>
    /// Table extraction properties.
    /// </summary>
    public struct TablePropertiesType
    {
        bool m_SkipExtraction;

        /// <summary>
        /// Whether table extraction is skipped.
        /// </summary>
        public bool SkipExtraction
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_SkipExtraction; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_SkipExtraction = value; }
        }  // Property SkipExtraction

        /// <summary>
        /// Constructors:
        /// <para> Usage: first construct using default constructor,then assign.</para>
        /// </summary>
        public TablePropertiesType([MarshalAs(UnmanagedType.U1)] bool skip)
        {
            m_SkipExtraction = skip;
        } // Constructor with arguments
    } // StructTablePropertiesType
    #endregion Common Transport Stream parameters (PID subsetting)

    #endregion Input stream parameters

    #region Output stream parameters

    #region Modulator Output Configuration

    /// <summary>
    /// ASI output parameters
    /// </summary>
    public partial struct AsiOutParsType : TsOutParsType
    {
        BitrateType m_Bitrate;    // Readback rate, unmuxed or muxed bitrate
        TxMode m_TransmitMode;    // Transmit mode 188 TS/ 204 TS/ 204M TS/ 204 TS + RS

        /// <summary>
        /// ASI bitrate: ASI output transport frequency (bps).
        /// </summary>
        public BitrateType Bitrate
        {
            get { return m_Bitrate; }
            set { m_Bitrate = value; }
        } // Property Bitrate

        /// <summary>
        /// ASI transmit mode: TS,  TS + M.
        /// </summary>
        public TxMode TransmitMode
        {
            get { return m_TransmitMode; }
        } // Property TransmitMode

        /// <summary>
        /// Constructors:
        /// <para> Usage: first construct using default constructor,then assign.</para>
        /// </summary>
        public AsiOutParsType(BitrateType bitrate,
                              TxMode transmitMode)
        {
            m_Bitrate = bitrate;
            m_TransmitMode = transmitMode;
        } // Constructor with arguments
    } // struct AsiOutParsType

    /// <summary>
    /// ATSC VSB MOD output parameters
    /// </summary>
    public partial struct AtscOutParsType : TsOutParsType
    {
        AtscModPar m_Constellation; // Constellation.
        RfFrequencyType m_RfFrequency;  // RF frequency
        RfLevelType m_RfLevel;  // RF level

        /// <summary>
        /// ATSC MOD constellation.
        /// </summary>
        public AtscModPar Constellation
        {
            get { return m_Constellation; }
        }

        /// <summary>
        /// ATSC MOD RF frequency.
        /// </summary>
        public RfFrequencyType RfFrequency
        {
            get { return m_RfFrequency; }
            set { m_RfFrequency = value; }
        }

        /// <summary>
        /// ATSC MOD RF signal level.
        /// </summary>
        public RfLevelType RfLevel
        {
            get { return m_RfLevel; }
            set { m_RfLevel = value; }
        }

        /// <summary>
        /// Constructors:
        /// <para> Usage: first construct using default constructor,then assign.</para>
        /// </summary>
        public AtscOutParsType(AtscModPar constellation,
                               RfFrequencyType rfFrequency,
                               RfLevelType rfLevel)
        {
            m_Constellation = constellation;
            m_RfFrequency = rfFrequency;
            m_RfLevel = rfLevel;
        } // Constructor with arguments
    } // struct AtscOutParsType

    /// <summary>
    /// SPI output parameters
    /// </summary>
    public partial struct SpiOutParsType : TsOutParsType
    {
        BitrateType m_Bitrate;    // Readback rate, unmuxed or muxed bitrate
        TxMode m_TransmitMode;    // Transmit mode 188 TS/ 204 TS/ 204M TS/ 204 TS + RS

        /// <summary>
        /// SPI bitrate: SPI output transport frequency (bps).
        /// </summary>
        public BitrateType Bitrate
        {
            get { return m_Bitrate; }
            set { m_Bitrate = value; }
        } // Property Bitrate

        /// <summary>
        /// SPI transmit mode: TS,  TS + M.
        /// </summary>
        public TxMode TransmitMode
        {
            get { return m_TransmitMode; }
        } // Property TransmitMode

        /// <summary>
        /// Constructors:
        /// <para> Usage: first construct using default constructor,then assign.</para>
        /// </summary>
        public SpiOutParsType(BitrateType bitrate,
                              TxMode transmitMode)
        {
            m_Bitrate = bitrate;
            m_TransmitMode = transmitMode;
        } // Constructor with arguments
    } // struct SpiOutParsType

    /// <summary>
    /// DVB-C output parameters
    /// </summary>
    public struct DvbcOutParsType : J83OutParsType
    {
        #region Muxer Configuration

        SymbolRateType m_SymbolRate; // Symbol Rate, only valid for DVB-C
        ModType m_ModulationType;
        RfFrequencyType m_RfFrequency;  // RF frequency
        RfLevelType m_RfLevel;  // RF level

        /// <summary>
        /// DVB-C symbol rate.
        /// </summary>
        public SymbolRateType SymbolRate
        {
            get { return m_SymbolRate; }
            set { m_SymbolRate = value; }
        }

        /// <summary>
        /// DVB-C modulation type.
        /// </summary>
        public ModType ModulationType
        {
            get { return m_ModulationType; }
            set { m_ModulationType = value; }
        }

        /// <summary>
        /// DVB-C RF frequency.
        /// </summary>
        public RfFrequencyType RfFrequency
        {
            get { return m_RfFrequency; }
            set { m_RfFrequency = value; }
        }

        /// <summary>
        /// DVB-C RF signal level.
        /// </summary>
        public RfLevelType RfLevel
        {
            get { return m_RfLevel; }
            set { m_RfLevel = value; }
        }
        #endregion Muxer Configuration

        /// <summary>
        /// Constructors:
        /// <para> Usage: first construct using default constructor,then assign.</para>
        /// </summary>
        public DvbcOutParsType(SymbolRateType symbolRate,
                               ModType modulationType,
                               RfFrequencyType rfFrequency,
                               RfLevelType rfLevel)
        {
            m_SymbolRate = symbolRate;
            m_ModulationType = modulationType;
            m_RfFrequency = rfFrequency;
            m_RfLevel = rfLevel;
        } // Constructor with arguments

        /// <summary>
        /// Performs a basic check on the parameter validity.
        /// 
        /// Checks are:
        /// - ModType is one of the supported QAM constellations
        /// - Symbol rate is within the spec
        /// </summary>
        public bool IsValid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if( m_ModulationType != ModType.QAM16 &&
                    m_ModulationType != ModType.QAM32 &&
                    m_ModulationType != ModType.QAM64 &&
                    m_ModulationType != ModType.QAM128 &&
                    m_ModulationType != ModType.QAM256)
                {
                    return false;
                }
                if( m_SymbolRate.m_SymbolRate > 7100000 )
                {
                    return false;
                }
                if( m_SymbolRate.m_SymbolRate < 2000000 )
                {
                    return false;
                }
                return true;
            }
        }
    } // struct DvbcOutParsType

    /// <summary>
    /// ANSI/SCTE 40 output parameters used by the encoded transcode modulator for QAM-B
    /// </summary>
    public partial struct QambOutParsType : J83OutParsType
    {
        #region Muxer Configuration
        SymbolRateType m_SymbolRate; // Symbol Rate, only valid for DVB-C
        ModType m_ModulationType;
        QambInterleaving m_Interleaving;
        RfFrequencyType m_RfFrequency;  // RF frequency
        RfLevelType m_RfLevel;  // RF level

        /// <summary>
        /// QAM-B symbol rate.
        /// </summary>
        public SymbolRateType SymbolRate
        {
            get { return m_SymbolRate; }
            set { m_SymbolRate = value; }
        }

        /// <summary>
        /// QAM-B modulation type.
        /// </summary>
        public ModType ModulationType
        {
            get { return m_ModulationType; }
            set { m_ModulationType = value; }
        }

        /// <summary>
        /// QAM-B interleaving mode.
        /// </summary>
        public QambInterleaving Interleaving
        {
            get { return m_Interleaving; }
        }

        /// <summary>
        /// QAM-B RF frequency.
        /// </summary>
        public RfFrequencyType RfFrequency
        {
            get { return m_RfFrequency; }
            set { m_RfFrequency = value; }
        }

        /// <summary>
        /// QAM-B RF signal level.
        /// </summary>
        public RfLevelType RfLevel
        {
            get { return m_RfLevel; }
            set { m_RfLevel = value; }
        }
        #endregion Muxer Configuration

        /// <summary>
        /// Constructors:
        /// <para> Usage: first construct using default constructor,then assign.</para>
        /// </summary>
        public QambOutParsType(ModType modulationType,
                               QambInterleaving interleaving,
                               RfFrequencyType rfFrequency,
                               RfLevelType rfLevel)
        {
            m_SymbolRate = SymbolRateType.Undefined;
            m_ModulationType = modulationType;
            m_Interleaving = interleaving;
            m_RfFrequency = rfFrequency;
            m_RfLevel = rfLevel;
        } // Constructor with arguments
    } // struct QambOutParsType

    /// <summary>
    /// ANSI/SCTE 40 output parameters used by the encoded transcode modulator for QAM-C
    /// </summary>
    public struct QamcOutParsType : J83OutParsType
    {
        #region Muxer Configuration
        SymbolRateType m_SymbolRate; // Symbol Rate, only valid for DVB-C
        ModType m_ModulationType;
        RfFrequencyType m_RfFrequency;  // RF frequency
        RfLevelType m_RfLevel;  // RF level

        /// <summary>
        /// QAM-C symbol rate.
        /// </summary>
        public SymbolRateType SymbolRate
        {
            get { return m_SymbolRate; }
            set { m_SymbolRate = value; }
        }

        /// <summary>
        /// QAM-C modulation type.
        /// </summary>
        public ModType ModulationType
        {
            get { return m_ModulationType; }
            set { m_ModulationType = value; }
        }

        /// <summary>
        /// QAM-C RF frequency.
        /// </summary>
        public RfFrequencyType RfFrequency
        {
            get { return m_RfFrequency; }
            set { m_RfFrequency = value; }
        }

        /// <summary>
        /// QAM-C RF signal level.
        /// </summary>
        public RfLevelType RfLevel
        {
            get { return m_RfLevel; }
            set { m_RfLevel = value; }
        }
        #endregion Muxer Configuration

        /// <summary>
        /// Constructors:
        /// <para> Usage: first construct using default constructor,then assign.</para>
        /// </summary>
        public QamcOutParsType(SymbolRateType symbolRate,
                               ModType modulationType,
                               RfFrequencyType rfFrequency,
                               RfLevelType rfLevel)
        {
            m_SymbolRate = symbolRate;
            m_ModulationType = modulationType;
            m_RfFrequency = rfFrequency;
            m_RfLevel = rfLevel;
        } // Constructor with arguments

        /// <summary>
        /// Performs a basic check on the parameter validity.
        /// 
        /// Checks are:
        /// - ModType is one of the supported QAM constellations
        /// - Symbol rate is within the spec
        /// </summary>
        public bool IsValid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if( m_ModulationType != ModType.QAM16 &&
                    m_ModulationType != ModType.QAM32 &&
                    m_ModulationType != ModType.QAM64 &&
                    m_ModulationType != ModType.QAM128 &&
                    m_ModulationType != ModType.QAM256)
                {
                    return false;
                }
                if( m_SymbolRate.m_SymbolRate > 7100000 )
                {
                    return false;
                }
                if( m_SymbolRate.m_SymbolRate < 2000000 )
                {
                    return false;
                }
                return true;
            }
        }
    } // struct QamcOutParsType

    /// <summary>
    /// DMB-TH output parameters
    /// </summary>
    public partial struct DmbthOutParsType : TsOutParsType
    {
        ModType m_ModulationType;
        DtmbModPars m_Bandwidth;
        DtmbModPars m_Constellation;
        DtmbModPars m_GuardInterval;
        DtmbModPars m_CodeRate;
        DtmbModPars m_InterleaverMode;
        DtmbModPars m_FrameNumbering;
        RfFrequencyType m_RfFrequency;  // RF frequency
        RfLevelType m_RfLevel;  // RF level

        public ModType ModulationType
        {
            get { return m_ModulationType; }
            set { m_ModulationType = value; }
        }

        public DtmbModPars Bandwidth
        {
            get { return m_Bandwidth; }
        }

        public DtmbModPars Constellation
        {
            get { return m_Constellation; }
        }

        public DtmbModPars GuardInterval
        {
            get { return m_GuardInterval; }
        }

        public DtmbModPars CodeRate
        {
            get { return m_CodeRate; }
        }

        public DtmbModPars InterleaverMode
        {
            get { return m_InterleaverMode; }
        }

        public DtmbModPars FrameNumbering
        {
            get { return m_FrameNumbering; }
        }

        /// <summary>
        /// DMB-TH RF frequency.
        /// </summary>
        public RfFrequencyType RfFrequency
        {
            get { return m_RfFrequency; }
            set { m_RfFrequency = value; }
        }

        /// <summary>
        /// DMB-TH RF signal level.
        /// </summary>
        public RfLevelType RfLevel
        {
            get { return m_RfLevel; }
            set { m_RfLevel = value; }
        }

        /// <summary>
        /// Constructors:
        /// <para> Usage: first construct using default constructor,then assign.</para>
        /// </summary>
        public DmbthOutParsType(ModType modulationType,
                                DtmbModPars bandwidth,
                                DtmbModPars constellation,
                                DtmbModPars guardInterval,
                                DtmbModPars codeRate,
                                DtmbModPars interleaverMode,
                                DtmbModPars frameNumbering,
                                RfFrequencyType rfFrequency,
                                RfLevelType rfLevel)
        {
            m_ModulationType = modulationType;
            m_Bandwidth = bandwidth;
            m_Constellation = constellation;
            m_GuardInterval = guardInterval;
            m_CodeRate = codeRate;
            m_InterleaverMode = interleaverMode;
            m_FrameNumbering = frameNumbering;
            m_RfFrequency = rfFrequency;
            m_RfLevel = rfLevel;
        } // Constructor with arguments
    } // struct DmbthOutParsType

    /// <summary>
    /// ADTB-T output parameters
    /// </summary>
    public partial struct AdtbtOutParsType : TsOutParsType
    {
        ModType m_ModulationType;
        DtmbModPars m_Bandwidth;
        DtmbModPars m_Constellation;
        DtmbModPars m_GuardInterval;
        DtmbModPars m_CodeRate;
        DtmbModPars m_InterleaverMode;
        DtmbModPars m_FrameNumbering;
        DtmbModPars m_Pilots;
        RfFrequencyType m_RfFrequency;  // RF frequency
        RfLevelType m_RfLevel;  // RF level

        public ModType ModulationType
        {
            get { return m_ModulationType; }
            set { m_ModulationType = value; }
        }

        public DtmbModPars Bandwidth
        {
            get { return m_Bandwidth; }
        }

        public DtmbModPars Constellation
        {
            get { return m_Constellation; }
        }

        public DtmbModPars GuardInterval
        {
            get { return m_GuardInterval; }
        }

        public DtmbModPars CodeRate
        {
            get { return m_CodeRate; }
        }

        public DtmbModPars InterleaverMode
        {
            get { return m_InterleaverMode; }
        }

        public DtmbModPars FrameNumbering
        {
            get { return m_FrameNumbering; }
        }

        public DtmbModPars Pilots
        {
            get { return m_Pilots; }
        }

        /// <summary>
        /// ADTB-T RF frequency.
        /// </summary>
        public RfFrequencyType RfFrequency
        {
            get { return m_RfFrequency; }
            set { m_RfFrequency = value; }
        }

        /// <summary>
        /// ADTB-T RF signal level.
        /// </summary>
        public RfLevelType RfLevel
        {
            get { return m_RfLevel; }
            set { m_RfLevel = value; }
        }

        /// <summary>
        /// Constructors:
        /// <para> Usage: first construct using default constructor,then assign.</para>
        /// </summary>
        public AdtbtOutParsType(ModType modulationType,
                                DtmbModPars bandwidth,
                                DtmbModPars constellation,
                                DtmbModPars guardInterval,
                                DtmbModPars codeRate,
                                DtmbModPars interleaverMode,
                                DtmbModPars frameNumbering,
                                DtmbModPars pilots,
                                RfFrequencyType rfFrequency,
                                RfLevelType rfLevel)
        {
            m_ModulationType = modulationType;
            m_Bandwidth = bandwidth;
            m_Constellation = constellation;
            m_GuardInterval = guardInterval;
            m_CodeRate = codeRate;
            m_InterleaverMode = interleaverMode;
            m_FrameNumbering = frameNumbering;
            m_Pilots = pilots;
            m_RfFrequency = rfFrequency;
            m_RfLevel = rfLevel;
        } // Constructor with arguments
    } // struct AdtbtOutParsType

    /// <summary>
    /// DVB-C2 general output parameters
    /// </summary>
    public struct Dvbc2GeneralType
    {
        Dvbc2Bandwidth m_Bandwidth;
        int m_C2Bandwidth;
        int m_StartFrequency;
        Dvbc2GuardInterval m_GuardInterval;
        bool m_Reserved_1;
        Dvbc2L1TiMode m_L1TiMode;
        int m_NetworkId;
        int m_C2SystemId;

        public Dvbc2Bandwidth Bandwidth
        {
            get { return m_Bandwidth; }
        }

        public int C2Bandwidth
        {
            get { return m_C2Bandwidth; }
            set { m_C2Bandwidth = value; }
        }

        public int StartFrequency
        {
            get { return m_StartFrequency; }
            set { m_StartFrequency = value; }
        }

        public Dvbc2GuardInterval GuardInterval
        {
            get { return m_GuardInterval; }
        }

        public bool ReservedTone
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_Reserved_1; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_Reserved_1 = value; }
        }


        public Dvbc2L1TiMode L1TiMode
        {
            get { return m_L1TiMode; }
        }

        public int NetworkId
        {
            get { return m_NetworkId; }
            set { m_NetworkId = value; }
        }

        public int C2SystemId
        {
            get { return m_C2SystemId; }
            set { m_C2SystemId = value; }
        }

        /// <summary>
        /// Constructors:
        /// <para> Usage: first construct using default constructor,then assign.</para>
        /// </summary>
        public Dvbc2GeneralType(Dvbc2Bandwidth bandwidth,
                                int c2Bandwidth,
                                int startFrequency,
                                Dvbc2GuardInterval guardInterval,
                                [MarshalAs(UnmanagedType.U1)] bool reservedTone,
                                Dvbc2L1TiMode l1TiMode,
                                int networkId,
                                int c2SystemId)
        {
            m_Bandwidth = bandwidth;
            m_C2Bandwidth = c2Bandwidth;
            m_StartFrequency = startFrequency;
            m_GuardInterval = guardInterval;
            m_Reserved_1 = reservedTone;
            m_L1TiMode = l1TiMode;
            m_NetworkId = networkId;
            m_C2SystemId = c2SystemId;
        } // Constructor with arguments
    } // struct Dvbc2GeneralType

    /// <summary>
    /// DVB-C2 PLP output parameters
    /// </summary>
    public struct Dvbc2PlpParsType
    {
        Dvbc2PlpModulation m_Modulation;
        Dvbc2PlpCodeRate m_CodeRate;
        Dvbc2PlpFec m_Fec;
        bool m_Issy;
        int m_IssyBufs;
        bool m_Hem;
        bool m_Npd;
        int m_HeaderCounter;
        BitrateType m_TsRate;

        public Dvbc2PlpModulation Modulation
        {
            get { return m_Modulation; }
        }

        public Dvbc2PlpCodeRate CodeRate
        {
            get { return m_CodeRate; }
        }

        public Dvbc2PlpFec Fec
        {
            get { return m_Fec; }
        }

        public bool Issy
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_Issy; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_Issy = value; }
        }

        public int IssyBufs
        {
            get { return m_IssyBufs; }
            set { m_IssyBufs = value; }
        }

        public bool Hem
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_Hem; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_Hem = value; }
        }

        public bool Npd
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_Npd; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_Npd = value; }
        }

        public int HeaderCounter
        {
            get { return m_HeaderCounter; }
            set { m_HeaderCounter = value; }
        }

        public BitrateType TsRate
        {
            get { return m_TsRate; }
            set { m_TsRate = value; }
        }

        /// <summary>
        /// Constructors:
        /// <para> Usage: first construct using default constructor,then assign.</para>
        /// </summary>
        public Dvbc2PlpParsType(Dvbc2PlpModulation modulation,
                                Dvbc2PlpCodeRate codeRate,
                                Dvbc2PlpFec fec,
                                [MarshalAs(UnmanagedType.U1)] bool issy,
                                int issyBufs,
                                [MarshalAs(UnmanagedType.U1)] bool hem,
                                [MarshalAs(UnmanagedType.U1)] bool npd,
                                int headerCounter,
                                BitrateType tsRate)
        {
            m_Modulation = modulation;
            m_CodeRate = codeRate;
            m_Fec = fec;
            m_Issy = issy;
            m_IssyBufs = issyBufs;
            m_Hem = hem;
            m_Npd = npd;
            m_HeaderCounter = headerCounter;
            m_TsRate = tsRate;
        } // Constructor with arguments
    } // struct Dvbc2PlpParsType

    /// <summary>
    /// DVB-C2 D-Slice output parameters
    /// </summary>
    public struct Dvbc2DSliceParsType
    {
        Dvbc2DSliceType m_Type;
        int m_TunePosition;
        int m_OffsetLeft;
        int m_OffsetRight;
        Dvbc2DSliceFecHdr m_FecHdr;
        Dvbc2DSliceTiDepth m_TiDepth;
        public Dvbc2PlpParsType Plp0;

        public Dvbc2DSliceType Type
        {
            get { return m_Type; }
        }

        public int TunePosition
        {
            get { return m_TunePosition; }
            set { m_TunePosition = value; }
        }

        public int OffsetLeft
        {
            get { return m_OffsetLeft; }
            set { m_OffsetLeft = value; }
        }

        public int OffsetRight
        {
            get { return m_OffsetRight; }
            set { m_OffsetRight = value; }
        }

        public Dvbc2DSliceFecHdr FecHdr
        {
            get { return m_FecHdr; }
        }

        public Dvbc2DSliceTiDepth TiDepth
        {
            get { return m_TiDepth; }
        }

        /// <summary>
        /// Constructors:
        /// <para> Usage: first construct using default constructor,then assign.</para>
        /// </summary>
        public Dvbc2DSliceParsType(Dvbc2DSliceType type,
                                   int tunePosition,
                                   int offsetLeft,
                                   int offsetRight,
                                   Dvbc2DSliceFecHdr fecHdr,
                                   Dvbc2DSliceTiDepth tiDepth,
                                   Dvbc2PlpParsType plp0)
        {
            m_Type = type;
            m_TunePosition = tunePosition;
            m_OffsetLeft = offsetLeft;
            m_OffsetRight = offsetRight;
            m_FecHdr = fecHdr;
            m_TiDepth = tiDepth;
            Plp0 = plp0;
        } // Constructor with arguments
    } // struct Dvbc2DSliceParsType

    /// <summary>
    /// DVB-C2 Rf output parameters
    /// </summary>
    public struct Dvbc2RfType
    {
        RfFrequencyType m_RfFrequency;  // RF frequency
        RfLevelType m_RfLevel;  // RF level

        /// <summary>
        /// DVB-C2 RF frequency.
        /// </summary>
        public RfFrequencyType RfFrequency
        {
            get { return m_RfFrequency; }
            set { m_RfFrequency = value; }
        }

        /// <summary>
        /// DVB-C2 RF signal level.
        /// </summary>
        public RfLevelType RfLevel
        {
            get { return m_RfLevel; }
            set { m_RfLevel = value; }
        }

        /// <summary>
        /// Constructors:
        /// <para> Usage: first construct using default constructor,then assign.</para>
        /// </summary>
        public Dvbc2RfType(RfFrequencyType rfFrequency,
                           RfLevelType rfLevel)
        {
            m_RfFrequency = rfFrequency;
            m_RfLevel = rfLevel;
        } // Constructor with arguments
    } // struct Dvbc2RfType

    /// <summary>
    /// DVB-C2 output parameters
    /// </summary>
    public partial struct Dvbc2OutParsType : TsOutParsType
    {
        Dvbc2GeneralType m_General;
        Dvbc2DSliceParsType m_DSlice0;
        Dvbc2RfType m_Rf;

        public Dvbc2GeneralType General
        {
            get { return m_General; }
            set { m_General = value; }
        }
        public Dvbc2DSliceParsType DSlice0
        {
            get { return m_DSlice0; }
            set { m_DSlice0 = value; }
        }
        public Dvbc2RfType Rf
        {
            get { return m_Rf; }
            set { m_Rf = value; }
        }

        /// <summary>
        /// Constructors:
        /// <para> Usage: first construct using default constructor,then assign.</para>
        /// </summary>
        public Dvbc2OutParsType(Dvbc2GeneralType general,
                                Dvbc2DSliceParsType dslice0,
                                Dvbc2RfType rf)
        {
            m_General = general;
            m_DSlice0 = dslice0;
            m_Rf = rf;
        } // Constructor with arguments

        public unsafe void FromDtDvbC2Pars(Dtapi.DtDvbC2Pars* c2)
        {
            if (c2->NumDSlice == 1 && (c2->DSlice0.Plp.Next - c2->DSlice0.Plp.Pars) / 92 == 1)
            {
                Dtapi.DtDvbC2Pars* pc2 = (Dtapi.DtDvbC2Pars*)c2;

                // General parameters
                Dvbc2GeneralType m_GeneralTmp = new Dvbc2GeneralType(
                    (Dvbc2Bandwidth)pc2->General.Bandwidth,
                    pc2->General.C2Bandwidth,
                    pc2->General.StartFrequency,
                    (Dvbc2GuardInterval)pc2->General.GuardInterval,
                    (pc2->General.Reserved_1 > 0),
                    (Dvbc2L1TiMode)pc2->General.L1TiMode,
                    pc2->General.NetworkId,
                    pc2->General.C2SystemId
                    );
                m_General = m_GeneralTmp;

                //PLP parameters
                Dtapi.DtDvbC2PlpPars* p = (Dtapi.DtDvbC2PlpPars*)pc2->DSlice0.Plp.Pars;
                Dvbc2PlpParsType m_PlpTmp = new Dvbc2PlpParsType(
                    (Dvbc2PlpModulation)p->Modulation,
                    (Dvbc2PlpCodeRate)p->CodeRate,
                    (Dvbc2PlpFec)p->Fec,
                    (p->Issy > 0),
                    p->IssyBufs,
                    (p->Hem > 0),
                    (p->Npd > 0),
                    p->HeaderCounter,
                    new BitrateType(p->TsRate)
                    );

                // DSlice parameters
                Dvbc2DSliceParsType m_DSlice0Tmp = new Dvbc2DSliceParsType(
                    (Dvbc2DSliceType)pc2->DSlice0.Type,
                    pc2->DSlice0.TunePosition,
                    pc2->DSlice0.OffsetLeft,
                    pc2->DSlice0.OffsetRight,
                    (Dvbc2DSliceFecHdr)pc2->DSlice0.FecHdr,
                    (Dvbc2DSliceTiDepth)pc2->DSlice0.TiDepth,
                    m_PlpTmp
                    );
                m_DSlice0 = m_DSlice0Tmp;
            }
            
            else
            {
                throw new ConfigDataException("Unsuported DVB-C2 parameters");
            }
        }
    } // struct Dvbc2OutParsType
    #endregion Modulator Output Configuration

    #endregion Output stream parameters

}  // namespace RemuxConfigDataTypes

#endregion Configuration data types in native C# layout
