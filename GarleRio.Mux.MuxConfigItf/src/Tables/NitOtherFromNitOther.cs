using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;
using System;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>Assembly structure for a NIT-Other table with predefined NIT-other(s) table</summary>
    public class NitOtherFromNitOther : MarshalByRefObject, NitOtherSubtableAssembly
    {
        private TsSelType m_NitOtherTsSel;
        private NwFilter m_NitOtherSubtableFilter;

        /// <summary><c>TsSel</c> predifined NIT-other(s) table</summary>
        public TsSelType NitOtherTsSel { get { return m_NitOtherTsSel; } private set { m_NitOtherTsSel = value; } }

        /// <summary>Filter predifined NIT-other(s) table</summary>
        public NwFilter NitOtherSubtableFilter { get { return m_NitOtherSubtableFilter; } private set { m_NitOtherSubtableFilter = value; } }

        /// <summary>Internal constructor</summary>
        internal NitOtherFromNitOther(TsSelType tsSel)
        {
            NitOtherTsSel = tsSel;
            NitOtherSubtableFilter = new NwFilter();
        }

        /// <summary>True iff item is the key this assembly was made from, or an assembly made from the same key</summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool AreEqual(object item)
        {
            if (item is NitOtherFromNitOtherType)
                return NitOtherTsSel.Equals(((NitOtherFromNitOtherType)item).NitOtherTsSel);
            if (item is NitOtherFromNitOther)
                return NitOtherTsSel.Equals(((NitOtherFromNitOther)item).NitOtherTsSel);
            return false;
        }
    }
}
