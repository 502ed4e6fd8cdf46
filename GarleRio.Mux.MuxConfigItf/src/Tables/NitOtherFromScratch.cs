using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;
using System;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>Assembly structure for a NIT-Other table from scratch</summary>
    public class NitOtherFromScratch : MarshalByRefObject, NitOtherSubtableAssembly
    {
        private NwIdType m_NwId;
        private DescrCollection m_Nit1stLoop;
        private Nit2ndLoopForeignTsCollection m_Nit2ndLoopForeignTss;

        /// <summary>NwId</summary>
        public NwIdType NwId { get { return m_NwId; } private set { m_NwId = value; } }

        /// <summary><c>Nit1stLoop</c> descriptors of the assembled NIT-other table</summary>
        public DescrCollection Nit1stLoop { get { return m_Nit1stLoop; } private set { m_Nit1stLoop = value; } }

        /// <summary><c>Nit2ndLoopForeignTss</c> of the assembled NIT-other table</summary>
        public Nit2ndLoopForeignTsCollection Nit2ndLoopForeignTss { get { return m_Nit2ndLoopForeignTss; } private set { m_Nit2ndLoopForeignTss = value; } }
        
        /// <summary>Internal constructor</summary>
        internal NitOtherFromScratch(NwIdType nwId)
        {
            NwId = nwId;
            Nit1stLoop = new DescrCollection();
            Nit2ndLoopForeignTss = new Nit2ndLoopForeignTsCollection();
        }

        /// <summary>True iff item is the key this assembly was made from, or an assembly made from the same key</summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool AreEqual(object item)
        {
            if (item is NitOtherFromScratchType)
                return NwId.Equals(((NitOtherFromScratchType)item).NwId);
            if (item is NitOtherFromScratch)
                return NwId.Equals(((NitOtherFromScratch)item).NwId);
            return false;
        }
    }
}
