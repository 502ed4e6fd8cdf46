using GarleRio.Mux.CommonTypes;
using System;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>Assembly structure for a NIT-Other table with predefined NIT-actual table</summary>
    public class NitOtherFromNitActual : MarshalByRefObject, NitOtherSubtableAssembly
    {
        private TsSelType m_NitActualTsSel;

        /// <summary><c>TsSel</c> predifined NIT-actual table</summary>
        public TsSelType NitActualTsSel { get { return m_NitActualTsSel; } private set { m_NitActualTsSel = value; } }
        
        /// <summary>Internal constructor</summary>
        internal NitOtherFromNitActual(TsSelType tsSel) { NitActualTsSel = tsSel; }

        /// <summary>True iff item is the key this assembly was made from, or an assembly made from the same key</summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool AreEqual(object item)
        {
            if (item is NitOtherFromNitActualType)
                return NitActualTsSel.Equals(((NitOtherFromNitActualType)item).NitActualTsSel);
            if (item is NitOtherFromNitActual)
                return NitActualTsSel.Equals(((NitOtherFromNitActual)item).NitActualTsSel);
            return false;
        }
    }
}
