/*
 * Value types holding the output parameters of several broadcast standards: DVB-S2 and DVB-S2X,
 * DVB-T, DVB-T2, IP, ISDB-S and ISDB-T layers. Each has sequential layout and a constructor that
 * sets every field, and bool members marshal as one byte. Properties with only a getter are fixed
 * once the constructor has run. Dvbt2OutParsType is built from five smaller structs, which
 * T2Pars2TsRate reads to derive a TS rate. IsdbsOutParsType keeps fixed-size tables that its
 * constructor and SetDefaults allocate and pad.
 */
using System;
using System.Runtime.InteropServices;
using GarleRio.Mux.CommonTypes;

namespace RemuxConfigDataTypes {

[StructLayout(LayoutKind.Sequential)]
public partial struct Dvbs2OutParsType : TsOutParsType
{
    /// <summary>
    /// Passed to DvbS2xModCods.IsValid, so S2X ModCods are accepted only when this is true.
    /// </summary>
    private bool m_isDvbS2X;
    private SymbolRateType m_symbolRate;
    private ModType m_modulationType;
    private ModCodeRate m_codeRate;
    /// <summary>
    /// Pilots and FecFrameSize share the type DvbS2ModPars; of the two, only FecFrameSize is
    /// checked by IsValid.
    /// </summary>
    private DvbS2ModPars m_pilots;
    private DvbS2ModPars m_fecFrameSize;
    /// <summary>
    /// Rolloff has only a getter, so it can be set only through a constructor.
    /// </summary>
    private DvbS2Rolloff m_rolloff;
    private RfFrequencyType m_rfFrequency;
    private RfLevelType m_rfLevel;

    /// <summary>See property.</summary>
    public bool IsDvbS2X { [return: MarshalAs(UnmanagedType.U1)] get { return m_isDvbS2X; } [param: MarshalAs(UnmanagedType.U1)] set { m_isDvbS2X = value; } }

    /// <summary>See property.</summary>
    public SymbolRateType SymbolRate { get { return m_symbolRate; } set { m_symbolRate = value; } }

    /// <summary>See property.</summary>
    public ModType ModulationType { get { return m_modulationType; } set { m_modulationType = value; } }

    /// <summary>See property.</summary>
    public ModCodeRate CodeRate { get { return m_codeRate; } set { m_codeRate = value; } }

    /// <summary>See property.</summary>
    public DvbS2ModPars Pilots { get { return m_pilots; } set { m_pilots = value; } }

    /// <summary>See property.</summary>
    public DvbS2ModPars FecFrameSize { get { return m_fecFrameSize; } set { m_fecFrameSize = value; } }

    /// <summary>See property.</summary>
    public DvbS2Rolloff Rolloff { get {return m_rolloff; } }

    /// <summary>See property.</summary>
    public RfFrequencyType RfFrequency { get { return m_rfFrequency; } set { m_rfFrequency = value; } }

    /// <summary>See property.</summary>
    public RfLevelType RfLevel { get { return m_rfLevel; } set { m_rfLevel = value; } }

    /// <summary>Constructor for DVB-S2(X) output parameters.</summary>
    public Dvbs2OutParsType([MarshalAs(UnmanagedType.U1)] bool isDvbS2X, SymbolRateType symbolRate, ModType modulationType,
                                ModCodeRate codeRate, DvbS2ModPars pilots, DvbS2ModPars fecFrameSize, DvbS2Rolloff rolloff,
                                RfFrequencyType rfFrequency, RfLevelType rfLevel)
    {
        // A struct constructor must assign every field before it returns, hence the full list in
        // both constructors.
        m_isDvbS2X = isDvbS2X;
        m_symbolRate = symbolRate;
        m_modulationType = modulationType;
        m_codeRate = codeRate;
        m_pilots = pilots;
        m_fecFrameSize = fecFrameSize;
        m_rolloff = rolloff;
        m_rfFrequency = rfFrequency;
        m_rfLevel = rfLevel;
    }

