using GarleRio.Mux.CommonTypes;
using System;

namespace TableAssembler
{
    /// <summary>BAT assembler instructions.</summary>
    public struct BatTableAsmInstrType : TableAsmAndGenType
    {
        #region Public fields

        /// <summary>BAT sub-table instructions.</summary>
        public BatSubTableAsmInstrType[] m_gBatSubTableAsmInstrs;

        #endregion

        #region Construction

        /// <summary>Constructor.</summary>
        /// <param name="gBatSubTableAsmInstrs">BAT sub-table instructions.</param>
        public BatTableAsmInstrType(BatSubTableAsmInstrType[] gBatSubTableAsmInstrs)
        {
            m_gBatSubTableAsmInstrs = gBatSubTableAsmInstrs;
        }

        #endregion
    }

    /// <summary>Service identifier and service type parameter pair.</summary>
    public struct SvcParType
    {
        #region Private fields

        private SvcIdType m_SvcId;

        private SvcTypeType m_SvcType;

        #endregion

        #region Public properties

        /// <summary>Service identifier</summary>
        public SvcIdType SvcId
        {
            get { return m_SvcId; }
            set { m_SvcId = value; }
        }

        /// <summary>Service Type</summary>
        public SvcTypeType SvcType
        {
            get { return m_SvcType; }
            set { m_SvcType = value; }
        }

        #endregion

        /// <summary> Construction</summary>
        /// <param name="svcId"> Service ID </param>
        /// <param name="svcType"> Service type </param>
        public SvcParType(SvcIdType svcId, SvcTypeType svcType)
        {
            // Save service identifier
            this.m_SvcId = svcId;
            // Save service type
            this.m_SvcType = svcType;
        }
    }

    /// <summary>BAT sub table assembler instructions from scratch.</summary>
    public struct BatSubTableFromScratchType : BatSubTableAsmInstrType
    {
        #region Public fields

        /// <summary>Bouquet identifier.</summary>
        public BouquetIdType m_BouquetId;

        /// <summary>BAT 1st loop descriptors.</summary>
        public ValueType[] m_gBat1LoopDescrs;

        /// <summary>Native BAT TS descriptions.</summary>
        public ValueType[] m_gNativeBatTsDescriptions;

        /// <summary>Foreign BAT TS descriptions.</summary>
        public ValueType[] m_gForeignBatTsDescriptions;

        #endregion

        #region Construction

        /// <summary>Constructor.</summary>
        /// <param name="BouquetId">Bouquet identifier.</param>
        /// <param name="gBat1LoopDescrs">BAT 1st loop descriptors.</param>
        /// <param name="gNativeBatTsDescriptions">Native BAT TS descriptions.</param>
        /// <param name="gForeignBatTsDescriptions">Foreign BAT TS descriptions.</param>
        public BatSubTableFromScratchType(
            BouquetIdType BouquetId,
            ValueType[] gBat1LoopDescrs,
            ValueType[] gNativeBatTsDescriptions,
            ValueType[] gForeignBatTsDescriptions)
        {
            m_BouquetId = BouquetId;
            m_gBat1LoopDescrs = gBat1LoopDescrs;
            m_gNativeBatTsDescriptions = gNativeBatTsDescriptions;
            m_gForeignBatTsDescriptions = gForeignBatTsDescriptions;
        }
        #endregion
    }

    /// <summary>BAT foreign TS description.</summary>
    public struct ForeignBatTsDescriptionType
    {
        #region Public fields

        /// <summary>Original network identifier.</summary>
        public NwIdType m_OnwId;

        /// <summary>TS identifier.</summary>
        public TsIdType m_TsId;

        /// <summary>Array of service parameters.</summary>
        public SvcParType[] m_gSvcPars;

        /// <summary>Array of new 2nd loop descriptors.</summary>
        public ValueType[] m_gNewTsDescrs;

        #endregion

        #region Construction

        /// <summary>Constructor.</summary>
        /// <param name="OnwId">Original network identifier.</param>
        /// <param name="TsId">TS identifier.</param>
        /// <param name="gSvcPars">Array of service parameters.</param>
        /// <param name="gNewTsDescrs">Array of new 2nd loop descriptors.</param>
        public ForeignBatTsDescriptionType(
            NwIdType OnwId,
            TsIdType TsId,
            SvcParType[] gSvcPars,
            ValueType[] gNewTsDescrs)
        {
            m_OnwId = OnwId;
            m_TsId = TsId;
            m_gSvcPars = gSvcPars;
            m_gNewTsDescrs = gNewTsDescrs;
        }

        #endregion
    }

    /// <summary>BAT native TS description.</summary>
    public struct NativeBatTsDescriptionType
    {
        #region Public fields

        /// <summary>TS selector.</summary>
        public TsSelType m_gTsSel;

        /// <summary>Service selectors.</summary>
        public SvcSelType[] m_gSvcSels;

        /// <summary>Array of new 2nd loop descriptors.</summary>
        public ValueType[] m_gNewTsDescrs;

        #endregion

        #region Construction

        /// <summary>Constructor.</summary>
        /// <param name="gTsSel">TS selector.</param>
        /// <param name="gSvcSels">Service selectors.</param>
        /// <param name="gNewTsDescrs">Array of new 2nd loop descriptors.</param>
        public NativeBatTsDescriptionType(
            TsSelType gTsSel,
            SvcSelType[] gSvcSels,
            ValueType[] gNewTsDescrs)
        {
            m_gTsSel = gTsSel;
            m_gSvcSels = gSvcSels;
            m_gNewTsDescrs = gNewTsDescrs;
        }

        #endregion
    }

}
