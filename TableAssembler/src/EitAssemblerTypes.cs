using System;
using GarleRio.Mux.CommonTypes;

namespace TableAssembler
{
    /// <summary> EIT Actual assembler instructions </summary>
    public struct EitActualTableAsmInstrType : TableAsmAndGenType
    {
        #region Public fields

        /// <summary>EIT Actual sub-table instructions.</summary>
        public EitActualSubTableAsmInstrType[] m_gEitActualSubTableAsmInstrs;

        /// <summary>Default EIT sub-table.</summary>
        public DefaultEitSubtable m_eDefaultSubtable;

        /// <summary>Maximum number of segments to generate for an EIT schedule subtable</summary>
        public int m_iMaxNrSegments;

        /// <summary>Filter present/following events.</summary>
        public bool m_bFilterPfEvents;
        #endregion

        #region Construction

        /// <summary>Constructor.</summary>
        /// <param name="gEitActualSubTableAsmInstrs">EIT Actual sub-table instructions.</param>
        /// <param name="eDefaultSubtable">Default EIT sub-table.</param>
        /// <param name="iMaxNrSegments">Maximum number of segments to generate for an EIT schedule subtable</param>
        /// <param name="bFilterPfEvents">Filter present/following events.</param>
        public EitActualTableAsmInstrType(
            EitActualSubTableAsmInstrType[] gEitActualSubTableAsmInstrs,
            DefaultEitSubtable eDefaultSubtable,
            int iMaxNrSegments,
            bool bFilterPfEvents)
        {
            m_gEitActualSubTableAsmInstrs = gEitActualSubTableAsmInstrs;
            m_eDefaultSubtable = eDefaultSubtable;
            m_iMaxNrSegments = iMaxNrSegments;
            m_bFilterPfEvents = bFilterPfEvents;
        }
        #endregion
    }

    /// <summary> EIT Actual sub table from another EIT </summary>
    public struct EitActualSubTableFromEitOtherType : EitActualSubTableAsmInstrType
    {
        #region Public fields

        /// <summary>TS selector for input MC</summary>
        public TsSelType m_gTsInSel;

        /// <summary>TS selector for EIT table in input MC</summary>
        public TsSelType m_gTsEitSel;
        #endregion

        #region Construction

        /// <summary> Constructor EitActualSubTableFromEitOtherType </summary>
        /// <param name="gTsInSel"> TS selector for input MC </param>
        /// <param name="gTsEitSel"> TS selector for EIT table in input MC </param>
        public EitActualSubTableFromEitOtherType(TsSelType gTsInSel, TsSelType gTsEitSel)
        {
            m_gTsInSel = gTsInSel;
            m_gTsEitSel = gTsEitSel;
        }
        #endregion
    }

    #region Structs

    /// <summary> EIT Actual sub assembler instructions from composition file </summary>
    public struct EitActualSubTableFromCompositionType : EitActualSubTableAsmInstrType
    {
        #region Public fields

        /// <summary>Service selector.</summary>
        public SvcSelType m_gSvcSel;
        #endregion

        #region Construction

        /// <summary> Constructor EitActualSubTableFromComposition </summary>
        /// <param name="gSvcSel"> Service selector </param>
        public EitActualSubTableFromCompositionType(SvcSelType gSvcSel)
        {
            m_gSvcSel = gSvcSel;
        }
        #endregion
    }

    /// <summary> EIT Actual sub assembler instructions from scratch </summary>
    public struct EitActualSubTableFromScratchType : EitActualSubTableAsmInstrType
    {
        #region Public fields

        /// <summary>Service selector.</summary>
        public SvcSelType m_gSvcSel;

        /// <summary>EventDescription.</summary>
        public ValueType[] m_gEventDescriptions;
        #endregion

        #region Construction

        /// <summary>Constructor.</summary>
        /// <param name="gSvcSel">Service selector.</param>
        /// <param name="gEventDescriptions"> EventDescription </param>
        public EitActualSubTableFromScratchType(
            SvcSelType gSvcSel,
            ValueType[] gEventDescriptions)
        {
            m_gSvcSel = gSvcSel;
            m_gEventDescriptions = gEventDescriptions;
        }
        #endregion
    }
    #endregion
}
