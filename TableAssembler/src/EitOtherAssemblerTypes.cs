using GarleRio.Mux.CommonTypes;

namespace TableAssembler
{
    #region Structs

    /// <summary> EIT Other assembler instructions</summary>
    public struct EitOtherTableAsmInstrType : TableAsmAndGenType
    {
        #region Public fields

        /// <summary>EIT Other sub-table instructions.</summary>
        public EitOtherSubTableAsmInstrType[] m_gEitOtherSubTableAsmInstrs;

        /// <summary>Maximum number of segments to generate for an EIT schedule subtable</summary>
        public int m_iMaxNrSegments;

        /// <summary>Filter present/following events.</summary>
        public bool m_bFilterPfEvents;
        #endregion

        #region Construction

        /// <summary>Constructor.</summary>
        /// <param name="gEitOtherSubTableAsmInstrs">EIT Other sub-table instructions.</param>
        /// <param name="iMaxNrSegments">Maximum number of segments to generate for an EIT schedule subtable</param>
        /// <param name="bFilterPfEvents">Filter present/following events.</param>
        public EitOtherTableAsmInstrType(
            EitOtherSubTableAsmInstrType[] gEitOtherSubTableAsmInstrs,
            int iMaxNrSegments,
            bool bFilterPfEvents)
        {
            m_gEitOtherSubTableAsmInstrs = gEitOtherSubTableAsmInstrs;
            m_iMaxNrSegments = iMaxNrSegments;
            m_bFilterPfEvents = bFilterPfEvents;
        }
        #endregion
    }

    /// <summary> EIT Other sub assembler instructions from EIT Actual</summary>
    public struct EitOtherSubTableFromEitActualType : EitOtherSubTableAsmInstrType
    {
        #region Public fields

        /// <summary>TS selector for input and output MC</summary>
        public TsSelType m_gTsInOutSel;

        /// <summary>Maximum number of segments to generate for an EIT schedule subtable</summary>
        public int m_iMaxNrSegments;
        #endregion

        #region Construction

        /// <summary> Constructor EitOtherSubTableFromEitActual</summary>
        /// <param name="gTsInOutSel"> TS selector for input and output MC </param>
        /// <param name="iMaxNrSegments"> 
        /// Maximum number of segments to generate for an EIT schedule subtable 
        /// </param>
        public EitOtherSubTableFromEitActualType(
            TsSelType gTsInOutSel,
            int iMaxNrSegments)
        {
            m_gTsInOutSel = gTsInOutSel;
            m_iMaxNrSegments = iMaxNrSegments;
        }
        #endregion
    }

    /// <summary> EIT Other sub assembler instructions from EIT Other</summary>
    public struct EitOtherSubTableFromEitOtherType : EitOtherSubTableAsmInstrType
    {
        #region Public fields

        /// <summary>TS selector for input MC</summary>
        public TsSelType m_gTsInSel;

        /// <summary>Selection information for a subset of TSs in EIT</summary>
        public TsSubsetSelType m_TsEitSubset;

        /// <summary>Maximum number of segments to generate for an EIT schedule subtable</summary>
        public int m_iMaxNrSegments;
        #endregion

        #region Construction

        /// <summary> Constructor EitOtherSubTableFromEitOther </summary>
        /// <param name="gTsInSel">TS selector for input MC</param>
        /// <param name="TsEitSubset">TS selector on subset of TS in EIT</param>
        /// <param name="iMaxNrSegments">Maximum number of segments to generate for an EIT schedule subtable</param>
        public EitOtherSubTableFromEitOtherType(
            TsSelType gTsInSel,
            TsSubsetSelType TsEitSubset,
            int iMaxNrSegments)
        {
            m_gTsInSel = gTsInSel;
            m_TsEitSubset = TsEitSubset;
            m_iMaxNrSegments = iMaxNrSegments;
        }
        #endregion
    }

    /// <summary> EIT Other Sub assembler instructions from scratch</summary>
    public struct EitOtherSubTableFromScratchType : EitOtherSubTableAsmInstrType
    {
        #region Public fields

        /// <summary>Original network identifier.</summary>
        public NwIdType m_OnwId;

        /// <summary>TS identifier.</summary>
        public TsIdType m_TsId;

        /// <summary>Service identifier</summary>
        public SvcIdType m_SvcId;

        /// <summary>EventDescription.</summary>
        public System.ValueType[] m_gEventDescriptions;
        #endregion

        #region Construction

        /// <summary>Constructor.</summary>
        /// <param name="OnwId">Original network identifier.</param>
        /// <param name="TsId">TS identifier.</param>
        /// <param name="SvcId">Service identifier</param>
        /// <param name="gEventDescriptions">Array of EventDescriptions</param>
        public EitOtherSubTableFromScratchType(
            NwIdType OnwId,
            TsIdType TsId,
            SvcIdType SvcId,
            System.ValueType[] gEventDescriptions)
        {
            m_OnwId = OnwId;
            m_TsId = TsId;
            m_SvcId = SvcId;
            m_gEventDescriptions = gEventDescriptions;
        }
        #endregion
    }
    #endregion
}
