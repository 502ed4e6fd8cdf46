using GarleRio.Mux.MuxConfigItf.Common;
using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>NIT actual subtable assembly collection</summary>
    public class NitActualAsmCollection : MarshalByRefObject, SubtableAsmCollection
    {
        private ItemCollection m_NitActualAssembly = new ItemCollection();

        /// <summary>Gets the number of NIT-actual subtable assembeling instructions</summary>
        public int Count { get { int val = m_NitActualAssembly.NumItems; GC.KeepAlive(this); return val; } }
        
        /// <summary>NIT-Actual assembly item by index</summary>
        public NitActualSubtableAssembly this[int idx] { get { NitActualSubtableAssembly val = (NitActualSubtableAssembly)m_NitActualAssembly.GetItemAt(idx); GC.KeepAlive(this); return val; } }

        /// <summary>Clears NIT actual subtable assembeling item collection</summary>
        public void Clear() { m_NitActualAssembly.ClearItems(); GC.KeepAlive(this); }

        /// <summary>Adds a NIT actual subtable assembeling instruction from scratch</summary>
        public NitActualFromScratch Add(NitActualFromScratchType nitAsm)
        {
            NitActualFromScratch item = new NitActualFromScratch();
            if (m_NitActualAssembly.AddItem(item)) { GC.KeepAlive(this); return item; }
            return null;
        }

        /// <summary>Adds a NIT actual subtable assembeling instruction from a predefined NIT-Actual table</summary>
        public NitActualFromNitActual Add(NitActualFromNitActualType nitAsm)
        {
            NitActualFromNitActual item = new NitActualFromNitActual(nitAsm.NitActualTsSel);
            if (m_NitActualAssembly.AddItem(item)) { GC.KeepAlive(this); return item; }
            return null;
        }

        /// <summary>Adds a NIT actual subtable assembeling instruction from a predefined NIT-Other table</summary>
        public NitActualFromNitOther Add(NitActualFromNitOtherType nitAsm)
        {
            NitActualFromNitOther item = new NitActualFromNitOther(nitAsm.NitOtherTsSel, nitAsm.NitOtherNwIdSel);
            if (m_NitActualAssembly.AddItem(item)) { GC.KeepAlive(this); return item; }
            return null;
        }

        /// <summary>Adds or sets a from scratch NIT actual subtable assembeling instruction </summary>
        public NitActualFromScratch Set(NitActualFromScratchType nitAsm)
        {
            NitActualFromScratch item = new NitActualFromScratch();
            m_NitActualAssembly.AddItem(item, true); GC.KeepAlive(this);
            return item;
        }

        /// <summary>Adds or sets a NIT-Actual-based NIT actual subtable assembeling instruction</summary>
        public NitActualFromNitActual Set(NitActualFromNitActualType nitAsm)
        {
            NitActualFromNitActual item = new NitActualFromNitActual(nitAsm.NitActualTsSel);
            m_NitActualAssembly.AddItem(item, true); GC.KeepAlive(this);
            return item;
        }

        /// <summary>Adds or sets a NIT-Other-based NIT actual subtable assembeling instruction</summary>
        public NitActualFromNitOther Set(NitActualFromNitOtherType nitAsm)
        {
            NitActualFromNitOther item = new NitActualFromNitOther(nitAsm.NitOtherTsSel, nitAsm.NitOtherNwIdSel);
            m_NitActualAssembly.AddItem(item, true); GC.KeepAlive(this);
            return item;
        }

        /// <summary>Gets the first <c>subtable assembeling instruction</c>; if assembly does not exist return null</summary>
        public NitActualSubtableAssembly Get() { if (Count == 0) return null; NitActualSubtableAssembly val = (NitActualSubtableAssembly)m_NitActualAssembly.GetItemAt(0); GC.KeepAlive(this); return val; }

        /// <summary>Removes a subtable assembeling instruction, if note exists return <c>false</c></summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Remove() { if (Count == 0) return false; m_NitActualAssembly.RemoveItemAt(0); GC.KeepAlive(this); return true; }

        /// <summary>Removes a subtable assembeling instruction at a specified index</summary>
        public void RemoveAt(int idx) { m_NitActualAssembly.RemoveItemAt(idx); }
    }
}
