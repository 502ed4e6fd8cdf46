using GarleRio.Mux.CommonTypes;
using System;

namespace TableAssembler
{
    /// <summary>TOT assembler instructions creating the table from scratch.</summary>
    public struct TotFromScratchType : TableAsmAndGenType
    {
        #region Public field

        /// <summary>Descriptors for new 2nd loop.</summary>
        public ValueType[] m_gNewTotLoopDescrs;
        #endregion

        #region Construction

        /// <summary>Constructor.</summary>
        /// <param name="gNewTotLoopDescrs">Descriptors for new 2nd loop.</param>
        public TotFromScratchType(ValueType[] gNewTotLoopDescrs)
        {
            m_gNewTotLoopDescrs = gNewTotLoopDescrs;
        }
        #endregion
    }

    /// <summary>TOT assembler instructions creating the table from another TOT.</summary>
    public struct TotFromTotType : TableAsmAndGenType
    {
        #region Public fields

        /// <summary>Selection of the other TOT.</summary>
        public TsSelType m_gTsSel;

        /// <summary>DescrSubsetSel.</summary>
        public DescrSubsetSelType m_DescrSubsetSel;

        /// <summary>Descriptors to add.</summary>
        public ValueType[] m_gNewTotLoopDescrs;
        #endregion

        #region Construction

        /// <summary>Constructor.</summary>
        /// <param name="gTsSel">Select which TOT from the input MC to use.</param>
        /// <param name="DescrSubsetSel">Subset selection.</param>
        /// <param name="gNewTotLoopDescrs">Descriptors to add.</param>
        public TotFromTotType(
            TsSelType gTsSel,
            DescrSubsetSelType DescrSubsetSel,
            ValueType[] gNewTotLoopDescrs)
        {
            m_gTsSel = gTsSel;
            m_DescrSubsetSel = DescrSubsetSel;
            m_gNewTotLoopDescrs = gNewTotLoopDescrs;
        }
        #endregion
    }

}
