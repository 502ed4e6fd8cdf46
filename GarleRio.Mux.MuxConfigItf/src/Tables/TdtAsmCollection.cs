using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>Collection of TDT table subtable assemblies</summary>
    public class TdtAsmCollection : MarshalByRefObject, SubtableAsmCollection
    {
        private Common.ItemCollection m_TdtAssembly;

        /// <summary>Return number of subtable assemblies in the collection</summary>
        public int Count
        {
            get { int n = m_TdtAssembly.NumItems; GC.KeepAlive(this); return n; }
        }

        /// <summary>Return subtable assemblies at index position idx</summary>
        /// <param name="idx">position of the subtable assemblies to be returned</param>
        public TdtSubtableAssembly this[int idx]
        {
            get
            {
                TdtSubtableAssembly s = (TdtSubtableAssembly)m_TdtAssembly.GetItemAt(idx);

                GC.KeepAlive(this);
                return s;
            }
        }

        public TdtAsmCollection()
        {
            m_TdtAssembly = new Common.ItemCollection();
        }

        /// <summary>Clear all TDT subtable assemblies</summary>
        public void Clear()
        {
            m_TdtAssembly.ClearItems();
            GC.KeepAlive(this);
        }

        /// <summary>Add the TDT from scratch subtable assembly; return null if it could not be added</summary>
        /// <param name="tdtAsm">TDT subtable assembly definition</param>
        public TdtFromScratch Add(TdtFromScratchType tdtAsm)
        {
            TdtFromScratch q = new TdtFromScratch();
            bool added = m_TdtAssembly.AddItem(q, false);
            GC.KeepAlive(this);
            return added ? q : null;
        }

        /// <summary>Set the TDT from scratch subtable assembly</summary>
        /// <param name="tdtAsm">TDT subtable assembly definition</param>
        public TdtFromScratch Set(TdtFromScratchType tdtAsm)
        {
            TdtFromScratch q = new TdtFromScratch();
            m_TdtAssembly.AddItem(q, true);
            GC.KeepAlive(this);
            return q;
        }
 
        /// <summary>Get pointer to TDT subtable assembly</summary>
        public TdtSubtableAssembly Get()
        {
            if (Count == 0)
                return null;

            TdtSubtableAssembly s = (TdtSubtableAssembly)m_TdtAssembly.GetItemAt(0);
            GC.KeepAlive(this);
            return s;
        }

        /// <summary>Remove TDT subtable assembly</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Remove()
        {
            if (Count == 0)
                return false;

            m_TdtAssembly.RemoveItemAt(0);
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Remove a TDT subtable assemblies at specific position
        /// </summary>
        public void RemoveAt(int idx)
        {
            m_TdtAssembly.RemoveItemAt(idx);
        }
    }
}
