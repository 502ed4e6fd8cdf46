/*
 * Holds output modulation and RF settings as serializable value types for DVB-C2, DVB-H, DVB-S,
 * DVB-S2 and DVB-T, plus the general, T2-frame and future-extension-frame parts of DVB-T2. Each
 * struct keeps its values in private fields that a constructor sets. Members with only a getter
 * can get a value only through a constructor, while the others can also be changed later through
 * setters. The DVB-C2 parts nest by value: a PLP struct sits inside a D-Slice struct, which joins
 * the general and RF structs in Dvbc2OutParsType. The top-level output structs implement
 * TsOutParsType, and DvbhOutParsType's constructor is the only place that rejects a combination of
 * values.
 */
using System;
using System.Runtime.InteropServices;
using GarleRio.Mux.CommonTypes;

namespace GarleRio.Mux.MuxConfigItf.Out
{
    #region "DVB-C2 types"

    /// <summary>Interface for DVB-C2 general parameters</summary>
    [Serializable]
    public struct Dvbc2GeneralType
    {
        #region "Public parameter properties"

        /// <summary>DVB-C2 bandwidth</summary>
        public Dvbc2Bandwidth Bandwidth { get { return m_Bandwidth; } }

        /// <summary>C2 bandwidth</summary>
        public int C2Bandwidth { get { return m_C2Bandwidth; } set { m_C2Bandwidth = value; } }

        /// <summary>Start frequency</summary>
        public int StartFrequency { get { return m_StartFrequency; } set { m_StartFrequency = value; } }

        /// <summary>Guard interval</summary>
        public Dvbc2GuardInterval GuardInterval { get { return m_GuardInterval; } }

        /// <summary>Reserved tone</summary>
        public bool ReservedTone { [return: MarshalAs(UnmanagedType.U1)] get { return m_ReservedTone; } [param: MarshalAs(UnmanagedType.U1)] set { m_ReservedTone = value; } }

        /// <summary>L1 TI mode</summary>
        public Dvbc2L1TiMode L1TiMode { get { return m_L1TiMode; } }

        /// <summary>Network ID</summary>
        public int NetworkId { get { return m_NetworkId; } set { m_NetworkId = value; } }

        /// <summary>C2 system ID</summary>
        public int C2SystemId { get { return m_C2SystemId; } set { m_C2SystemId = value; } }

        #endregion

        #region "Constructors"

        /// <summary>Constructor</summary>
        /// <param name="bandwidth">Dvbc2Bandwidth</param>
        /// <param name="c2Bandwidth">Int</param>
        /// <param name="startFrequency">Int</param>
        /// <param name="guardInterval">Dvbc2GuardInterval</param>
        /// <param name="reservedTone">bool</param>
        /// <param name="l1TiMode">Dvbc2L1TiMode</param>
        /// <param name="networkId">Int</param>
        /// <param name="c2SystemId">Int</param>
        public Dvbc2GeneralType(
            Dvbc2Bandwidth bandwidth,
            int c2Bandwidth,
            int startFrequency,
            Dvbc2GuardInterval guardInterval,
            [MarshalAs(UnmanagedType.U1)] bool reservedTone,
            Dvbc2L1TiMode l1TiMode,
            int networkId,
            int c2SystemId)
        {
            // Stores each argument unchanged with no range or consistency check, so a zero C2
            // bandwidth or a negative start frequency is kept as given. Bandwidth, guard interval
            // and L1 TI mode have no setters, so this constructor is the only way to give them
            // values other than their defaults.
            m_Bandwidth = bandwidth;
            m_C2Bandwidth = c2Bandwidth;
            m_StartFrequency = startFrequency;
            // The guard interval is stored independently of bandwidth and start frequency; no
            // pairing of the three is checked here.
            m_GuardInterval = guardInterval;
            m_ReservedTone = reservedTone;
            m_L1TiMode = l1TiMode;
            m_NetworkId = networkId;
            // After this assignment all eight fields hold caller values, so nothing is left at its
            // default value.
            m_C2SystemId = c2SystemId;
        }

        #endregion

        #region "Private fields"

        /// <summary>
        /// Backing fields for the properties above. Because the struct is a value type, reading
        /// General from a Dvbc2OutParsType returns a copy of all eight fields. Changing NetworkId
        /// on that copy does not change the outer value until it is assigned back through the
        /// General setter.
        /// </summary>
        private Dvbc2Bandwidth m_Bandwidth;
        private int m_C2Bandwidth;
        private int m_StartFrequency;
        private Dvbc2GuardInterval m_GuardInterval;        
        private bool m_ReservedTone;
        private Dvbc2L1TiMode m_L1TiMode;
        private int m_NetworkId;
        private int m_C2SystemId;

        #endregion
    }
    
    /// <summary>Interface for DVB-C2 PLP0 (time-interleaved)</summary>
    [Serializable]
    public struct Dvbc2PlpParsType
    {
        #region "Public parameter properties"

        /// <summary>PLP modulation</summary>
        public Dvbc2PlpModulation Modulation { get { return m_Modulation; } }

        /// <summary>PLP code rate</summary>
        public Dvbc2PlpCodeRate CodeRate { get { return m_CodeRate; } }

        /// <summary>PLP FEC type</summary>
        public Dvbc2PlpFec Fec { get { return m_Fec; } }

        /// <summary>Input stream synchronization</summary>
        public bool Issy { [return: MarshalAs(UnmanagedType.U1)] get { return m_Issy; } [param: MarshalAs(UnmanagedType.U1)] set { m_Issy = value; } }

        /// <summary>Number of ISSY buffers</summary>
        public int IssyBufs { get { return m_IssyBufs; } set { m_IssyBufs = value; } }

