using System;
using System.Linq;
using GarleRio.Mux.CommonTypes;

namespace TableAssembler
{
    public struct NitOtherTableAsmInstrType : TableAsmAndGenType
    {
        // * Table constituents (i.e, per SubTable); the 2-loop
        public NitOtherSubTableAsmInstrType[] m_gNitOtherSubTableAsmInstrs;

        public NitOtherTableAsmInstrType(NitOtherSubTableAsmInstrType[]gNitOtherSubTableAsmInstrs)
        {
            m_gNitOtherSubTableAsmInstrs = gNitOtherSubTableAsmInstrs;
        }
    }

    public struct NitOtherSubTableFromNitActualType : NitOtherSubTableAsmInstrType
    {
        public TsSelType m_gTsInOutSel; // Both Ts's that are being referenced (ActNwOnwId, Ts); should be owned by the same NW

        public NitOtherSubTableFromNitActualType(TsSelType gTsInOutSel)
        {
            this.m_gTsInOutSel = gTsInOutSel;
        }
    }

    public struct NitOtherSubTableFromNitOtherType : NitOtherSubTableAsmInstrType
    {
        public TsSelType m_gTsInSel; // Table source
        public NwSubsetSelType m_NwSubset; // NW subset to be filtered from the source (i.e. on basis of NW id)

        public NitOtherSubTableFromNitOtherType(TsSelType gTsInSel, NwSubsetSelType NwSubset)
        {
            this.m_gTsInSel = gTsInSel;
            this.m_NwSubset = NwSubset;
        }
    }

    public struct NitOtherSubTableFromScratchType : NitOtherSubTableAsmInstrType
    {
        public NwIdType m_NwId; // Network id

        // -- 1-Loop (Network descriptions) -- \\
        public ValueType[] m_gNit1LoopDescrs;

        // -- 2-Loop (TS loops) -- \\
        public ValueType[] m_gNitForeignTsDescriptions;

        public NitOtherSubTableFromScratchType(NwIdType NwId, ValueType[] gNit1LoopDescrs, ValueType[] gNitForeignTsDescriptions)
        {
            this.m_NwId = NwId;
            this.m_gNit1LoopDescrs = gNit1LoopDescrs;
            this.m_gNitForeignTsDescriptions = gNitForeignTsDescriptions;
        }
    }

    public struct ForeignNitTsDescriptionType
    {
        public NwIdType m_OnwId;
        public TsIdType m_TsId;
        public ValueType[] m_gNewTsDescrs; // Instances of NitTsDescrType

        public ForeignNitTsDescriptionType(NwIdType OnwId, TsIdType TsId, ValueType[] gNewTsDescrs)
        {
            this.m_OnwId = OnwId;
            this.m_TsId = TsId;
            this.m_gNewTsDescrs = gNewTsDescrs;
        }
    }

    public struct NativeNitTsDescriptionType
    {
        public TsSelType m_gTsSel; // Target Ts (to be updated)
        public ValueType[] m_gNewTsDescrs; // Instances of NitTsDescrType

        public NativeNitTsDescriptionType(TsSelType gTsSel, ValueType[] gNewTsDescrs)
        {
            this.m_gTsSel = gTsSel;
            this.m_gNewTsDescrs = gNewTsDescrs;
        }
    }

    public struct DescrCompositionType
    {
        public DescrSubsetSelType m_DescrSubsetSel; // Instances from descriptor ref list that will be used
        public ValueType[] m_gNewDescrs; // Instances of descriptor types

        public DescrCompositionType(DescrSubsetSelType DescrSubsetSel, ValueType[] gNewDescrs)
        {
            this.m_DescrSubsetSel = DescrSubsetSel;
            this.m_gNewDescrs = gNewDescrs;
        }
    }

    public struct Nit2LoopAdaptationsType
    {
        public TsSelType m_gTsSel; // Ts's to be updated
        public NwIdType m_NewOnwId;
        public TsIdType m_NewTsId;
        public ValueType m_gNit2LoopComposition; // Instances of Nit2LoopPartType

        public Nit2LoopAdaptationsType(TsSelType gTsSel, NwIdType NewOnwId, TsIdType NewTsId, ValueType gNit2LoopComposition)
        {
            this.m_gTsSel = gTsSel;
            this.m_NewOnwId = NewOnwId;
            this.m_NewTsId = NewTsId;
            this.m_gNit2LoopComposition = gNit2LoopComposition;
        }
    }
}
