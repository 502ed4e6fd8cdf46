/*
 * Groups DVB-C2 parameters into plain value types: general channel settings, PLP settings, and a
 * data-slice record that nests one PLP, all combined in Dvbc2Pars. Each type keeps private fields
 * behind get/set properties, and a constructor fills every field in one call. Because these are
 * structs, every assignment, argument and property read yields a copy, so a change made to a copy
 * is lost unless the whole value is assigned back to its owner.
 */
using System;
using System.Runtime.InteropServices;

namespace ITsOut00
{
    #region structures

    /// <summary>
    /// General channel settings. A default instance, made without the constructor, holds zero in
    /// every int, false in ReservedTone and the zero value of each enum.
    /// </summary>
    public struct Dvbc2GeneralType
    {
        private Dvbc2Bandwidth m_Bandwidth;
        private int m_C2Bandwidth;
        private int m_StartFrequency;
        private Dvbc2GuardInterval m_GuardInterval;
        private bool m_ReservedTone;
        private Dvbc2L1TiMode m_L1TiMode;
        private int m_NetworkId;
        private int m_C2SystemId;


        #region Properties

        public Dvbc2Bandwidth Bandwidth { get { return m_Bandwidth; } set { m_Bandwidth = value; } }
        public int C2Bandwidth { get { return m_C2Bandwidth; } set { m_C2Bandwidth = value; } }
        public int StartFrequency { get { return m_StartFrequency; } set { m_StartFrequency = value; } }
        public Dvbc2GuardInterval GuardInterval { get { return m_GuardInterval; } set { m_GuardInterval = value; } }
        /// <summary>
        /// These MarshalAs attributes bind only the accessor's return value and parameter, passed
        /// as one byte in interop calls; they do not change how the m_ReservedTone field is laid
        /// out if the whole struct is marshaled.
        /// </summary>
        public bool ReservedTone { [return: MarshalAs(UnmanagedType.U1)] get { return m_ReservedTone; } [param: MarshalAs(UnmanagedType.U1)] set { m_ReservedTone = value; } }
        public Dvbc2L1TiMode L1TiMode { get { return m_L1TiMode; } set { m_L1TiMode = value; } }
        public int NetworkId { get { return m_NetworkId; } set { m_NetworkId = value; } }
        public int C2SystemId { get { return m_C2SystemId; } set { m_C2SystemId = value; } }

        #endregion Properties


        #region Constructors

        /// <summary>
        /// Sets all eight fields from the arguments in order, with no range checks; a field added
        /// to the struct is not set here until an assignment is added.
        /// </summary>
        public Dvbc2GeneralType(Dvbc2Bandwidth bandwidth, int c2Bandwidth, int startFrequency, Dvbc2GuardInterval guardInterval, [MarshalAs(UnmanagedType.U1)] bool reservedTone, Dvbc2L1TiMode l1TiMode, int networkId, int c2SystemId)
        {
            m_Bandwidth = bandwidth;
            m_C2Bandwidth = c2Bandwidth;
            m_StartFrequency = startFrequency;
            m_GuardInterval = guardInterval;
            m_ReservedTone = reservedTone;
            m_L1TiMode = l1TiMode;
            m_NetworkId = networkId;
            m_C2SystemId = c2SystemId;
        }
        #endregion Constructors


    }

    /// <summary>
    /// Settings for one PLP. Issy, Hem and Npd use the same one-byte accessor marshaling, and
    /// IssyBufs, HeaderCounter and TsRate are stored exactly as given.
    /// </summary>
    public struct Dvbc2PlpParsType
    {
        private Dvbc2PlpModulation m_Modulation;
        private Dvbc2PlpCodeRate m_CodeRate;
        private Dvbc2PlpFec m_Fec;
        private bool m_Issy;
        private int m_IssyBufs;
        private bool m_Hem;
        private bool m_Npd;
        private int m_HeaderCounter;
        private int m_TsRate;


        #region Properties