        /// <summary>Header extension mode</summary>
        public bool Hem { [return: MarshalAs(UnmanagedType.U1)] get { return m_Hem; } [param: MarshalAs(UnmanagedType.U1)] set { m_Hem = value; } }

        /// <summary>Null-packet deletion</summary>
        public bool Npd { [return: MarshalAs(UnmanagedType.U1)] get { return m_Npd; } [param: MarshalAs(UnmanagedType.U1)] set { m_Npd = value; } }

        /// <summary>Header counter</summary>
        public int HeaderCounter { get { return m_HeaderCounter; } set { m_HeaderCounter = value; } }

        /// <summary>Plp0 TS rate</summary>
        public BitrateType TsRate { get { return m_TsRate; } set { m_TsRate = value; } }

        #endregion

        #region "Constructors"

        /// <summary>Constructor</summary>
        /// <param name="modulation">Dvbc2PlpModulation</param>
        /// <param name="codeRate">Dvbc2PlpCodeRate</param>
        /// <param name="fec">Dvbc2PlpFec</param>
        /// <param name="issy">Bool</param>
        /// <param name="issyBufs">Int</param>
        /// <param name="hem">Bool</param>
        /// <param name="npd">Bool</param>
        /// <param name="headerCounter">Int</param>
        /// <param name="tsRate">Ts rate</param>
        public Dvbc2PlpParsType(
            Dvbc2PlpModulation modulation,
            Dvbc2PlpCodeRate codeRate,
            Dvbc2PlpFec fec,
            [MarshalAs(UnmanagedType.U1)] bool issy,
            int issyBufs,
            [MarshalAs(UnmanagedType.U1)] bool hem,
            [MarshalAs(UnmanagedType.U1)] bool npd,
            int headerCounter,
            BitrateType tsRate)
        {
            // Copies each argument as given. No check ties IssyBufs to Issy or HeaderCounter to
            // Hem, so a nonzero ISSY buffer count is kept even when issy is false.
            m_Modulation = modulation;
            m_CodeRate = codeRate;
            m_Fec = fec;
            m_Issy = issy;
            m_IssyBufs = issyBufs;
            m_Hem = hem;
            m_Npd = npd;
            m_HeaderCounter = headerCounter;
            // TsRate is stored as the caller's BitrateType value. It is the only non-flag, non-int
            // member of the PLP that can be replaced later through a setter.
            m_TsRate = tsRate;
        }

        #endregion

        #region "Private fields"

        /// <summary>
        /// Modulation, code rate and FEC type have getters only, so changing any of them means
        /// building a new Dvbc2PlpParsType with this constructor and assigning it where the old one
        /// was stored.
        /// </summary>
        private Dvbc2PlpModulation m_Modulation;
        private Dvbc2PlpCodeRate m_CodeRate;
        private Dvbc2PlpFec m_Fec;
        private bool m_Issy;
        private int m_IssyBufs;
        private bool m_Hem;
        private bool m_Npd;
        private int m_HeaderCounter;
        private BitrateType m_TsRate;

        #endregion
    }

    /// <summary>Interface for DVB-C2 D-Slice parameters</summary>
    [Serializable]
    public struct Dvbc2DSliceParsType
    {
        #region "Public parameter properties"

        /// <summary>Type of D-Slice</summary>
        public Dvbc2DSliceType Type { get { return m_Type; } }

        /// <summary>Tune position, i.e center position of D-Slice</summary>
        public int TunePosition { get { return m_TunePosition; } set { m_TunePosition = value; } }

        /// <summary>Offset left</summary>
        public int OffsetLeft { get { return m_OffsetLeft; } set { m_OffsetLeft = value; } }

        /// <summary>Offset right</summary>
        public int OffsetRight { get { return m_OffsetRight; } set { m_OffsetRight = value; } }

        /// <summary>FEC header type</summary>
        public Dvbc2DSliceFecHdr FecHdr { get { return m_FecHdr; } }

        /// <summary>Time interleaving depth</summary>
        public Dvbc2DSliceTiDepth TiDepth { get { return m_TiDepth; } }

        /// <summary>PLP parameters</summary>
        public Dvbc2PlpParsType Plp0 { get { return m_Plp0; } set { m_Plp0 = value; } }
        #endregion

        #region "Constructors"

        /// <summary>Constructor</summary>
        /// <param name="type">DVB-C2 DSlice type</param>
        /// <param name="tunePosition">Tune position i.e. D-Slice center position</param>
        /// <param name="offsetLeft">Offset left</param>
        /// <param name="offsetRight">Offset right</param>
        /// <param name="fecHdr">DVB-C2 D-Slice FEC header type</param>
        /// <param name="tiDepth">DVB-C2 D-Slice TI depth</param>
        /// <param name="plp0">PLP0 parameters</param>
        public Dvbc2DSliceParsType(
            Dvbc2DSliceType type,
            int tunePosition,
            int offsetLeft,
            int offsetRight,
            Dvbc2DSliceFecHdr fecHdr,
            Dvbc2DSliceTiDepth tiDepth,
            Dvbc2PlpParsType plp0)
        {
            // Stores the D-Slice settings as given. No check relates TunePosition to OffsetLeft or
            // OffsetRight, so, for example, a left offset larger than the tune position is kept
            // unchanged.
            m_Type = type;
            m_TunePosition = tunePosition;
            m_OffsetLeft = offsetLeft;
            m_OffsetRight = offsetRight;
            m_FecHdr = fecHdr;
            m_TiDepth = tiDepth;
            // plp0 is a struct, so the D-Slice keeps its own copy. Later changes to the caller's
            // variable do not reach this stored value.
            m_Plp0 = plp0;
        }
        #endregion

