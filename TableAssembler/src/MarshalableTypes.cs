/*
 * Declares plain value types that carry assembly instructions and raw table data between
 * components; each constructor only copies its arguments into public fields. Types that implement
 * TableAsmAndGenType or SdtOtherSubTableAsmInstrType are boxed when stored as those interfaces.
 * Consumers then tell the variants apart with type tests, as CCustomAssembler does with its
 * instruction argument.
 */
using System;

using GarleRio.Mux.CommonTypes;

namespace TableAssembler
{
    #region RawData types

    /// <summary>
    /// Holds the sections of one subtable. CCustomAssembler casts each entry of m_gRawTableData to
    /// this type and passes m_gRawSubTableData to CExtTableAssembler, which expects each payload
    /// without its 3-byte section header.
    /// </summary>
    public struct RawSubTableDataType
    {
        public RawSectionDataType[] m_gRawSubTableData;

        public RawSubTableDataType(RawSectionDataType[] gRawSubTableData)
        {
            m_gRawSubTableData = gRawSubTableData;
        }
    }

    #endregion

    #region SdtOther types

    public struct SdtActualTableFromSdtOtherType : TableAsmAndGenType
    {
        public TsSelType m_gTsInSel;
        public TsSelType m_gTsSdtSel;

        public SdtActualTableFromSdtOtherType(TsSelType gTsInSel, TsSelType gTsSdtSel)
        {
            m_gTsInSel = gTsInSel;
            m_gTsSdtSel = gTsSdtSel;
        }
    }
    
    public struct SdtOtherTableAsmInstrType : TableAsmAndGenType
    {
        /// <summary>
        /// Holds one instruction per subtable; one array can mix any of the three
        /// SdtOtherSubTableAsmInstrType structs below.
        /// </summary>
        public SdtOtherSubTableAsmInstrType[] m_gSdtOtherSubTableAsmInstrs;

        public SdtOtherTableAsmInstrType(SdtOtherSubTableAsmInstrType[] gSdtOtherSubTableAsmInstrs)
        {
            m_gSdtOtherSubTableAsmInstrs = gSdtOtherSubTableAsmInstrs;
        }
    }

    public struct SdtOtherSubTableFromSdtActualType : SdtOtherSubTableAsmInstrType
    {
        public TsSelType m_gTsInOutSel;

        public SdtOtherSubTableFromSdtActualType(TsSelType gTsInOutSel)
        {
            m_gTsInOutSel = gTsInOutSel;
        }
    }

    public struct SdtOtherSubTableFromSdtOtherType : SdtOtherSubTableAsmInstrType
    {
        public TsSelType m_gTsInSel;
        public TsSubsetSelType m_TsSdtSubset;

        public SdtOtherSubTableFromSdtOtherType(TsSelType gTsInSel, TsSubsetSelType TsSdtSubset)
        {
            m_gTsInSel = gTsInSel;
            m_TsSdtSubset = TsSdtSubset;
        }
    }

    public struct SdtOtherSubTableFromScratchType : SdtOtherSubTableAsmInstrType
    {
        public NwIdType m_OnwId;
        public TsIdType m_TsId;
        /// <summary>
        /// The elements are boxed structs; this declaration does not fix their concrete type.
        /// </summary>
        public ValueType[] m_gSvcDescriptions;

        public SdtOtherSubTableFromScratchType(NwIdType OnwId, TsIdType TsId, ValueType[] gSvcDescriptions)
        {
            m_OnwId = OnwId;
            m_TsId = TsId;
            m_gSvcDescriptions = gSvcDescriptions;
        }
    }

    public struct SvcDescriptionType
    {
        public SvcIdType m_SvcId;
        public FlagType m_EitSchedFlag;
        public FlagType m_EitPfFlag;
        public RunningStatusType m_RunningStatus;
        public FlagType m_FreeCaMode;
        public ValueType[] m_gSvcDescrs;

        public SvcDescriptionType(SvcIdType SvcId, FlagType EitSchedFlag, FlagType EitPfFlag, RunningStatusType RunningStatus, FlagType FreeCaMode, ValueType[] gSvcDescrs)
        {
            m_SvcId = SvcId;
            m_EitSchedFlag = EitSchedFlag;
            m_EitPfFlag = EitPfFlag;
            m_RunningStatus = RunningStatus;
            m_FreeCaMode = FreeCaMode;
            m_gSvcDescrs = gSvcDescrs;
        }
    }

    #endregion
}
