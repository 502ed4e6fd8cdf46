using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>Collection of EIT other table subtable assemblies</summary>
    public class EitPfOtherAsmCollection : MarshalByRefObject, SubtableAsmCollection
    {
        private bool m_FilterPfEvents;
        private Common.ItemCollection m_EitOtherAssembly;


        /// <summary>Is the EIT other table p/f filtered</summary>
        public bool FilterPfEvents
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_FilterPfEvents; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_FilterPfEvents = value; }
        }

        /// <summary>Return number of subtable assemblies in the collection</summary>
        public int Count
        {
            get { int n = m_EitOtherAssembly.NumItems; GC.KeepAlive(this); return n; }
        }

        /// <summary>Return subtable assemblies at index position idx</summary>
        /// <param name="idx">position of the subtable assemblies to be returned</param>
        public EitOtherSubtableAssembly this[int idx]
        {
            get
            {
                EitOtherSubtableAssembly s =
                (EitOtherSubtableAssembly)m_EitOtherAssembly.GetItemAt(idx);

                GC.KeepAlive(this);
                return s;
            }
        }


        public EitPfOtherAsmCollection()
        {
            m_EitOtherAssembly = new Common.ItemCollection();
            FilterPfEvents = true;
        }

        /// <summary>Clear all EitOther subtable assemblies</summary>
        public void Clear()
        {
            m_EitOtherAssembly.ClearItems();
            FilterPfEvents = true;
        }

        /// <summary>Add the EIT other from EIT other subtable assembly</summary>
        /// <param name="eitAsm">EIT other subtable assembly definition</param>
        public EitOtherFromEitOther Add(EitOtherFromEitOtherType eitAsm)
        {
            EitOtherFromEitOther q = new EitOtherFromEitOther(eitAsm.EitOtherTsSel);
            bool added = m_EitOtherAssembly.AddItem(q, false);
            GC.KeepAlive(this);
            return added ? q : null;
        }

        /// <summary>Add the EIT other from EIT actual subtable assembly</summary>
        /// <param name="eitAsm">EIT other subtable assembly definition</param>
        public EitOtherFromEitActual Add(EitOtherFromEitActualType eitAsm)
        {
            EitOtherFromEitActual q = new EitOtherFromEitActual(eitAsm.EitActualTsSel);
            bool added = m_EitOtherAssembly.AddItem(q, false);
            GC.KeepAlive(this);
            return added ? q : null;
        }

        /// <summary>Add the EIT other from scratch subtable assembly</summary>
        /// <param name="eitAsm">EIT other subtable assembly definition</param>
        public EitOtherFromScratch Add(EitOtherFromScratchType eitAsm)
        {
            EitOtherFromScratch q = new EitOtherFromScratch(eitAsm.DvbSvcId);
            bool added = m_EitOtherAssembly.AddItem(q, false);
            GC.KeepAlive(this);
            return added ? q : null;
        }

        /// <summary>Set the EIT other from EIT other subtable assembly</summary>
        /// <param name="eitAsm">EIT other subtable assembly definition</param>
        public EitOtherFromEitOther Set(EitOtherFromEitOtherType eitAsm)
        {
            EitOtherFromEitOther q = new EitOtherFromEitOther(eitAsm.EitOtherTsSel);
            m_EitOtherAssembly.AddItem(q, true);
            GC.KeepAlive(this);
            return q;
        }

        /// <summary>Set the EIT other from an EIT actual subtable assembly</summary>
        /// <param name="eitAsm">EIT other subtable assembly definition</param>
        public EitOtherFromEitActual Set(EitOtherFromEitActualType eitAsm)
        {
            EitOtherFromEitActual q = new EitOtherFromEitActual(eitAsm.EitActualTsSel);
            m_EitOtherAssembly.AddItem(q, true);
            GC.KeepAlive(this);
            return q;
        }

        /// <summary>Set the EIT other subtable assembly from scratch</summary>
        /// <param name="eitAsm">EIT other subtable assembly definition</param>
        public EitOtherFromScratch Set(EitOtherFromScratchType eitAsm)
        {
            EitOtherFromScratch q = new EitOtherFromScratch(eitAsm.DvbSvcId);
            m_EitOtherAssembly.AddItem(q, true);
            GC.KeepAlive(this);
            return q;
        }

        /// <summary>Get pointer to EIT other subtable assembly for specified EitOtherSubtableAssemblyType</summary>
        public EitOtherSubtableAssembly Get(EitOtherSubtableAssemblyType eitAsm)
        {
            EitOtherSubtableAssembly s = (EitOtherSubtableAssembly)m_EitOtherAssembly.GetItem(eitAsm);
            GC.KeepAlive(this);
            return s;
        }

        /// <summary>Remove EIT other subtable assembly for specified EitOtherSubtableAssemblyType</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Remove(EitOtherSubtableAssemblyType eitAsm)
        {
            bool success = m_EitOtherAssembly.RemoveItem(eitAsm);
            GC.KeepAlive(this);
            return success;
        }

        /// <summary>
        /// Remove a EIT other subtable assemblies at specific position
        /// </summary>
        public void RemoveAt(int idx)
        {
            m_EitOtherAssembly.RemoveItemAt(idx);
        }
    }
}