        #region "Private fields"

        /// <summary>
        /// Type, FEC header and TI depth have getters only; the three int positions and Plp0 have
        /// setters.
        /// </summary>
        private Dvbc2DSliceType m_Type;
        private int m_TunePosition;
        private int m_OffsetLeft;
        private int m_OffsetRight;
        private Dvbc2DSliceFecHdr m_FecHdr;
        private Dvbc2DSliceTiDepth m_TiDepth;
        /// <summary>
        /// m_Plp0 is held inline. Reading Plp0 returns a copy, and C# rejects assigning to a member
        /// of a value returned from a property. To change IssyBufs, for example, read Plp0 into a
        /// local, set IssyBufs on the local, then assign the local back through the Plp0 setter.
        /// </summary>
        private Dvbc2PlpParsType m_Plp0;
        #endregion
    }

    /// <summary>Interface for DVB-C2 RF parameters</summary>
    [Serializable]
    public struct Dvbc2RfType
    {
        #region "Public parameter properties"

        /// <summary>RF frequency</summary>
        public RfFrequencyType RfFrequency { get { return m_RfFreq; } set { m_RfFreq = value; } }

        /// <summary>RF level</summary>
        public RfLevelType RfLevel { get { return m_RfLevel; } set { m_RfLevel = value; } }
        #endregion

        #region "Constructors"

        /// <summary>Constructor</summary>
        /// <param name="rfFrequency">RF frequency</param>
        /// <param name="rfLevel">RF level</param>
        public Dvbc2RfType(RfFrequencyType rfFrequency, RfLevelType rfLevel)
        {
            // Both RF values also have setters, so a Dvbc2RfType made with default(Dvbc2RfType)
            // can be filled in afterwards without this constructor.
            m_RfFreq = rfFrequency;
            m_RfLevel = rfLevel;
        }
        #endregion

        #region "Private fields"
        
        /// <summary>
        /// The field is named m_RfFreq while the property and parameter use RfFrequency; the
        /// property reads and writes this field.
        /// </summary>
        private RfFrequencyType m_RfFreq;
        private RfLevelType m_RfLevel;

        #endregion
    }

    /// <summary>All the parameters in one type</summary>
    [Serializable]
    public struct Dvbc2OutParsType : TsOutParsType
    {
        #region "Public parameter properties"

        /// <summary>General parameters</summary>
        public Dvbc2GeneralType General { get { return m_General; } set { m_General = value; } }

        /// <summary>DSlice0 parameters</summary>
        public Dvbc2DSliceParsType DSlice0 { get { return m_DSlice0; } set { m_DSlice0 = value; } }

        /// <summary>RF parameters</summary>
        public Dvbc2RfType Rf { get { return m_Rf; } set { m_Rf = value; } }

        #endregion

        #region "Constructors"

        /// <summary>Constructor</summary>
        /// <param name="general">DVB-C2 general parameters</param>
        /// <param name="dslice0">DSlice0 parameters</param>
        /// <param name="rf">DVB-C2 RF parameters</param>        
        public Dvbc2OutParsType(Dvbc2GeneralType general,
                                  Dvbc2DSliceParsType dslice0,
                                  Dvbc2RfType rf)
        {
            // Nests the three DVB-C2 parts by value. To change the PLP0 modulation, which has no
            // setter: build a new Dvbc2PlpParsType, set it on a local copy of DSlice0 through
            // Plp0, then assign that copy back through DSlice0, because each level returns copies.
            m_General = general;
            m_DSlice0 = dslice0;
            // No cross-check is made between the parts, so the RF frequency is not compared with
            // General.StartFrequency or the D-Slice tune position.
            m_Rf = rf;
        }

        #endregion

        #region "Private fields"

        /// <summary>
        /// Whole nested structs are stored, so copying a Dvbc2OutParsType copies every general,
        /// D-Slice, PLP and RF setting. Converting it to TsOutParsType boxes a copy. Later changes
        /// to the original variable are not seen through that interface reference, and the reverse
        /// also holds.
        /// </summary>
        private Dvbc2GeneralType m_General;
        private Dvbc2DSliceParsType m_DSlice0;
        private Dvbc2RfType m_Rf;
        #endregion
    }
    
    #endregion

    #region "DVB-H types"

    /// <summary>Interface for DVB-H transmitter parameters</summary>
    [Serializable]
    public struct DvbhOutParsType : TsOutParsType
    {
        #region "Public members"

        /// <summary>Inner code-rate</summary>
        public ModCodeRate CodeRate { get { return m_CodeRate; } }

        /// <summary>Transmission bandwidth</summary>
        public OfdmBandwidth Bandwidth { get { return m_Bandwidth; } }
        
        /// <summary>Modulation constellation</summary>
        public OfdmConstellation Constellation { get { return m_Constellation; } }

        /// <summary>Guard-interval fraction</summary>
        public OfdmGuardInterval GuardInterval { get { return m_GuardInterval; } }

        /// <summary>Time interleaving</summary>
        public OfdmInterleaving Interleaving { get { return m_Interleaving; } }

        /// <summary>FFT size</summary>
        public OfdmTransmissionMode TransmissionMode { get { return m_TransmissionMode; } }

        /// <summary>RF Frequency [Hz]</summary>
        public RfFrequencyType RfFrequency { get { return m_RfFrequency; } set { m_RfFrequency = value; } }
        
        /// <summary>RF level [dBuV]</summary>
        public RfLevelType RfLevel { get { return m_RfLevel; } set { m_RfLevel = value; } }

        /// <summary>Cell identifier (0: don't care)</summary>
        public int CellIdentifier { get { return m_CellIdentifier; } set { m_CellIdentifier = value; } }
        
