using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>Collection of EIT actual table subtable assemblies</summary>
    public class EitSchedActualAsmCollection : MarshalByRefObject, SubtableAsmCollection
    {
        private int m_PassNumSegments;
        private DefaultEitSubtable m_DefaultSubtable;
        private Common.ItemCollection m_EitActualAssembly;

        /// <summary>Get the number of segments EIT p/f can pass on to this table</summary>
        public int PassNumSegments
        {
            get { return m_PassNumSegments; }
            set { m_PassNumSegments = value; }
        }

        /// <summary>Default subtable assembly</summary>
        public DefaultEitSubtable DefaultSubtable
        {
            get { return m_DefaultSubtable; }
            set { m_DefaultSubtable = value; }
        }

        /// <summary>Return number of subtable assemblies in the collection</summary>
        public int Count
        {
            get { int n = m_EitActualAssembly.NumItems; GC.KeepAlive(this); return n; }
        }

        /// <summary>Return subtable assemblies at index position idx</summary>
        /// <param name="idx">position of the subtable assemblies to be returned</param>
        public EitActualSubtableAssembly this[int idx]
        {
            get
            {
                EitActualSubtableAssembly s =
                (EitActualSubtableAssembly)m_EitActualAssembly.GetItemAt(idx);

                GC.KeepAlive(this);
                return s;
            }
        }


        public EitSchedActualAsmCollection()
        {
            m_EitActualAssembly = new Common.ItemCollection();
            PassNumSegments = -1;
            DefaultSubtable = DefaultEitSubtable.Empty;
        }

        /// <summary>Clear all EitActual subtable assemblies</summary>
        public void Clear()
        {
            m_EitActualAssembly.ClearItems();
            PassNumSegments = -1;
            DefaultSubtable = DefaultEitSubtable.Empty;
        }

        /// <summary>Add the EIT actual from EIT other subtable assembly</summary>
        /// <param name="eitAsm">EIT actual subtable assembly</param>
        public EitActualFromEitOther Add(EitActualFromEitOtherType eitAsm)
        {
            EitActualFromEitOther q = new EitActualFromEitOther(eitAsm.EitOtherTsSel, eitAsm.DvbTsSel);
            bool added = m_EitActualAssembly.AddItem(q, false);
            GC.KeepAlive(this);
            return added ? q : null;
        }

        /// <summary>Add the EIT actual from composition subtable assembly</summary>
        /// <param name="eitAsm">EIT actual subtable assembly</param>
        public EitActualFromComposition Add(EitActualFromCompositionType eitAsm)
        {
            EitActualFromComposition q = new EitActualFromComposition(eitAsm.SvcSel);
            bool added = m_EitActualAssembly.AddItem(q, false);
            GC.KeepAlive(this);
            return added ? q : null;
        }

        /// <summary>Add the EIT actual from scratch subtable assembly</summary>
        /// <param name="eitAsm">EIT actual subtable assembly</param>
        public EitActualFromScratch Add(EitActualFromScratchType eitAsm)
        {
            EitActualFromScratch q = new EitActualFromScratch(eitAsm.SvcSel);
            bool added = m_EitActualAssembly.AddItem(q, false);
            GC.KeepAlive(this);
            return added ? q : null;
        }

        /// <summary>Set the EIT actual from EIT other subtable assembly</summary>
        /// <param name="eitAsm">EIT actual subtable assembly</param>
        public EitActualFromEitOther Set(EitActualFromEitOtherType eitAsm)
        {
            EitActualFromEitOther q = new EitActualFromEitOther(eitAsm.EitOtherTsSel, eitAsm.DvbTsSel);
            m_EitActualAssembly.AddItem(q, true);
            GC.KeepAlive(this);
            return q;
        }

        /// <summary>Set the EIT actual from composition subtable assembly</summary>
        /// <param name="eitAsm">EIT actual subtable assembly</param>
        public EitActualFromComposition Set(EitActualFromCompositionType eitAsm)
        {
            EitActualFromComposition q = new EitActualFromComposition(eitAsm.SvcSel);
            m_EitActualAssembly.AddItem(q, true);
            GC.KeepAlive(this);
            return q;
        }

        /// <summary>Set the EIT actual from scratch subtable assembly</summary>
        /// <param name="eitAsm">EIT actual subtable assembly</param>
        public EitActualFromScratch Set(EitActualFromScratchType eitAsm)
        {
            EitActualFromScratch q = new EitActualFromScratch(eitAsm.SvcSel);
            m_EitActualAssembly.AddItem(q, true);
            GC.KeepAlive(this);
            return q;
        }

        /// <summary>Get pointer to EIT Actual subtable assembly for specified assembly type</summary>
        public EitActualSubtableAssembly Get(EitActualSubtableAssemblyType eitAsm)
        {
            EitActualSubtableAssembly s = (EitActualSubtableAssembly)m_EitActualAssembly.GetItem(eitAsm);
            GC.KeepAlive(this);
            return s;
        }

        /// <summary>Remove subtable assemblies for specified assembly type</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Remove(EitActualSubtableAssemblyType eitAsm)
        {
            bool success = m_EitActualAssembly.RemoveItem(eitAsm);
            GC.KeepAlive(this);
            return success;
        }

        /// <summary>
        /// Remove a EIT actual subtable assemblies at specific position
        /// </summary>
        public void RemoveAt(int idx)
        {
            m_EitActualAssembly.RemoveItemAt(idx);
        }
    }
}
