using System;
using GarleRio.Mux.CommonTypes;

namespace TableAssembler
{
    /// <summary>
    /// Assemble and generate NIT Actual from NIT Other
    /// </summary>
    public struct NitActualTableFromNitOtherType : TableAsmAndGenType
    {
        /// <summary>
        /// Select which input TS look for a NIT Other in
        /// </summary>
        public TsSelType m_gTsInSel;
        /// <summary>
        /// Specify which NIT Other to look for
        /// </summary>
        public NwSelType m_gNwSel;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="gTsInSel">Which TS to look for NIT Other in</param>
        /// <param name="gNwSel">Which NIT Other to use</param>
        public NitActualTableFromNitOtherType(TsSelType gTsInSel, NwSelType gNwSel)
        {
            m_gTsInSel = gTsInSel;
            m_gNwSel = gNwSel;
        }
    }

    /// <summary>
    /// Assemble and generate NIT Actual from user specified information
    /// </summary>
    public struct NitActualTableFromScratchType : TableAsmAndGenType
    {
        /// <summary>
        /// Specify descriptors in the first loop of the NIT Actual table
        /// </summary>
        public ValueType[] m_gNit1LoopDescrs;
        /// <summary>
        /// Specify descriptors in the foreign TS descriptions loop
        /// </summary>
        public ValueType[] m_gNitForeignTsDescriptions;
        /// <summary>
        /// Specify descriptors in the native TS descriptions loop
        /// </summary>
        public ValueType[] m_gNitNativeTsDescriptions;
        /// <summary>
        /// Specify if the service lists descriptor should be generated
        /// automatically or not 
        /// </summary>
        public bool m_bAutoGenerateSvcList;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="gNit1LoopDescrs">Descriptors in the first loop of the NIT Actual table</param>
        /// <param name="gNitForeignTsDescriptions">Descriptors in the foreign TS descriptions loop</param>
        /// <param name="gNitNativeTsDescriptions">Descriptors in the native TS descriptions loop</param>
        /// <param name="bAutoGenerateSvcList">Specify if the service lists descriptor should be generated automatically or not</param>
        public NitActualTableFromScratchType(
            ValueType[] gNit1LoopDescrs,
            ValueType[] gNitForeignTsDescriptions,
            ValueType[] gNitNativeTsDescriptions,
            bool bAutoGenerateSvcList)
        {
            m_gNit1LoopDescrs = gNit1LoopDescrs;
            m_gNitForeignTsDescriptions = gNitForeignTsDescriptions;
            m_gNitNativeTsDescriptions = gNitNativeTsDescriptions;
            m_bAutoGenerateSvcList = bAutoGenerateSvcList;
        }
    }

    /// <summary>
    /// Assemble NIT Actual from another NIT Actual
    /// assembly and generation type
    /// </summary>
    public struct NitActualTableFromNitActual : TableAsmAndGenType
    {
        /// <summary>
        /// Select which input TS should contain the NIT Actual.
        /// </summary>
        public TsSelType m_gTsInSel;
        /// <summary>
        /// Specify if any compositional descriptors should be 
        /// added to the first loop of the NIT Actual table
        /// </summary>
        public ValueType m_gNit1LoopDescrComp;
        /// <summary>
        /// Subset selection type for NIT Other
        /// </summary>
        public TsSubsetSelType m_TsSubsetSelection;
        /// <summary>
        /// Specify if any compositional descriptors should be added
        /// to the descriptor loops in the NIT Actual table
        /// </summary>
        public ValueType[] m_gNit2LoopAdaptations;
        /// <summary>
        /// Specify descriptors in the foreign TS descriptions loop
        /// </summary>
        public ValueType[] m_gNitForeignTsDescriptions;
        /// <summary>
        /// Specify descriptors in the native TS descriptions loop
        /// </summary>
        public ValueType[] m_gNitNativeTsDescriptions;
        /// <summary>
        /// Specify if the service lists descriptor should be generated
        /// automatically or not 
        /// </summary>
        public bool m_bAutoGenerateSvcList;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="gTsInSel">Selection type for input TS</param>
        /// <param name="gNit1LoopDescrComp">Composition type descriptors in NIT Actual first descriptor loop</param>
        /// <param name="TsSubsetSelection">Subset selection type for NIT Other</param>
        /// <param name="gNit2LoopAdaptations">Compositional descriptors in NIT Actual second descriptor loop</param>
        /// <param name="gNitForeignTsDescriptions">Descriptors in the foreign TS descriptions loop</param>
        /// <param name="gNitNativeTsDescriptions">Descriptors in the native TS descriptions loop</param>
        /// <param name="bAutoGenerateSvcList">Specify if the service lists descriptor should be generated automatically or not</param>
        public NitActualTableFromNitActual(
            TsSelType gTsInSel,
            ValueType gNit1LoopDescrComp,
            TsSubsetSelType TsSubsetSelection,
            ValueType[] gNit2LoopAdaptations,
            ValueType[] gNitForeignTsDescriptions,
            ValueType[] gNitNativeTsDescriptions,
            bool bAutoGenerateSvcList)
        {
            m_gTsInSel = gTsInSel;
            m_gNit1LoopDescrComp = gNit1LoopDescrComp;
            m_TsSubsetSelection = TsSubsetSelection;
            m_gNit2LoopAdaptations = gNit2LoopAdaptations;
            m_gNitForeignTsDescriptions = gNitForeignTsDescriptions;
            m_gNitNativeTsDescriptions = gNitNativeTsDescriptions;
            m_bAutoGenerateSvcList = bAutoGenerateSvcList;
        }
    }
}