        /// <summary>Enable time-slicing</summary>
        public bool TimeSlicing { [return: MarshalAs(UnmanagedType.U1)] get { return m_TimeSlicing; } [param: MarshalAs(UnmanagedType.U1)] set { m_TimeSlicing = value; } }

        /// <summary>Enable MPE-FEC</summary>
        public bool MpeFec { [return: MarshalAs(UnmanagedType.U1)] get { return m_MpeFec; } [param: MarshalAs(UnmanagedType.U1)] set { m_MpeFec = value; } }

        #endregion

        #region "Constructors"

        /// <summary>Constructor</summary>
        /// <param name="codeRate">Inner code-rate</param>
        /// <param name="bandwidth">Transmission bandwidth</param>
        /// <param name="constellation">Modulation constellation</param>
        /// <param name="guardInterval">Guard interval fraction</param>
        /// <param name="interleaving">Time interleaving</param>
        /// <param name="transmissionMode">FFT size</param>
        /// <param name="cellIdentifier">Cell-identifier (can be zero for don't care)</param>
        /// <param name="timeSlicing">Enable time-slicing?</param>
        /// <param name="mpeFec">Enable MPE-FEC?</param>
        /// <param name="rfFrequency">RF frequency</param>
        /// <param name="rfLevel">RF level</param>
        public DvbhOutParsType(
            ModCodeRate codeRate,
            OfdmBandwidth bandwidth,
            OfdmConstellation constellation,
            OfdmGuardInterval guardInterval,
            OfdmInterleaving interleaving,
            OfdmTransmissionMode transmissionMode,
            int cellIdentifier,
            [MarshalAs(UnmanagedType.U1)] bool timeSlicing,
            [MarshalAs(UnmanagedType.U1)] bool mpeFec, 
            RfFrequencyType rfFrequency,
            RfLevelType rfLevel)
        {
            // All fields are stored before the check below, because that check reads the stored
            // interleaving and transmission mode rather than the parameters.
            m_CodeRate = codeRate;
            m_Bandwidth = bandwidth;
            m_Constellation = constellation;
            m_GuardInterval = guardInterval;
            m_Interleaving = interleaving;
            m_TransmissionMode = transmissionMode;
            // The cell identifier is kept as given, including zero; no range check is done.
            m_CellIdentifier = cellIdentifier;
            m_RfFrequency = rfFrequency;
            m_RfLevel = rfLevel;
            m_TimeSlicing = timeSlicing;
            // The time-slicing and MPE-FEC flags are stored independently of each other and of the
            // OFDM settings; no combination of them is rejected.
            m_MpeFec = mpeFec;

            // Throws MuxGeneralException for OfdmInterleaving.Indepth together with
            // OfdmTransmissionMode.TM_8K, so the caller gets no value for that pair. Indepth with
            // any other mode, or any other interleaving with TM_8K, passes. Interleaving and
            // TransmissionMode have no setters, so a value built here cannot be changed into the
            // rejected pair afterwards. A value made by default(DvbhOutParsType) does not run this
            // check.
            if (m_Interleaving == OfdmInterleaving.Indepth && m_TransmissionMode == OfdmTransmissionMode.TM_8K)
                throw new MuxGeneralException("DvbhOutParsType() Invalid interleaving, transmission mode combination");
        }
        #endregion

        #region "Private fields"

        /// <summary>
        /// The six members with getters only, from code rate through transmission mode, are set
        /// only here. The RF values, cell identifier and both flags can be changed later through
        /// setters, and the interleaving check does not involve them.
        /// </summary>
        private ModCodeRate m_CodeRate;
        private OfdmBandwidth m_Bandwidth;
        private OfdmConstellation m_Constellation;
        private OfdmGuardInterval m_GuardInterval;
        private OfdmInterleaving m_Interleaving;
        private OfdmTransmissionMode m_TransmissionMode;
        private RfFrequencyType m_RfFrequency;
        private RfLevelType m_RfLevel;
        private int m_CellIdentifier;
        private bool m_TimeSlicing;
        private bool m_MpeFec;
        #endregion
    }
    #endregion

    #region "DVB-S types"

    /// <summary>Interface for DVB-S modulator parameters</summary>
    [Serializable]
    public struct DvbsOutParsType : TsOutParsType
    {
        #region "Public parameter properties"
        
        /// <summary>Symbol rate</summary>
        public SymbolRateType SymbolRate { get { return m_SymbolRate; } set { m_SymbolRate = value; } }

        /// <summary>Modulation type</summary>
        public ModType ModulationType { get { return m_ModulationType; } }

        /// <summary>Code-rate</summary>
        public ModCodeRate CodeRate { get { return m_CodeRate; } }

        /// <summary>Roll-off factor</summary>
        public DvbsRolloff Rolloff { get { return m_Rolloff; } }

        /// <summary>RF frequency</summary>
        public RfFrequencyType RfFrequency { get { return m_RfFrequency; } set { m_RfFrequency = value; } }

        /// <summary>RF level</summary>
        public RfLevelType RfLevel { get { return m_RfLevel; } set { m_RfLevel = value; } }
        #endregion

        #region "Constructors"

