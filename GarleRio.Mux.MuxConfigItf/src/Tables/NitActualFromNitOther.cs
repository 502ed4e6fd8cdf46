using GarleRio.Mux.CommonTypes;
using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>Assembly structure for a NIT-Actual-NIT-Other table</summary>
    public class NitActualFromNitOther : MarshalByRefObject, NitActualSubtableAssembly
    {
        private TsSelType m_NitOtherTsSel;
        private NwSelType m_NitOtherNwIdSel;

        /// <summary><c>TsSel</c> predifined NIT-other table</summary>
        public TsSelType NitOtherTsSel { get { return m_NitOtherTsSel; } private set { m_NitOtherTsSel = value; } }

        /// <summary>Filter predifined NIT-other table</summary>
        public NwSelType NitOtherNwIdSel { get { return m_NitOtherNwIdSel; } private set { m_NitOtherNwIdSel = value; } }

        /// <summary>Internal constructor</summary>
        internal NitActualFromNitOther(TsSelType tsInSel, NwSelType nitOtherNwIdSel) { m_NitOtherTsSel = tsInSel; NitOtherNwIdSel = nitOtherNwIdSel; }

        /// <summary><c>True</c> if two descriptors are equal</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AreEqual(object item) { return true; }
    }
}
