using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>Structure for holding TOT subtable assemblies that
    /// can imported by MuxConfigItf.Tables.TotAsmCollection.Add()</summary>
    [Serializable]
    public struct TotFromTotType : TotSubtableAssemblyType
    {
        private CommonTypes.TsSelType m_TotTsSel;

        /// <summary>Get or set TOT subtable selector </summary>
        public CommonTypes.TsSelType TotTsSel
        {
            get { return m_TotTsSel; }
            set { m_TotTsSel = value; }
        }

        /// <summary>TotFromTotType constructor</summary>
        /// <param name="tsSel">TS selector of source TOT</param>
        public TotFromTotType(CommonTypes.TsSelType tsSel)
        {
            m_TotTsSel = tsSel;
        }
    }

    /// <summary>TOT subtable assembly by copying for TOT section contents</summary>
    public class TotFromTot : MarshalByRefObject, TotSubtableAssembly
    {
        private CommonTypes.TsSelType m_TotTsSel;
        private Common.DescrComposition m_Descrs;

        /// <summary>Get TS selector of the TOT subtable from which we are copying sections</summary>
        public CommonTypes.TsSelType TotTsSel
        {
            get { return m_TotTsSel; }
            private set { m_TotTsSel = value; }
        }

        /// <summary>Get the TOT descriptor composition</summary>
        public Common.DescrComposition Descrs
        {
            get { return m_Descrs; }
            private set { m_Descrs = value; }
        }

        /// <summary>Create new instance from another TOT subtable by copying from the section contents</summary>
        /// <param name="tsSel">TS meta-data selector of source TOT</param>
        internal TotFromTot(CommonTypes.TsSelType tsSel)
        {
            TotTsSel = tsSel;
            Descrs = new Common.DescrComposition();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AreEqual(object item)
        {
            return true;
        }
    }

    /// <summary>TOT subtable assembly from scratch</summary>
    public class TotFromScratch : MarshalByRefObject, TotSubtableAssembly
    {
        private Common.DescrCollection m_Descrs;

        /// <summary>Get the TOT descriptors</summary>
        public Common.DescrCollection Descrs
        {
            get { return m_Descrs; }
            private set { m_Descrs = value; }
        }

        internal TotFromScratch()
        {
            Descrs = new Common.DescrCollection();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AreEqual(object item)
        {
            return true;
        }
    }
}
