using GarleRio.Mux.CommonTypes;
using System;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>Assembly structure for a NIT-Actual table with predefined NIT-actual table</summary>
    [Serializable]
    public struct NitActualFromNitActualType : NitActualSubtableAssemblyType
    {
        private TsSelType m_NitActualTsSel;

        /// <summary><c>TsSel</c> predifined NIT-actual table</summary>
        public TsSelType NitActualTsSel { get { return m_NitActualTsSel; } set { m_NitActualTsSel = value; } }

        /// <summary>Constructor</summary>
        /// <param name="tsInSel"><c>TsSel</c> predifined NIT-actual table</param>
        public NitActualFromNitActualType(TsSelType tsInSel) { m_NitActualTsSel = tsInSel; }
    }
}
