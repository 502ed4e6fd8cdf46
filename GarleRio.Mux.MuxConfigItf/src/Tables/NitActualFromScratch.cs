using GarleRio.Mux.MuxConfigItf.Common;
using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>Assembly structure for a NIT-Actual table from scratch</summary>
    public class NitActualFromScratch : MarshalByRefObject, NitActualSubtableAssembly
    {
        private DescrCollection m_Nit1stLoop;
        private Nit2ndLoopForeignTsCollection m_Nit2ndLoopForeignTss;
        private Nit2ndLoopNativeTsCollection m_Nit2ndLoopNativeTss;

        /// <summary><c>Nit1stLoop</c> descriptors of the assembled NIT-actual table</summary>
        public DescrCollection Nit1stLoop { get { return m_Nit1stLoop; } private set { m_Nit1stLoop = value; } }

        /// <summary><c>Nit2ndLoopForeignTss</c> of the assembled NIT-actual table</summary>
        public Nit2ndLoopForeignTsCollection Nit2ndLoopForeignTss { get { return m_Nit2ndLoopForeignTss; } private set { m_Nit2ndLoopForeignTss = value; } }

        /// <summary><c>Nit2ndLoopNativeTss</c> of the assembled NIT-actual table</summary>
        public Nit2ndLoopNativeTsCollection Nit2ndLoopNativeTss { get { return m_Nit2ndLoopNativeTss; } private set { m_Nit2ndLoopNativeTss = value; } }

        /// <summary>Internal constructor</summary>
        internal NitActualFromScratch()
        {
            Nit1stLoop = new DescrCollection();
            Nit2ndLoopForeignTss = new Nit2ndLoopForeignTsCollection();
            Nit2ndLoopNativeTss = new Nit2ndLoopNativeTsCollection();
        }

        /// <summary><c>True</c> if two descriptors are equal</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AreEqual(object item) { return true; }
    }
}