        /// <summary>Constructor</summary>
        /// <param name="symbolRate">Symbol rate</param>
        /// <param name="modulationType">Modulation type</param>
        /// <param name="codeRate">Code rate</param>
        /// <param name="rfFrequency">RF frequency</param>
        public DvbsOutParsType(SymbolRateType symbolRate,
                                ModType modulationType,
                                ModCodeRate codeRate,
                                RfFrequencyType rfFrequency)
        {
            // Overload for callers with no roll-off or RF level. Both fields still get explicit
            // values here, so every field is set when the constructor returns.
            m_SymbolRate = symbolRate;
            m_ModulationType = modulationType;
            m_CodeRate = codeRate;
            // default(DvbsRolloff) is the type's default value, the same roll-off a default-made
            // DvbsOutParsType holds. Because Rolloff has no setter, any other roll-off needs the
            // six-argument overload.
            m_Rolloff = default(DvbsRolloff);
            m_RfFrequency = rfFrequency;
            // The level is marked RfLevelType.Undefined instead of being taken from the caller;
            // the RfLevel setter can supply a level later.
            m_RfLevel = RfLevelType.Undefined;
        }

        /// <summary>Constructor</summary>
        /// <param name="symbolRate">Symbol rate</param>
        /// <param name="modulationType">Modulation type</param>
        /// <param name="codeRate">Code rate</param>
        /// <param name="rfFrequency">RF frequency</param>
        /// <param name="rfLevel">RF Level</param>
        public DvbsOutParsType(SymbolRateType symbolRate,
                                ModType modulationType,
                                ModCodeRate codeRate,
                                RfFrequencyType rfFrequency,
                                RfLevelType rfLevel)
        {
            // Same as the four-argument overload except that the RF level comes from the caller;
            // roll-off still takes its default value.
            m_SymbolRate = symbolRate;
            m_ModulationType = modulationType;
            m_CodeRate = codeRate;
            m_Rolloff = default(DvbsRolloff);
            m_RfFrequency = rfFrequency;
            m_RfLevel = rfLevel;
        }


        /// <summary>Constructor</summary>
        /// <param name="codeRate">Code rate</param>
        /// <param name="rolloff">Roll-off factor</param>
        /// <param name="symbolRate">Symbol rate</param>
        /// <param name="modulationType">Modulation type</param>
        /// <param name="rfFrequency">RF frequency</param>
        /// <param name="rfLevel">RF Level</param>
        public DvbsOutParsType(SymbolRateType symbolRate,
                                ModType modulationType,
                                ModCodeRate codeRate,
                                DvbsRolloff rolloff,
                                RfFrequencyType rfFrequency,
                                RfLevelType rfLevel)
        {
            // The only DVB-S overload that sets every field from arguments. Its argument order is
            // symbol rate, modulation, code rate, roll-off, then RF frequency and level.
            m_SymbolRate = symbolRate;
            m_ModulationType = modulationType;
            m_CodeRate = codeRate;
            m_Rolloff = rolloff;
            m_RfFrequency = rfFrequency;
            m_RfLevel = rfLevel;
        }
        #endregion

        #region "Private fields"

        /// <summary>
        /// SymbolRate, RfFrequency and RfLevel have setters; modulation type, code rate and
        /// roll-off change only by constructing a new value.
        /// </summary>
        private SymbolRateType m_SymbolRate;
        private ModType m_ModulationType;
        private ModCodeRate m_CodeRate;
        private DvbsRolloff m_Rolloff;
        private RfFrequencyType m_RfFrequency;
        private RfLevelType m_RfLevel;
        #endregion
    }
    #endregion

    #region "DVB-S2 types"

    /// <summary>Interface for DVB-S2 modulator parameters</summary>
    [Serializable]
    public struct Dvbs2OutParsType : TsOutParsType
    {
        #region "Public parameter properties"

        /// <summary>DVB-S2X enabled</summary>
        public bool IsDvbS2X { [return: MarshalAs(UnmanagedType.U1)] get { return m_IsDvbS2X; } [param: MarshalAs(UnmanagedType.U1)] set { m_IsDvbS2X = value; } }

        /// <summary>Symbol rate</summary>
        public SymbolRateType SymbolRate { get { return m_SymbolRate; } set { m_SymbolRate = value; } }

        /// <summary>Modulation type</summary>
        public ModType ModulationType { get { return m_ModulationType; } }

        /// <summary>Code-rate</summary>
        public ModCodeRate CodeRate { get { return m_CodeRate; } }

        /// <summary>Pilot symbol</summary>
        public DvbS2ModPars Pilots { get { return m_Pilots; } }

        /// <summary>FEC frame size</summary>
        public DvbS2ModPars FecFrameSize { get { return m_FecFrameSize; } }

        /// <summary>Roll-off factor</summary>
        public DvbS2Rolloff Rolloff { get { return m_Rolloff; } }

        /// <summary>RF frequency</summary>
        public RfFrequencyType RfFrequency { get { return m_RfFrequency; } set { m_RfFrequency = value; } }

        /// <summary>RF level</summary>
        public RfLevelType RfLevel { get { return m_RfLevel; } set { m_RfLevel = value; } }
        #endregion

        #region "Constructors"

        /// <summary>Constructor</summary>
        /// <param name="symbolRate">Symbol rate</param>
        /// <param name="modulationType">Modulation type</param>
        /// <param name="codeRate">Code rate</param>
        /// <param name="pilots">Pilot</param>
        /// <param name="fecFrameSize">FEC frame size</param>
        /// <param name="rfFrequency">RF frequency</param>
        public Dvbs2OutParsType(SymbolRateType symbolRate,
                                ModType modulationType,
                                ModCodeRate codeRate,
                                DvbS2ModPars pilots,
                                DvbS2ModPars fecFrameSize,
                                RfFrequencyType rfFrequency)
        {
            // The first three overloads all set the DVB-S2X flag to false; only the nine-argument
            // overload or the IsDvbS2X setter can make it true.
            m_IsDvbS2X = false;
            m_SymbolRate = symbolRate;
            m_ModulationType = modulationType;
            m_CodeRate = codeRate;
            // Pilots and FEC frame size share the type DvbS2ModPars, so the compiler cannot tell
            // them apart. Callers must pass pilots before frame size, as in every overload.
            m_Pilots = pilots;
            m_FecFrameSize = fecFrameSize;
            // Roll-off takes its type's default value here. Since it has no setter, a different
            // roll-off requires the eight- or nine-argument overload.
            m_Rolloff = default(DvbS2Rolloff);
            m_RfFrequency = rfFrequency;
            // The RF level starts as RfLevelType.Undefined and can be set later through RfLevel.
            m_RfLevel = RfLevelType.Undefined;
        }

