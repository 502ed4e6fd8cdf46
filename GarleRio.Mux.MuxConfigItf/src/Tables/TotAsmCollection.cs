using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>Collection of TOT table subtable assemblies</summary>
    public class TotAsmCollection : MarshalByRefObject, SubtableAsmCollection
    {
        private Common.ItemCollection m_TotAssembly;

        /// <summary>Return number of subtable assemblies in the collection</summary>
        public int Count
        {
            get { int n = m_TotAssembly.NumItems; GC.KeepAlive(this); return n; }
        }

        /// <summary>Return subtable assemblies at index position idx</summary>
        /// <param name="idx">position of the subtable assemblies to be returned</param>
        public TotSubtableAssembly this[int idx]
        {
            get
            {
                TotSubtableAssembly s = (TotSubtableAssembly)m_TotAssembly.GetItemAt(idx);

                GC.KeepAlive(this);
                return s;
            }
        }

        public TotAsmCollection()
        {
            m_TotAssembly = new Common.ItemCollection();
        }

        /// <summary>Clear all TOT subtable assemblies</summary>
        public void Clear()
        {
            m_TotAssembly.ClearItems();
            GC.KeepAlive(this);
        }

        /// <summary>Add the TOT from scratch subtable assembly; return null if it could not be added</summary>
        /// <param name="totAsm">TOT subtable assembly definition</param>
        public TotFromScratch Add(TotFromScratchType totAsm)
        {
            TotFromScratch q = new TotFromScratch();
            bool added = m_TotAssembly.AddItem(q, false);
            GC.KeepAlive(this);
            return added ? q : null;
        }



        /// <summary>Add the TOT from TOT subtable assembly; return null if it could not be added</summary>
        /// <param name="totAsm">TOT subtable assembly definition</param>
        public TotFromTot Add(TotFromTotType totAsm)
        {
            // Create new instance
            TotFromTot q = new TotFromTot(totAsm.TotTsSel);
            bool added = m_TotAssembly.AddItem(q, false);
            GC.KeepAlive(this);
            return added ? q : null;
        }

        /// <summary>Set the TOT from scratch subtable assembly</summary>
        /// <param name="totAsm">TOT subtable assembly definition</param>
        public TotFromScratch Set(TotFromScratchType totAsm)
        {
            TotFromScratch q = new TotFromScratch();
            m_TotAssembly.AddItem(q, true);
            GC.KeepAlive(this);
            return q;
        }
 
        /// <summary>Set the TOT from TOT subtable assembly</summary>
        /// <param name="totAsm">TOT subtable assembly definition</param>
        public TotFromTot Set(TotFromTotType totAsm)
        {
            // Create a new subtable
            TotFromTot q = new TotFromTot(totAsm.TotTsSel);
            m_TotAssembly.AddItem(q, true);
            GC.KeepAlive(this);
            return q;
        }

        /// <summary>Get pointer to TOT subtable assembly</summary>
        public TotSubtableAssembly Get()
        {
            if (Count == 0)
                return null;

            TotSubtableAssembly s = (TotSubtableAssembly)m_TotAssembly.GetItemAt(0);
            GC.KeepAlive(this);
            return s;
        }

        /// <summary>Remove TOT subtable assembly</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Remove()
        {
            if (Count == 0)
                return false;

            m_TotAssembly.RemoveItemAt(0);
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Remove a TOT subtable assemblies at specific position
        /// </summary>
        public void RemoveAt(int idx)
        {
            m_TotAssembly.RemoveItemAt(idx);
        }
    }
}
