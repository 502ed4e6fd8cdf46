using GarleRio.Mux.MuxConfigItf.Common;
using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>NIT other subtable assembly collection</summary>
    public class NitOtherAsmCollection : MarshalByRefObject, SubtableAsmCollection
    {
        private ItemCollection m_NitOtherAssembly = new ItemCollection();

        /// <summary>Gets the number of NIT-other subtable assembeling instructions</summary>
        public int Count { get { int val = m_NitOtherAssembly.NumItems; GC.KeepAlive(this); return val; } }
        
        /// <summary>NIT-Other assembly item by index</summary>
        public NitOtherSubtableAssembly this[int idx] { get { NitOtherSubtableAssembly val = (NitOtherSubtableAssembly)m_NitOtherAssembly.GetItemAt(idx); GC.KeepAlive(this); return val; } }

        /// <summary>Clears NIT other subtable assembeling item collection</summary>
        public void Clear() { m_NitOtherAssembly.ClearItems(); GC.KeepAlive(this); }
        
        /// <summary>Adds a NIT-other subtable assembeling instruction from a predefined NIT-other table</summary>
        public NitOtherFromNitOther Add(NitOtherFromNitOtherType nitAsm)
        {
            NitOtherFromNitOther item = new NitOtherFromNitOther(nitAsm.NitOtherTsSel);
            if (m_NitOtherAssembly.AddItem(item)) { GC.KeepAlive(this); return item; }
            return null;
        }

        /// <summary>Adds a NIT-other subtable assembeling instruction from a predefined NIT-actual table</summary>
        public NitOtherFromNitActual Add(NitOtherFromNitActualType nitAsm)
        {
            NitOtherFromNitActual item = new NitOtherFromNitActual(nitAsm.NitActualTsSel);
            if (m_NitOtherAssembly.AddItem(item)) { GC.KeepAlive(this); return item; }
            return null;
        }

        /// <summary>Adds a NIT-other subtable assembeling instruction from scratch</summary>
        public NitOtherFromScratch Add(NitOtherFromScratchType nitAsm)
        {
            NitOtherFromScratch item = new NitOtherFromScratch(nitAsm.NwId);
            if (m_NitOtherAssembly.AddItem(item)) { GC.KeepAlive(this); return item; }
            return null;
        }

        /// <summary>Adds or sets a NIT-other-based NIT-other subtable assembeling instruction</summary>
        public NitOtherFromNitOther Set(NitOtherFromNitOtherType nitAsm)
        {
            NitOtherFromNitOther item = new NitOtherFromNitOther(nitAsm.NitOtherTsSel);
            m_NitOtherAssembly.AddItem(item, true); GC.KeepAlive(this);
            return item;
        }

        /// <summary>Adds or sets a NIT-Actual-based NIT-other subtable assembeling instruction </summary>
        public NitOtherFromNitActual Set(NitOtherFromNitActualType nitAsm)
        {
            NitOtherFromNitActual item = new NitOtherFromNitActual(nitAsm.NitActualTsSel);
            m_NitOtherAssembly.AddItem(item, true); GC.KeepAlive(this);
            return item;
        }

        /// <summary>Adds or sets a from-scratch NIT-other subtable assembeling instruction </summary>
        public NitOtherFromScratch Set(NitOtherFromScratchType nitAsm)
        {
            NitOtherFromScratch item = new NitOtherFromScratch(nitAsm.NwId);
            m_NitOtherAssembly.AddItem(item, true); GC.KeepAlive(this);
            return item;
        }

        /// <summary>Gets a NIT-other subtable assembly instruction, if note exists return <c>null</c></summary>
        public NitOtherSubtableAssembly Get(NitOtherSubtableAssemblyType nitAsm) { NitOtherSubtableAssembly val = (NitOtherSubtableAssembly)m_NitOtherAssembly.GetItem(nitAsm); GC.KeepAlive(this); return val; }

        /// <summary>Removes a NIT-other subtable assembly instruction, if note exists return <c>false</c></summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Remove(NitOtherSubtableAssemblyType nitAsm) { bool val = m_NitOtherAssembly.RemoveItem(nitAsm); GC.KeepAlive(this); return val; }

        /// <summary>Removes a subtable assembeling instruction at a specified index</summary>
        public void RemoveAt(int idx) { m_NitOtherAssembly.RemoveItemAt(idx); }
    }
}