    /// <summary>Constructor for DVB-S2 output parameters. Same as the DVB-S2(X) one, but then without DVB-S2X params.</summary>
    public Dvbs2OutParsType(SymbolRateType symbolRate, ModType modulationType, ModCodeRate codeRate, DvbS2ModPars pilots,
                                DvbS2ModPars fecFrameSize, DvbS2Rolloff rolloff, RfFrequencyType rfFrequency, RfLevelType rfLevel)
    {
        // Fixes the DVB-S2 case, so IsValid checks against DVB-S2 ModCods only.
        m_isDvbS2X = false;
        m_symbolRate = symbolRate;
        m_modulationType = modulationType;
        m_codeRate = codeRate;
        m_pilots = pilots;
        m_fecFrameSize = fecFrameSize;
        m_rolloff = rolloff;
        m_rfFrequency = rfFrequency;
        m_rfLevel = rfLevel;
    }

    /// <summary>Extends <see cref="TsOutParsType.IsValid"/></summary>
    public bool IsValid {
        [return: MarshalAs(UnmanagedType.U1)]
        get {
            // Valid only if modulation, code rate and FEC frame size form a ModCod of the chosen
            // kind; symbol rate, pilots, rolloff and the RF values are not checked.
            if (m_isDvbS2X)
                return IsValidDvbS2X();
            else
                return IsValidDvbS2();
        }
    }
}    

[StructLayout(LayoutKind.Sequential)]
public partial struct DvbtOutParsType : TsOutParsType
{
    /// <summary>
    /// Only modulation type, code rate and the RF values can be changed after construction. IsValid
    /// for this struct always returns true.
    /// </summary>
    private ModType m_modulationType;
    private ModCodeRate m_codeRate;
    private OfdmBandwidth m_bandwidth;
    private OfdmConstellation m_constellation;
    private OfdmGuardInterval m_guardInterval;
    private OfdmTransmissionMode m_transmissionMode;
    private RfFrequencyType m_rfFrequency;
    private RfLevelType m_rfLevel;

    /// <summary>See property.</summary>
    public ModType ModulationType { get { return m_modulationType; } set { m_modulationType = value; } }

    /// <summary>See property.</summary>
    public ModCodeRate CodeRate { get { return m_codeRate; } set { m_codeRate = value; } }

    /// <summary>See property.</summary>
    public OfdmBandwidth Bandwidth { get { return m_bandwidth; } }

    /// <summary>See property.</summary>
    public OfdmConstellation Constellation { get { return m_constellation; } }

    /// <summary>See property.</summary>
    public OfdmGuardInterval GuardInterval { get { return m_guardInterval; } }

    /// <summary>See property.</summary>
    public OfdmTransmissionMode TransmissionMode { get { return m_transmissionMode; } }

    /// <summary>See property.</summary>
    public RfFrequencyType RfFrequency { get { return m_rfFrequency; } set { m_rfFrequency = value; } }

    /// <summary>See property.</summary>
    public RfLevelType RfLevel { get { return m_rfLevel; } set { m_rfLevel = value; } }

