using GarleRio.Mux.CommonTypes;
using System;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>Assembly structure for a SDT-Other table with <c>SDT-actual</c> table</summary>
    [Serializable]
    public struct SdtOtherFromSdtActualType : SdtOtherSubtableAssemblyType
    {
        private TsSelType m_SdtActualTsSel;

        /// <summary><c>TsSel</c> predifined SDT-actual table</summary>
        public TsSelType SdtActualTsSel { get { return m_SdtActualTsSel; } set { m_SdtActualTsSel = value; } }

        /// <summary>Constructor</summary>
        /// <param name="tsSel"><c>TsSel</c> predifined SDT-actual table</param>
        public SdtOtherFromSdtActualType(TsSelType tsSel) { m_SdtActualTsSel = tsSel; }
    }

    /// <summary>Assembles SDT-Other table from predefined SDT-Other table</summary>
    [Serializable]
    public struct SdtOtherFromSdtOtherType : SdtOtherSubtableAssemblyType
    {
        private TsSelType m_SdtOtherTsSel;

        /// <summary><c>TsSel</c> predifined SDT-other table</summary>
        public TsSelType SdtOtherTsSel { get { return m_SdtOtherTsSel; } set { m_SdtOtherTsSel = value; } }

        /// <summary>Constructor</summary>
        /// <param name="tsSel"><c>TsSel</c> predifined SDT-other table</param>
        public SdtOtherFromSdtOtherType(TsSelType tsSel) { m_SdtOtherTsSel = tsSel; }
    }
}