        /// <summary>Constructor</summary>
        /// <param name="symbolRate">Symbol rate</param>
        /// <param name="modulationType">Modulation type</param>
        /// <param name="codeRate">Code rate</param>
        /// <param name="pilots">Pilot</param>
        /// <param name="fecFrameSize">FEC frame size</param>
        /// <param name="rfFrequency">RF frequency</param>
        /// <param name="rfLevel">RF level</param>
        public Dvbs2OutParsType(SymbolRateType symbolRate,
                                ModType modulationType,
                                ModCodeRate codeRate,
                                DvbS2ModPars pilots,
                                DvbS2ModPars fecFrameSize,
                                RfFrequencyType rfFrequency,
                                RfLevelType rfLevel)
        {
            // Differs from the six-argument overload only in taking the RF level from the caller;
            // IsDvbS2X stays false and roll-off takes its default.
            m_IsDvbS2X = false;
            m_SymbolRate = symbolRate;
            m_ModulationType = modulationType;
            m_CodeRate = codeRate;
            m_Pilots = pilots;
            m_FecFrameSize = fecFrameSize;
            m_Rolloff = default(DvbS2Rolloff);
            m_RfFrequency = rfFrequency;
            m_RfLevel = rfLevel;
        }

        /// <summary>Constructor</summary>
        /// <param name="symbolRate">Symbol rate</param>
        /// <param name="modulationType">Modulation type</param>
        /// <param name="codeRate">Code rate</param>
        /// <param name="pilots">Pilot</param>
        /// <param name="fecFrameSize">FEC frame size</param>
        /// <param name="rolloff">Roll-off</param>
        /// <param name="rfFrequency">RF frequency</param>
        /// <param name="rfLevel">RF level</param>
        public Dvbs2OutParsType(SymbolRateType symbolRate,
                                ModType modulationType,
                                ModCodeRate codeRate,
                                DvbS2ModPars pilots,
                                DvbS2ModPars fecFrameSize,
                                DvbS2Rolloff rolloff,
                                RfFrequencyType rfFrequency,
                                RfLevelType rfLevel)
        {
            // Takes roll-off from the caller but still sets IsDvbS2X to false. For example, a
            // DVB-S2X configuration built here must set IsDvbS2X afterwards through its setter.
            m_IsDvbS2X = false;
            m_SymbolRate = symbolRate;
            m_ModulationType = modulationType;
            m_CodeRate = codeRate;
            m_Pilots = pilots;
            m_FecFrameSize = fecFrameSize;
            m_Rolloff = rolloff;
            m_RfFrequency = rfFrequency;
            m_RfLevel = rfLevel;
        }

        /// <summary>Constructor</summary>
        /// <param name="isDvbS2X">Enable DVB-S2X</param>
        /// <param name="symbolRate">Symbol rate</param>
        /// <param name="modulationType">Modulation type</param>
        /// <param name="codeRate">Code rate</param>
        /// <param name="pilots">Pilot</param>
        /// <param name="fecFrameSize">FEC frame size</param>
        /// <param name="rolloff">Roll-off</param>
        /// <param name="rfFrequency">RF frequency</param>
        /// <param name="rfLevel">RF level</param>
        public Dvbs2OutParsType([MarshalAs(UnmanagedType.U1)] bool isDvbS2X,
                                SymbolRateType symbolRate,
                                ModType modulationType,
                                ModCodeRate codeRate,
                                DvbS2ModPars pilots,
                                DvbS2ModPars fecFrameSize,
                                DvbS2Rolloff rolloff,
                                RfFrequencyType rfFrequency,
                                RfLevelType rfLevel)
        {
            // The only overload whose first argument is the DVB-S2X flag; the remaining arguments
            // follow the eight-argument overload's order.
            m_IsDvbS2X = isDvbS2X;
            m_SymbolRate = symbolRate;
            m_ModulationType = modulationType;
            m_CodeRate = codeRate;
            m_Pilots = pilots;
            m_FecFrameSize = fecFrameSize;
            m_Rolloff = rolloff;
            m_RfFrequency = rfFrequency;
            m_RfLevel = rfLevel;
        }

        #endregion

        #region "Private fields"

        /// <summary>
        /// IsDvbS2X, SymbolRate, RfFrequency and RfLevel have setters; modulation type, code rate,
        /// pilots, FEC frame size and roll-off change only by constructing a new value.
        /// </summary>
        private bool m_IsDvbS2X;
        private SymbolRateType m_SymbolRate;
        private ModType m_ModulationType;
        private ModCodeRate m_CodeRate;
        private DvbS2ModPars m_Pilots;
        private DvbS2ModPars m_FecFrameSize;
        private DvbS2Rolloff m_Rolloff;
        private RfFrequencyType m_RfFrequency;
        private RfLevelType m_RfLevel;
        #endregion
    }
    #endregion

    #region "DVB-T types"

    /// <summary>Interface for DVB-T transmitter parameters</summary>
    [Serializable]
    public struct DvbtOutParsType : TsOutParsType
    {
        #region "Public parameter properties"

        /// <summary>Inner code-rate</summary>
        public ModCodeRate CodeRate { get { return m_CodeRate; } }