    /// <summary>Constructor for DVB-T output parameters</summary>
    public DvbtOutParsType(ModType modulationType, ModCodeRate codeRate, OfdmBandwidth bandwidth, OfdmConstellation constellation,
                    OfdmGuardInterval guardInterval, OfdmTransmissionMode transmissionMode, RfFrequencyType rfFrequency,
                    RfLevelType rfLevel)
    {
            m_modulationType = modulationType;
            m_codeRate = codeRate;
            m_bandwidth = bandwidth;
            m_constellation = constellation;
            m_guardInterval = guardInterval;
            m_transmissionMode = transmissionMode;
            m_rfFrequency = rfFrequency;
            m_rfLevel = rfLevel;
    }
}

/// <summary>
/// General DVB-T2 settings; T2Pars2TsRate reads only bandwidth, FFT mode and guard interval from
/// them.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct Dvbt2T2GeneralType
{
    /// <summary>
    /// T2Pars2TsRate casts bandwidth, FFT mode and guard interval to int and uses them as table
    /// indexes, and any index outside its table gives a TS rate of 0. For example, bandwidth index
    /// 4 selects 7000000 / 64 = 109375 ps per elementary period.
    /// </summary>
    private Dvbt2Bandwidth m_bandwidth;
    private bool m_extBandwidth;
    private Dvbt2FftMode m_fftMode;
    private Dvbt2GuardInterval m_guardInterval;
    private Dvbt2L1Modulation m_l1Modulation;
    private int m_pilotPattern;
    private Dvbt2Papr m_papr;
    private Dvbt2Miso m_miso;
    /// <summary>
    /// Plain ints with no range enforced here.
    /// </summary>
    private int m_networkId;
    private int m_t2SystemId;
    private int m_cellId;
    private int m_frequency;

    /// <summary>See property</summary>
    public Dvbt2Bandwidth Bandwidth { get { return m_bandwidth; } }

    /// <summary>See property</summary>
    public bool ExtBandwidth { [return: MarshalAs(UnmanagedType.U1)] get { return m_extBandwidth; } [param: MarshalAs(UnmanagedType.U1)] set { m_extBandwidth = value; } }

    /// <summary>See property</summary>
    public Dvbt2FftMode FftMode { get { return m_fftMode; } }

    /// <summary>See property</summary>
    public Dvbt2GuardInterval GuardInterval { get { return m_guardInterval; } }

    /// <summary>See property</summary>
    public Dvbt2L1Modulation L1Modulation { get { return m_l1Modulation; } }

    /// <summary>See property</summary>
    public int PilotPattern { get { return m_pilotPattern; } set { m_pilotPattern = value; } }

    /// <summary>See property.</summary>
    public Dvbt2Papr Papr { get { return m_papr; } }

    /// <summary>See property.</summary>
    public Dvbt2Miso Miso { get { return m_miso; } }

    /// <summary>See property.</summary>
    public int NetworkId { get { return m_networkId; } set { m_networkId = value; } }

    /// <summary>See property.</summary>
    public int T2SystemId { get { return m_t2SystemId; } set { m_t2SystemId = value; } }

    /// <summary>See property.</summary>
    public int CellId { get { return m_cellId; } set { m_cellId = value; } }

    /// <summary>See property.</summary>
    public int Frequency { get { return m_frequency; } set { m_frequency = value; } }

    /// <summary>Constructor for output parameters associated with <see cref="OutputStandard.DvbT2"/></summary>
    public Dvbt2T2GeneralType(Dvbt2Bandwidth bandwidth, [MarshalAs(UnmanagedType.U1)] bool extBandwidth, Dvbt2FftMode fftMode,
                              Dvbt2GuardInterval guardInterval, Dvbt2L1Modulation l1Modulation, int pilotPattern,
                              Dvbt2Papr papr, Dvbt2Miso miso, int networkId, int t2SystemId, int cellId, int frequency)
    {
        m_bandwidth = bandwidth;
        m_extBandwidth = extBandwidth;
        m_fftMode = fftMode;
        m_guardInterval = guardInterval;
        m_l1Modulation = l1Modulation;
        m_pilotPattern = pilotPattern;
        m_papr = papr;
        m_miso = miso;
        m_networkId = networkId;
        m_t2SystemId = t2SystemId;
        m_cellId = cellId;
        m_frequency = frequency;
    }
}

[StructLayout(LayoutKind.Sequential)]
public struct Dvbt2T2FrameType
{
    private int m_numT2Frames;
    /// <summary>
    /// The frame time in T2Pars2TsRate comes from the data symbols, the P2 symbols and a P1 of 2048
    /// periods. Example: FFT index 5 (32768, one P2 symbol), guard interval index 0 (1/128) and 59
    /// data symbols give 32768 + 32768 / 128 = 33024 periods per symbol. A frame then takes 2048 +
    /// (1 + 59) * 33024 = 1983488 periods, which at 109375 ps is 0.216944 s.
    /// </summary>
    private int m_numDataSymbols;

