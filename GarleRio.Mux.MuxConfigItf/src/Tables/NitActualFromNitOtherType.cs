using GarleRio.Mux.CommonTypes;
using System;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>Assembly structure for a NIT-Actual table with predefined NIT-other table</summary>
    [Serializable]
    public struct NitActualFromNitOtherType : NitActualSubtableAssemblyType
    {
        private TsSelType m_NitOtherTsSel;
        private NwSelType m_NitOtherNwIdSel;

        /// <summary><c>TsSel</c> predifined NIT-other table</summary>
        public TsSelType NitOtherTsSel { get { return m_NitOtherTsSel; } set { m_NitOtherTsSel = value; } }

        /// <summary>Network id selection predifined NIT-other table</summary>
        public NwSelType NitOtherNwIdSel { get { return m_NitOtherNwIdSel; } set { m_NitOtherNwIdSel = value; } }

        /// <summary>Constructor</summary>
        /// <param name="tsInSel"><c>TsSel</c> predifined NIT-other table</param>
        /// <param name="nwSel">Network id selection predifined NIT-other table</param>
        public NitActualFromNitOtherType(TsSelType tsInSel, NwSelType nwSel) { m_NitOtherTsSel = tsInSel; m_NitOtherNwIdSel = nwSel; }
    }
}