        public Dvbc2PlpModulation Modulation { get { return m_Modulation; } set { m_Modulation = value; } }
        public Dvbc2PlpCodeRate CodeRate { get { return m_CodeRate; } set { m_CodeRate = value; } }
        public Dvbc2PlpFec Fec { get { return m_Fec; } set { m_Fec = value; } }
        public bool Issy { [return: MarshalAs(UnmanagedType.U1)] get { return m_Issy; } [param: MarshalAs(UnmanagedType.U1)] set { m_Issy = value; } }
        public int IssyBufs { get { return m_IssyBufs; } set { m_IssyBufs = value; } }
        public bool Hem { [return: MarshalAs(UnmanagedType.U1)] get { return m_Hem; } [param: MarshalAs(UnmanagedType.U1)] set { m_Hem = value; } }
        public bool Npd { [return: MarshalAs(UnmanagedType.U1)] get { return m_Npd; } [param: MarshalAs(UnmanagedType.U1)] set { m_Npd = value; } }
        public int HeaderCounter { get { return m_HeaderCounter; } set { m_HeaderCounter = value; } }
        public int TsRate { get { return m_TsRate; } set { m_TsRate = value; } }

        #endregion Properties


        #region Constructors

        public Dvbc2PlpParsType(Dvbc2PlpModulation modulation, Dvbc2PlpCodeRate codeRate, Dvbc2PlpFec fec, [MarshalAs(UnmanagedType.U1)] bool issy, int issyBufs, [MarshalAs(UnmanagedType.U1)] bool hem, [MarshalAs(UnmanagedType.U1)] bool npd, int headerCounter, int tsRate)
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
        }

        #endregion Constructors

    }

    /// <summary>
    /// Plp0 is a public field, unlike the other members, so on a local variable dslice.Plp0.TsRate
    /// = 5 edits the slice in place, while the same write through the DSlice0 property of Dvbc2Pars
    /// does not compile because that property returns a copy.
    /// </summary>
    public struct Dvbc2DSliceParsType
    {
        private Dvbc2DSliceType m_Type;
        private int m_TunePosition;
        private int m_OffsetLeft;
        private int m_OffsetRight;
        private Dvbc2DSliceFecHdr m_FecHdr;
        private Dvbc2DSliceTiDepth m_TiDepth;

        /// PLP0 parameters
        public Dvbc2PlpParsType Plp0;


        #region Properties

        public Dvbc2DSliceType Type { get { return m_Type; } set { m_Type = value; } }
        public int TunePosition { get { return m_TunePosition; } set { m_TunePosition = value; } }
        public int OffsetLeft { get { return m_OffsetLeft; } set { m_OffsetLeft = value; } }
        public int OffsetRight { get { return m_OffsetRight; } set { m_OffsetRight = value; } }
        public Dvbc2DSliceFecHdr FecHdr { get { return m_FecHdr; } set { m_FecHdr = value; } }
        public Dvbc2DSliceTiDepth TiDepth { get { return m_TiDepth; } set { m_TiDepth = value; } }

        #endregion Properties


        #region Constructors

        public Dvbc2DSliceParsType(Dvbc2DSliceType type, int tunePosition, int offsetLeft, int offsetRight, Dvbc2DSliceFecHdr fecHdr, Dvbc2DSliceTiDepth tiDepth, Dvbc2PlpParsType plp0)
        {
            m_Type = type;
            m_TunePosition = tunePosition;
            m_OffsetLeft = offsetLeft;
            m_OffsetRight = offsetRight;
            m_FecHdr = fecHdr;
            m_TiDepth = tiDepth;
            Plp0 = plp0;
        }
        #endregion Constructors


    }

    /// <summary>
    /// Top-level set of one general block and one data slice. To change a nested value, read
    /// General or DSlice0 into a local, edit it, then assign it back; pars.General.NetworkId = 1 is
    /// rejected by the compiler.
    /// </summary>
    public struct Dvbc2Pars
    {
        private Dvbc2GeneralType m_General;
        private Dvbc2DSliceParsType m_DSlice0;


        #region Properties

        public Dvbc2GeneralType General { get { return m_General; } set { m_General = value; } }
        public Dvbc2DSliceParsType DSlice0 { get { return m_DSlice0; } set { m_DSlice0 = value; } }

        #endregion Properties


        #region Constructors

        /// <summary>
        /// Each argument arrives as a copy and is copied again through a temporary into its field,
        /// so the result equals direct assignment and later edits to the caller's variables do not
        /// reach this instance.
        /// </summary>
        public Dvbc2Pars(Dvbc2GeneralType general, Dvbc2DSliceParsType dslice0)
        {
            Dvbc2GeneralType
                tmpGeneral;

            Dvbc2DSliceParsType
                tmpDSlice0;

            tmpGeneral = general;
            m_General = tmpGeneral;
            tmpDSlice0 = dslice0;
            m_DSlice0 = tmpDSlice0;
        }
        #endregion Constructors


    }

    #endregion structures

}