    /// <summary>See property</summary>
    public int NumT2Frames { get { return m_numT2Frames; } set { m_numT2Frames = value; } }

    /// <summary>See property</summary>
    public int NumDataSymbols { get { return m_numDataSymbols; } set { m_numDataSymbols = value; } }

    /// <summary>Constructor for output parameters of <see cref="OutputStandard.DvbT2"/>.</summary>
    public Dvbt2T2FrameType(int numT2Frames, int numDataSymbols) 
    {
        m_numT2Frames = numT2Frames;
        m_numDataSymbols = numDataSymbols;
    }
}

[StructLayout(LayoutKind.Sequential)]
public struct Dvbt2FefType
{
    /// <summary>
    /// T2Pars2TsRate does not read any of these settings.
    /// </summary>
    private bool m_enable;
    private int m_fefType;
    private int m_s1;
    private int m_s2;
    private Dvbt2FefSignal m_signal;
    private int m_length;
    private int m_interval;

    /// <summary>See property</summary>
    public bool Enable { [return: MarshalAs(UnmanagedType.U1)] get { return m_enable; } [param: MarshalAs(UnmanagedType.U1)] set { m_enable = value; } }

    /// <summary>See property</summary>
    public int FefType { get { return m_fefType; } set { m_fefType = value; } }

    /// <summary>See property</summary>
    public int S1 { get { return m_s1; } set { m_s1 = value; } }

    /// <summary>See property</summary>
    public int S2 { get { return m_s2; } set { m_s2 = value;} }

    /// <summary>See property</summary>
    public Dvbt2FefSignal Signal { get { return m_signal; } }

    /// <summary>See property</summary>
    public int Length { get { return m_length; } set { m_length = value; } }

    /// <summary>See property</summary>
    public int Interval {  get { return m_interval; } set { m_interval = value;} }

    /// <summary>Constructor for output parameters of <see cref="OutputStandard.DvbT2"/></summary>
    public Dvbt2FefType([MarshalAs(UnmanagedType.U1)] bool enable, int fefType, int s1, int s2, Dvbt2FefSignal signal,
                                            int length, int interval) 
    {
        m_enable = enable;
        m_fefType = fefType;
        m_s1 = s1;
        m_s2 = s2;
        m_signal = signal;
        m_length = length;
        m_interval = interval;
    }
}

[StructLayout(LayoutKind.Sequential)]
public struct Dvbt2PlpType
{
    /// <summary>
    /// Modulation, code rate and FEC type have only getters.
    /// </summary>
    private Dvbt2PlpModulation m_modulation;
    /// <summary>
    /// T2Pars2TsRate uses CodeRate as an index into its six-entry Kbch tables. Fec chooses the 16K
    /// table for LDPC_16K and the 64K table otherwise.
    /// </summary>
    private Dvbt2PlpCodeRate m_codeRate;
    private Dvbt2PlpFec m_fec;
    private int m_ilType;
    private int m_ilLength;
    private bool m_issy;
    /// <summary>
    /// With Hem set, the bits counted for the TS rate are scaled by 188/187.
    /// </summary>
    private bool m_hem;
    private bool m_rotation;
    /// <summary>
    /// FEC blocks per T2 frame, each counting Kbch - 80 bits toward the TS rate. Example: 64K FEC,
    /// code-rate index 3 (Kbch 48408) and 10 blocks give 483280 bits per frame. With the 0.216944 s
    /// frame from the T2Frame example, that is about 2227671 bit/s.
    /// </summary>
    private int m_numBlocks;

    /// <summary>See property</summary>
    public Dvbt2PlpModulation Modulation { get { return m_modulation; } }

    /// <summary>See property</summary>
    public Dvbt2PlpCodeRate CodeRate { get { return m_codeRate; } }

    /// <summary>See property</summary>
    public Dvbt2PlpFec Fec { get { return m_fec; } }

    /// <summary>See property</summary>
    public int IlType { get { return m_ilType; } set { m_ilType = value; } }

