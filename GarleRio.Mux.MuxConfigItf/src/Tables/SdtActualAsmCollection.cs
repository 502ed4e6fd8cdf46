using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;
using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>SDT actual subtable assembly collection</summary>
    public class SdtActualAsmCollection : MarshalByRefObject, SubtableAsmCollection
    {
        private ItemCollection m_SdtActualAssembly = new ItemCollection();

        /// <summary>Gets the number of SDT-actual subtable assembeling instructions</summary>
        public int Count { get { int val = m_SdtActualAssembly.NumItems; GC.KeepAlive(this); return val; } }
        
        /// <summary>SDT-Actual assembly item by index</summary>
        public SdtActualSubtableAssembly this[int idx] { get { SdtActualSubtableAssembly val = (SdtActualSubtableAssembly)m_SdtActualAssembly.GetItemAt(idx); GC.KeepAlive(this); return val; } }

        /// <summary>Clears SDT actual subtable assembeling item collection</summary>
        public void Clear() { m_SdtActualAssembly.ClearItems(); GC.KeepAlive(this); }
        
        /// <summary>Adds a SDT actual subtable assembeling instruction from a predefined SDT-Other table</summary>
        public SdtActualFromSdtOther Add(SdtActualFromSdtOtherType sdtAsm)
        {
            TsSelType tsSel = (TsSelType)sdtAsm.DvbTsSel;
            SdtActualFromSdtOther item = new SdtActualFromSdtOther(sdtAsm.SdtOtherTsSel, tsSel);
            if (m_SdtActualAssembly.AddItem(item)) { GC.KeepAlive(this); return item; }
            return null;
        }

        /// <summary>Adds or sets a SDT-Other-based SDT actual subtable assembeling instruction</summary>
        public SdtActualFromSdtOther Set(SdtActualFromSdtOtherType sdtAsm)
        {
            TsSelType tsSel = (TsSelType)sdtAsm.DvbTsSel;
            SdtActualFromSdtOther item = new SdtActualFromSdtOther(sdtAsm.SdtOtherTsSel, tsSel);
            m_SdtActualAssembly.AddItem(item, true); GC.KeepAlive(this);
            return item;
        }

        /// <summary>Gets the first <c>subtable assembeling instruction</c>; if assembly does not exist return null</summary>
        public SdtActualSubtableAssembly Get() { if (Count == 0) return null; SdtActualSubtableAssembly val = (SdtActualSubtableAssembly)m_SdtActualAssembly.GetItemAt(0); GC.KeepAlive(this); return val; }

        /// <summary>Removes a subtable assembeling instruction, if note exists return <c>false</c></summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Remove() { if (Count == 0) return false; m_SdtActualAssembly.RemoveItemAt(0); GC.KeepAlive(this); return true; }

        /// <summary>Removes a subtable assembeling instruction at a specified index</summary>
        public void RemoveAt(int idx) { m_SdtActualAssembly.RemoveItemAt(idx); }
    }
}
