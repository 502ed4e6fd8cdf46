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
    }
}