    /// <summary>See property</summary>
    public int IlLength { get { return m_ilLength; } set { m_ilLength = value; } }

    /// <summary>See property</summary>
    public bool Issy { [return: MarshalAs(UnmanagedType.U1)] get { return m_issy; } [param: MarshalAs(UnmanagedType.U1)] set { m_issy = value; } }

    /// <summary>See property</summary>
    public bool Hem { [return: MarshalAs(UnmanagedType.U1)] get { return m_hem; } [param: MarshalAs(UnmanagedType.U1)] set { m_hem = value; } }

    /// <summary>See property.</summary>
    public bool Rotation { [return: MarshalAs(UnmanagedType.U1)] get { return m_rotation; } [param: MarshalAs(UnmanagedType.U1)] set { m_rotation = value; } }

    /// <summary>See property</summary>
    public int NumBlocks { get { return m_numBlocks; } set {m_numBlocks = value; } }

    /// <summary>Constructor for output parameters of <see cref="OutputStandard.DvbT2"/></summary>
    public Dvbt2PlpType(Dvbt2PlpModulation modulation, Dvbt2PlpCodeRate codeRate, Dvbt2PlpFec fec, int ilType,
        int ilLength, [MarshalAs(UnmanagedType.U1)] bool issy, [MarshalAs(UnmanagedType.U1)] bool hem,
        [MarshalAs(UnmanagedType.U1)] bool rotation, int numBlocks)
    {
        m_modulation = modulation;
        m_codeRate = codeRate;
        m_fec = fec;
        m_ilType = ilType;
        m_ilLength = ilLength;
        m_issy = issy;
        m_hem = hem;
        m_rotation = rotation;
        m_numBlocks = numBlocks;
    }
}

/// <summary>
/// RF frequency and level of the DVB-T2 output.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct Dvbt2RfType
{
    private RfFrequencyType m_rfFrequency;
    private RfLevelType m_rfLevel;

    /// <summary>See property</summary>
    public RfFrequencyType RfFrequency {  get { return m_rfFrequency; } set { m_rfFrequency = value; } }

    /// <summary>See property</summary>
    public RfLevelType RfLevel { get { return m_rfLevel; } set { m_rfLevel = value; } }

    /// <summary>Constructor for output parameters of <see cref="OutputStandard.DvbT2"/></summary>
    public Dvbt2RfType(RfFrequencyType rfFrequency, RfLevelType rfLevel) 
    {
        m_rfFrequency = rfFrequency;
        m_rfLevel = rfLevel;
    }
}

[StructLayout(LayoutKind.Sequential)]
public partial struct Dvbt2OutParsType : TsOutParsType
{
    /// <summary>
    /// The properties return copies of these nested structs. To change one member, read the struct,
    /// change it and assign it back; assigning to a member of the property directly does not
    /// compile.
    /// </summary>
    private Dvbt2T2GeneralType m_general;
    private Dvbt2T2FrameType m_t2Frame;
    private Dvbt2FefType m_fef;
    private Dvbt2PlpType m_plp0;
    private Dvbt2RfType m_rf;

    /// <summary>See property</summary>
    public Dvbt2T2GeneralType General { get { return m_general; } set { m_general = value; } }

    /// <summary>See property</summary>
    public Dvbt2T2FrameType T2Frame { get { return m_t2Frame; } set { m_t2Frame = value; } }

    /// <summary>See property</summary>
    public Dvbt2FefType Fef { get { return m_fef; } set { m_fef = value; } }

    /// <summary>See property</summary>
    public Dvbt2PlpType Plp0 { get { return m_plp0; } set { m_plp0 = value; } }

    /// <summary>See property</summary>
    public Dvbt2RfType Rf { get { return m_rf; } set { m_rf = value; } }