        /// <summary>Transmission bandwidth</summary>
        public OfdmBandwidth Bandwidth { get { return m_Bandwidth; } }

        /// <summary>Modulation constellation</summary>
        public OfdmConstellation Constellation { get { return m_Constellation; } }

        /// <summary>Guard-interval fraction</summary>
        public OfdmGuardInterval GuardInterval { get { return m_GuardInterval; } }

        /// <summary>FFT size</summary>
        public OfdmTransmissionMode TransmissionMode { get { return m_TransmissionMode; } }

        /// <summary>RF Frequency [Hz]</summary>
        public RfFrequencyType RfFrequency { get { return m_RfFrequency; } set { m_RfFrequency = value; } }

        /// <summary>RF level [dBuV]</summary>
        public RfLevelType RfLevel { get { return m_RfLevel; } set { m_RfLevel = value; } }
        #endregion

        #region "Constructors"

        /// <summary>Constructor</summary>
        /// <param name="codeRate">Inner code-rate</param>
        /// <param name="bandwidth">Transmission bandwidth</param>
        /// <param name="constellation">Modulation constellation</param>
        /// <param name="guardInterval">Guard interval fraction</param>
        /// <param name="transmissionMode">FFT size</param>
        /// <param name="rfFrequency">RF frequency</param>
        /// <param name="rfLevel">RF level</param>
        public DvbtOutParsType(
            ModCodeRate codeRate,
            OfdmBandwidth bandwidth,
            OfdmConstellation constellation,
            OfdmGuardInterval guardInterval,
            OfdmTransmissionMode transmissionMode, 
            RfFrequencyType rfFrequency,
            RfLevelType rfLevel)
        {
            // Stores all seven arguments as given. Unlike DvbhOutParsType there is no interleaving
            // parameter, and no combination of values is rejected.
            m_CodeRate = codeRate;
            m_Bandwidth = bandwidth;
            m_Constellation = constellation;
            m_GuardInterval = guardInterval;
            m_TransmissionMode = transmissionMode;
            m_RfFrequency = rfFrequency;
            m_RfLevel = rfLevel;
        }
        #endregion

        #region "Private fields"

        /// <summary>
        /// The five OFDM settings have getters only; the RF frequency and level can be changed
        /// later through setters.
        /// </summary>
        private ModCodeRate m_CodeRate;
        private OfdmBandwidth m_Bandwidth;
        private OfdmConstellation m_Constellation;
        private OfdmGuardInterval m_GuardInterval;
        private OfdmTransmissionMode m_TransmissionMode;
        private RfFrequencyType m_RfFrequency;
        private RfLevelType m_RfLevel;
        #endregion
    }
    #endregion

    #region "DVB-T2 types"

    /// <summary>Interface for DVB-T2/T2-Lite general parameters</summary>
    [Serializable]
    public struct Dvbt2T2GeneralType
    {
        #region "Public members"

        /// <summary>T2 bandwidth</summary>
        public Dvbt2Bandwidth Bandwidth { get { return m_Bandwidth; } }

        /// <summary>Use extended bandwidth</summary>
        public bool ExtBandwidth { [return: MarshalAs(UnmanagedType.U1)] get { return m_ExtBandwidth; } [param: MarshalAs(UnmanagedType.U1)] set { m_ExtBandwidth = value; } }

        /// <summary>FFT mode</summary>
        public Dvbt2FftMode FftMode { get { return m_FftMode; } }

        /// <summary>Guard interval</summary>
        public Dvbt2GuardInterval GuardInterval { get { return m_GuardInterval; } }

        /// <summary>L1 modulation</summary>
        public Dvbt2L1Modulation L1Modulation { get { return m_L1Modulation; } }

        /// <summary>Pilot pattern</summary>
        public int PilotPattern { get { return m_PilotPattern; } set { m_PilotPattern = value; } }

        /// <summary>PAPR</summary>
        public Dvbt2Papr Papr { get { return m_Papr; } }

        /// <summary>MISO</summary>
        public Dvbt2Miso Miso { get { return m_Miso; } }

        /// <summary>Network ID</summary>
        public int NetworkId { get { return m_NetworkId; } set { m_NetworkId = value; } }

        /// <summary>T2 system ID</summary>
        public int T2SystemId { get { return m_T2SystemId; } set { m_T2SystemId = value; } }

        /// <summary>Cell ID</summary>
        public int CellId { get { return m_CellId; } set { m_CellId = value; } }

        /// <summary>Frequency</summary>
        public int Frequency { get { return m_Frequency; } set { m_Frequency = value; } }
        #endregion

        #region "Constructors"

        /// <summary>Constructor</summary>
        /// <param name="bandwidth">Bandwidth</param>
        /// <param name="extBandwidth">Extended bandwidth</param>
        /// <param name="fftMode">FFT mode</param>
        /// <param name="guardInterval">Guard interval</param>
        /// <param name="l1Modulation">L1 modulation</param>
        /// <param name="pilotPattern">Pilot pattern</param>
        /// <param name="papr">PAPR</param>
        /// <param name="miso">MISO</param>
        /// <param name="networkId">Network ID</param>
        /// <param name="t2SystemId">T2 system ID</param>
        /// <param name="cellId">Cell ID</param>
        /// <param name="frequency">Frequency</param>
        public Dvbt2T2GeneralType(
            Dvbt2Bandwidth bandwidth,
            [MarshalAs(UnmanagedType.U1)] bool extBandwidth,
            Dvbt2FftMode fftMode,
            Dvbt2GuardInterval guardInterval,
            Dvbt2L1Modulation l1Modulation,
            int pilotPattern,
            Dvbt2Papr papr,
            Dvbt2Miso miso,
            int networkId,
            int t2SystemId,
            int cellId,
            int frequency)
        {
            // Copies all twelve arguments unchanged. The pilot pattern is a plain int with a
            // setter, so its range is not enforced here. Bandwidth, FFT mode, guard interval, L1
            // modulation, PAPR and MISO have getters only and are set just by this constructor.
            m_Bandwidth = bandwidth;
            m_ExtBandwidth = extBandwidth;
            m_FftMode = fftMode;
            m_GuardInterval = guardInterval;
            m_L1Modulation = l1Modulation;
            m_PilotPattern = pilotPattern;
            m_Papr = papr;
            m_Miso = miso;
            m_NetworkId = networkId;
            m_T2SystemId = t2SystemId;
            m_CellId = cellId;
            // frequency is stored as an int, unlike the output structs above, which use
            // RfFrequencyType.
            m_Frequency = frequency;
        }
        #endregion

