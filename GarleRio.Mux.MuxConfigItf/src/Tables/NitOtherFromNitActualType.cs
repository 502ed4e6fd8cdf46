using GarleRio.Mux.CommonTypes;
using System;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>Assembly structure for a NIT-Other table with predefined NIT-actual table</summary>
    [Serializable]
    public struct NitOtherFromNitActualType : NitOtherSubtableAssemblyType
    {
        private TsSelType m_NitActualTsSel;

        /// <summary><c>TsSel</c> predifined NIT-actual table</summary>
        public TsSelType NitActualTsSel { get { return m_NitActualTsSel; } set { m_NitActualTsSel = value; } }

        /// <summary>Constructor</summary>
        /// <param name="tsSel"><c>TsSel</c> predifined NIT-actual table</param>
        public NitOtherFromNitActualType(TsSelType tsSel) { m_NitActualTsSel = tsSel; }
    }

    /// <summary>Assembly structure for a NIT-Other table with predefined NIT-other(s) table</summary>
    [Serializable]
    public struct NitOtherFromNitOtherType : NitOtherSubtableAssemblyType
    {
        private TsSelType m_NitOtherTsSel;

        /// <summary><c>TsSel</c> predifined NIT-other(s) table</summary>
        public TsSelType NitOtherTsSel { get { return m_NitOtherTsSel; } set { m_NitOtherTsSel = value; } }

        /// <summary>Constructor</summary>
        /// <param name="tsSel"><c>TsSel</c> predifined NIT-other(s) table</param>
        public NitOtherFromNitOtherType(TsSelType tsSel) { m_NitOtherTsSel = tsSel; }
    }

    /// <summary>Assembly structure for a NIT-Other table from scratch</summary>
    [Serializable]
    public struct NitOtherFromScratchType : NitOtherSubtableAssemblyType
    {
        private NwIdType m_NwId;

        /// <summary>Network id</summary>
        public NwIdType NwId { get { return m_NwId; } set { m_NwId = value; } }

        /// <summary>Constructor</summary>
        /// <param name="nwId">Network id</param>
        public NitOtherFromScratchType(NwIdType nwId) { NwIdType nw = nwId; m_NwId = nw; }
    }
}