    /// <summary>Constructor for output parameters of <see cref="OutputStandard.DvbT2"/></summary>
    public Dvbt2OutParsType(Dvbt2T2GeneralType general, Dvbt2T2FrameType t2Frame, Dvbt2FefType fef, Dvbt2PlpType plp0, Dvbt2RfType rf) 
    {
        m_general = general;
        m_t2Frame = t2Frame;
        m_fef = fef;
        m_plp0 = plp0;
        m_rf = rf;
    }
}

[StructLayout(LayoutKind.Sequential)]
public partial struct IpOutParsType : TsOutParsType
{
    private BitrateType m_bitrate;
    private IpAddressType m_ipAddress;
    private int m_ipPortNr;
    private IpProtocol m_protocol;
    /// <summary>
    /// Protocol and FecMode have only getters, while FEC rows and columns can be set separately.
    /// </summary>
    private IpFecMode m_fecMode;
    private int m_fecNumRows;
    private int m_fecNumCols;
    private int m_ipTimeToLive;
    private int m_numTpPerIp;

    /// <summary>See property.</summary>
    public BitrateType Bitrate { get { return m_bitrate; } set { m_bitrate = value; } }

    /// <summary>See property.</summary>
    public IpAddressType IpAddress { get { return m_ipAddress; } set { m_ipAddress = value; } }

    /// <summary>See property.</summary>
    public int IpPortNr { get { return m_ipPortNr; } set { m_ipPortNr = value; } }

    /// <summary>See property.</summary>
    public IpProtocol Protocol { get { return m_protocol; } }

    /// <summary>See property.</summary>
    public IpFecMode FecMode { get { return m_fecMode; } }

    /// <summary>See property.</summary>
    public int FecNumRows { get { return m_fecNumRows; } set { m_fecNumRows = value; } }

    /// <summary>See property.</summary>
    public int FecNumCols { get { return m_fecNumCols; } set { m_fecNumCols = value; } }

    /// <summary>See property.</summary>
    public int IpTimeToLive { get { return m_ipTimeToLive; } set { m_ipTimeToLive = value; } }

    /// <summary>See property.</summary>
    public int NumTpPerIp { get { return m_numTpPerIp; } set { m_numTpPerIp = value; } }

    /// <summary>Constructor for output parameters for an IP stream.</summary>
    public IpOutParsType(BitrateType bitrate, IpAddressType ipAddress, int ipPortNr, IpProtocol protocol,
                            IpFecMode fecMode, int fecNumRows, int fecNumCols, int ipTimeToLive, int numTpPerIp)
    {
        m_bitrate = bitrate;
        m_ipAddress = ipAddress;
        m_ipPortNr = ipPortNr;
        m_protocol = protocol;
        m_fecMode = fecMode;
        m_fecNumRows = fecNumRows;
        m_fecNumCols = fecNumCols;
        m_ipTimeToLive = ipTimeToLive;
        m_numTpPerIp = numTpPerIp;
    }
}   

/// <summary>
/// Slot count and ModCod of one ISDB-S layer; unallocated layers get NumSlots 0 and MC_NOT_ALLOC.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct IsdbsLayerParsType
{
    private int m_numSlots;
    private IsdbsModCod m_modCod;

    /// <summary>See property</summary>
    public int NumSlots { get { return m_numSlots; } set { m_numSlots = value; } }

    /// <summary>See property</summary>
    public IsdbsModCod ModCod { get { return m_modCod; } set { m_modCod = value; } }

    /// <summary>Constructor for output parameters associated with a layer of <see cref="OutputStandard.Isdbs"/>.</summary>
    public IsdbsLayerParsType(int numSlots, IsdbsModCod modCod)
    {
        m_numSlots      = numSlots;
        m_modCod        = modCod;
    }
}

[StructLayout(LayoutKind.Sequential)]
public partial struct IsdbsOutParsType : TsOutParsType
{
    /// <summary>
    /// Table sizes: the constructor and SetDefaults allocate arrays of exactly 8 TS IDs, 48 slots
    /// and 4 layers.
    /// </summary>
    public static int cNumSlots     = 48;
    public static int cNumLayers    = 4;
    public static int cNumTSs       = 8;

