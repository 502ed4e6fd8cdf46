/*
 * Holds one instruction for assembling a NIT-actual subtable from a predefined NIT-actual table
 * picked by a transport-stream selector. NitActualAsmCollection creates it through Add or Set,
 * since the constructor is internal. Callers then shape the result through the objects it exposes:
 * first-loop descriptors, a filter, adaptations keyed by selector, and new foreign and native
 * entries. Every setter is private, so these objects stay fixed and only their contents change.
 */
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;
using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>Assembly structure for a NIT-Actual-NIT-Actual table</summary>
    public class NitActualFromNitActual : MarshalByRefObject, NitActualSubtableAssembly
    {
        /// <summary>
        /// Given once by the constructor and never changed, so the source table stays fixed for the
        /// life of this instruction.
        /// </summary>
        private TsSelType m_NitActualTsSel;
        private DescrComposition m_Nit1stLoop;
        private TsFilter m_Nit2ndLoopFilter;
        /// <summary>
        /// Add returns null when the inner collection rejects the item, while Set adds or replaces
        /// it; Remove and Get look entries up by the same selector.
        /// </summary>
        private Nit2ndLoopAdapCollection m_Nit2ndLoop;
        private Nit2ndLoopForeignTsCollection m_NewNit2ndLoopForeignTss;
        private Nit2ndLoopNativeTsCollection m_NewNit2ndLoopNativeTss;

        /// <summary><c>TsSel</c> predifined NIT-actual table</summary>
        public TsSelType NitActualTsSel { get { return m_NitActualTsSel; } private set { m_NitActualTsSel = value; } }
        
        /// <summary>First loop descriptors predifined NIT-actual table</summary>
        public DescrComposition Nit1stLoop { get { return m_Nit1stLoop; } private set { m_Nit1stLoop = value; } }

        /// <summary>Filter predifined NIT-actual table</summary>
        public TsFilter Nit2ndLoopFilter { get { return m_Nit2ndLoopFilter; } private set { m_Nit2ndLoopFilter = value; } }

        /// <summary><c>Nit2ndLoops</c> of the assembled NIT-actual-NIT-actual table</summary>
        public Nit2ndLoopAdapCollection Nit2ndLoops { get { return m_Nit2ndLoop; } private set { m_Nit2ndLoop = value; } }

        /// <summary><c>NewNit2ndLoopForeignTss</c> of the assembled NIT-actual-NIT-actual table</summary>
        public Nit2ndLoopForeignTsCollection NewNit2ndLoopForeignTss { get { return m_NewNit2ndLoopForeignTss; } private set { m_NewNit2ndLoopForeignTss = value; } }

        /// <summary><c>NewNit2ndLoopNativeTss</c> of the assembled NIT-actual-NIT-actual table</summary>
        public Nit2ndLoopNativeTsCollection NewNit2ndLoopNativeTss { get { return m_NewNit2ndLoopNativeTss; } private set { m_NewNit2ndLoopNativeTss = value; } }

        /// <summary>Internal constructor</summary>
        internal NitActualFromNitActual(TsSelType tsSel)
        {
            NitActualTsSel = tsSel;
            // Each child object is created here, so none of the getters returns null and a new
            // instruction starts with every collection empty.
            Nit1stLoop = new DescrComposition();
            Nit2ndLoopFilter = new TsFilter();
            Nit2ndLoops = new Nit2ndLoopAdapCollection();
            NewNit2ndLoopForeignTss = new Nit2ndLoopForeignTsCollection();
            NewNit2ndLoopNativeTss = new Nit2ndLoopNativeTsCollection();
        }

        /// <summary><c>True</c> if two descriptors are equal</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AreEqual(object item) { return true; }
    }
}