        #region "Private fields"

        /// <summary>
        /// m_ExtBandwidth is declared as Boolean, the same type as bool, so it behaves like the
        /// other flag fields.
        /// </summary>
        private Dvbt2Bandwidth m_Bandwidth;
        private Boolean m_ExtBandwidth;
        private Dvbt2FftMode m_FftMode;
        private Dvbt2GuardInterval m_GuardInterval;
        private Dvbt2L1Modulation m_L1Modulation;
        private int m_PilotPattern;
        private Dvbt2Papr m_Papr;
        private Dvbt2Miso m_Miso;
        private int m_NetworkId;
        private int m_T2SystemId;
        private int m_CellId;
        private int m_Frequency;
        #endregion
    }

    /// <summary>Interface for DVB-T2/T2-Lite T2-frame parameters</summary>
    [Serializable]
    public struct Dvbt2T2FrameType
    {
        #region "Public members"

        /// <summary>Number of T2-frames per Future Extension Frame</summary>
        public int NumT2Frames { get { return m_NumT2Frames; } set { m_NumT2Frames = value; } }

        /// <summary>Number of OFDM symbols per T2-frame</summary>
        public int NumDataSymbols { get { return m_NumDataSymbols; } set { m_NumDataSymbols = value; } }
        #endregion

        #region "Constructors"

        /// <summary>Constructor</summary>
        /// <param name="numT2Frames">Number of T2-frames</param>
        /// <param name="numDataSymbols">Number of data symbols</param>
        public Dvbt2T2FrameType(int numT2Frames, int numDataSymbols)
        {
            // Both counts are stored without checks, so a zero or negative value passes through
            // unchanged.
            m_NumT2Frames = numT2Frames;
            m_NumDataSymbols = numDataSymbols;
        }
        #endregion

        #region "Private fields"

        /// <summary>
        /// Both fields have setters, so a Dvbt2T2FrameType can also start as
        /// default(Dvbt2T2FrameType), with both counts at zero, and be filled in afterwards.
        /// </summary>
        private int m_NumT2Frames;
        private int m_NumDataSymbols;
        #endregion
    }

    /// <summary>Interface for DVB-T2/T2-Lite FEF parameters</summary>
    [Serializable]
    public struct Dvbt2FefType
    {
        #region "Public members"

        /// <summary>Enable FEF's</summary>
        public bool Enable { [return: MarshalAs(UnmanagedType.U1)] get { return m_Enable; } [param: MarshalAs(UnmanagedType.U1)] set { m_Enable = value; } }

        /// <summary>FEF type</summary>
        public int FefType { get { return m_FefType; } set { m_FefType = value; } }

        /// <summary>S1 field</summary>
        public int S1 { get { return m_S1; } set { m_S1 = value; } }

        /// <summary>S2 field</summary>
        public int S2 { get { return m_S2; } set { m_S2 = value; } }

        /// <summary>FEF signal type</summary>
        public Dvbt2FefSignal Signal { get { return m_Signal; } }

        /// <summary>FEF length</summary>
        public int Length { get { return m_Length; } set { m_Length = value; } }

        /// <summary>FEF interval</summary>
        public int Interval { get { return m_Interval; } set { m_Interval = value; } }
        #endregion

        #region "Constructors"

        /// <summary>Constructor</summary>
        /// <param name="enable">Enable FEF's</param>
        /// <param name="fefType">FEF type</param>
        /// <param name="s1">S1 field</param>
        /// <param name="s2">S2 field</param>
        /// <param name="signal">FEF signal type</param>
        /// <param name="length">FEF length</param>
        /// <param name="interval">FEF interval</param>
        public Dvbt2FefType(
            [MarshalAs(UnmanagedType.U1)] bool enable,
            int fefType,
            int s1,
            int s2,
            Dvbt2FefSignal signal,
            int length,
            int interval)
        {
            // Every FEF setting is stored even when enable is false. Nothing here clears type, S1,
            // S2, length or interval for a disabled FEF.
            m_Enable = enable;
            m_FefType = fefType;
            m_S1 = s1;
            m_S2 = s2;
            // Signal is the one FEF member without a setter, so only this constructor can give it
            // a value other than its default.
            m_Signal = signal;
            m_Length = length;
            m_Interval = interval;
        }
        #endregion

        #region "Private fields"

        /// <summary>
        /// m_Enable and the other int fields have setters, so FEFs can be switched on or off later
        /// without rebuilding the struct, while keeping the stored length and interval.
        /// </summary>
        private bool m_Enable;
        private int m_FefType;
        private int m_S1;
        private int m_S2;
        private Dvbt2FefSignal m_Signal;
        private int m_Length;
        private int m_Interval;
        #endregion
    }
    #endregion
}