    private bool m_emergency;
    private RfFrequencyType m_rfFrequency;
    private RfLevelType m_rfLevel;
    /// <summary>
    /// These arrays are references. Copies of the struct share them, and the getters hand out the
    /// arrays themselves, so a change through one copy is seen by all.
    /// </summary>
    private TsIdType[] m_relTs2TsId;
    /// <summary>
    /// A setter stores the given array as it is, without the resizing and padding the constructor
    /// applies.
    /// </summary>
    private int[] m_slot2RelTs;
    private IsdbsLayerParsType[] m_layerPars;

    /// <summary>See property.</summary>
    public bool Emergency { [return: MarshalAs(UnmanagedType.U1)] get { return m_emergency; } [param: MarshalAs(UnmanagedType.U1)] set { m_emergency = value; } }
    
    /// <summary>See property.</summary>
    public RfFrequencyType RfFrequency { get { return m_rfFrequency; } set {m_rfFrequency = value; } }

    /// <summary>See property.</summary>
    public RfLevelType RfLevel { get { return m_rfLevel; } set { m_rfLevel = value; } }

    /// <summary>See property.</summary>
    public TsIdType[] RelTs2TsId { get { return m_relTs2TsId; } set { m_relTs2TsId = value; } }

    /// <summary>See property.</summary>
    public int[] Slot2RelTs { get { return m_slot2RelTs; } set { m_slot2RelTs = value; } }

    /// <summary>See property.</summary>
    public IsdbsLayerParsType[] LayerPars { get { return m_layerPars; } set { m_layerPars = value; } }

    /// <summary>Constructor for output paramters of <see cref="OutputStandard.Isdbs"/></summary>
    public IsdbsOutParsType([MarshalAs(UnmanagedType.U1)] bool emergency, RfFrequencyType rfFrequency,
                                RfLevelType rfLevel, TsIdType[] relTs2TsId, int[] slot2RelTs, IsdbsLayerParsType[] layerPars)
    {
        m_emergency     = emergency;
        m_rfFrequency   = rfFrequency;
        m_rfLevel       = rfLevel;

        // Each copy loop leaves i at the first unfilled index for its padding loop. Example: a
        // relTs2TsId of length 3 fills entries 0 to 2, and entries 3 to 7 get TsIdType(65535). A
        // null array pads all eight entries, and entries past the table length are dropped.
        int i;
        // New arrays are allocated, so the caller's arrays are not kept.
        m_relTs2TsId = new TsIdType[cNumTSs];
        for (i = 0; relTs2TsId != null && i < cNumTSs && i < relTs2TsId.Length; i++)
            m_relTs2TsId[i] = relTs2TsId[i];
        for (; i < cNumTSs; i++)
            m_relTs2TsId[i] = new TsIdType(65535);

        m_slot2RelTs = new int[cNumSlots];
        for (i = 0; slot2RelTs != null && i < cNumSlots && i < slot2RelTs.Length; i++)
            m_slot2RelTs[i] = slot2RelTs[i];
        for (; i < cNumSlots; i++)
            m_slot2RelTs[i] = 0;

        m_layerPars = new IsdbsLayerParsType[cNumLayers];
        for (i = 0; layerPars != null && i < cNumLayers && i < layerPars.Length; i++)
            m_layerPars[i] = layerPars[i];
        for (; i < cNumLayers; i++)
        {
            // An array element is a variable, so setting a property on m_layerPars[i] changes the
            // stored element rather than a copy.
            m_layerPars[i].NumSlots = 0;
            m_layerPars[i].ModCod = IsdbsModCod.MC_NOT_ALLOC;
        }
    }

    /// <summary>Extend <see cref="TsOutParsType.SetDefaults"/>.</summary>
    public void SetDefaults()
    {
        // Resets every field and replaces all three arrays, so arrays handed out earlier are no
        // longer this struct's tables.
        m_emergency = false;

        m_rfFrequency = new RfFrequencyType(1200000000);
        m_rfLevel = RfLevelType.Undefined;

        m_relTs2TsId = new TsIdType[IsdbsOutParsType.cNumTSs];
        // Only the first relative TS gets ID 0; the other seven get 65535, the same padding the
        // constructor uses.
        m_relTs2TsId[0] = new TsIdType(0);
        for (int i = 1; i < IsdbsOutParsType.cNumTSs; i++)
             m_relTs2TsId[i] = new TsIdType(65535);

        m_slot2RelTs = new int[IsdbsOutParsType.cNumSlots];
        for (int i = 0; i < IsdbsOutParsType.cNumSlots; i++)
            m_slot2RelTs[i] = 0;

        m_layerPars = new IsdbsLayerParsType[IsdbsOutParsType.cNumLayers];
        m_layerPars[0].NumSlots = 0;
        // Layer 0 gets MC_QPSK_2_3 but no slots, and layers 1 to 3 are left unallocated.
        m_layerPars[0].ModCod = IsdbsModCod.MC_QPSK_2_3;
        for (int i = 1; i < IsdbsOutParsType.cNumLayers; i++)
        {
             m_layerPars[i].NumSlots = 0;
             m_layerPars[i].ModCod = IsdbsModCod.MC_NOT_ALLOC;
        }
    }
}

/// <summary>
/// Settings of one ISDB-T layer, with arrays of EMM subsets, PID selections and table PIDs.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct IsdbtLayerParsType
{
    private int m_numSegments;
    /// <summary>
    /// Modulation type and code rate have only getters.
    /// </summary>
    private IsdbtModType m_modulationType;
    private IsdbtCodeRate m_codeRate;
    private int m_timeInterleave;
    /// <summary>
    /// Structs stored in these System.ValueType members are boxed.
    /// </summary>
    private System.ValueType m_tsSvcComps;
    private System.ValueType[] m_svcsComps;
    private TsEmmSubsetType[] m_emmStreams;
    private PidSelType[] m_elemStreams;
    private PidType[] m_tables;

    /// <summary>See property.</summary>
    public int NumSegments { get { return m_numSegments; } set { m_numSegments = value; } }

    /// <summary>See property.</summary>
    public IsdbtModType ModulationType { get { return m_modulationType; } }

    /// <summary>See property.</summary>
    public IsdbtCodeRate CodeRate { get { return m_codeRate; } }

    /// <summary>See property.</summary>
    public int TimeInterleave { get { return m_timeInterleave; } set { m_timeInterleave = value; } }

    /// <summary>See property.</summary>
    public System.ValueType TsSvcComps { get { return m_tsSvcComps; } set { m_tsSvcComps = value; } }

    /// <summary>See property.</summary>
    public System.ValueType[] SvcsComps { get { return m_svcsComps; } set { m_svcsComps = value; } }

    /// <summary>See property.</summary>
    public TsEmmSubsetType[] EmmStreams { get { return m_emmStreams; } set { m_emmStreams = value; } }

    /// <summary>See property.</summary>
    public PidSelType[] ElemStreams { get { return m_elemStreams; } set { m_elemStreams = value; } }

    /// <summary>See property.</summary>
    public PidType[] Tables { get { return m_tables; } set { m_tables = value; } }

    /// <summary>Constructor for output parameters associated with an ISDB-T layer.</summary>
    public IsdbtLayerParsType(int numSegments, IsdbtModType modulationType, IsdbtCodeRate codeRate, int timeInterleave,
                                System.ValueType tsSvcComps, System.ValueType[] svcsComps, 
                                TsEmmSubsetType[] emmStreams, PidSelType[] elemStreams, PidType[] tables)
    {
        // Unlike IsdbsOutParsType, this constructor stores the arrays as given, without copying or
        // resizing, so the caller and the struct share them.
        m_numSegments       = numSegments;
        m_modulationType    = modulationType;
        m_codeRate          = codeRate;
        m_timeInterleave    = timeInterleave;
        m_tsSvcComps        = tsSvcComps;
        m_svcsComps         = svcsComps;
        m_emmStreams        = emmStreams;
        m_elemStreams       = elemStreams;
        m_tables            = tables;
    }
}

} // namespace RemuxConfigDataTypes
