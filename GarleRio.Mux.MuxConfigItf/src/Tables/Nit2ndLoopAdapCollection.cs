using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;
using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>Collection of <c>GetNetworkInformationTableAction.NitActual.Nit2ndLoop.Adap</c> items</summary>
    public class Nit2ndLoopAdapCollection : MarshalByRefObject
    {
        private ItemCollection m_Nit2ndLoopAdaps = new ItemCollection();

        /// <summary>Gets the number of adaption descriptors</summary>
        public int Count { get { int val = m_Nit2ndLoopAdaps.NumItems; GC.KeepAlive(this); return val; } }
        
        /// <summary><c>Adap</c> item by index</summary>
        public Nit2ndLoopAdap this[int idx] { get { Nit2ndLoopAdap val = (Nit2ndLoopAdap)m_Nit2ndLoopAdaps.GetItemAt(idx); GC.KeepAlive(this); return val; } }

        /// <summary>Clears entire collection of <c>Adap</c> items</summary>
        public void Clear() { m_Nit2ndLoopAdaps.ClearItems(); GC.KeepAlive(this); }

        /// <summary>Adds a <c>Adap</c> item; if item already exists an error is returned</summary>
        public Nit2ndLoopAdap Add(TsSelType ts)
        {
            Nit2ndLoopAdap adaptationTs = new Nit2ndLoopAdap(ts);
            if (m_Nit2ndLoopAdaps.AddItem(adaptationTs)) { GC.KeepAlive(this); return adaptationTs; }
            return null;
        }

        /// <summary>Adds or sets a <c>Adap</c> item; if item already exists the values are updated</summary>
        public Nit2ndLoopAdap Set(TsSelType ts)
        {
            Nit2ndLoopAdap adaptationTs = new Nit2ndLoopAdap(ts);
            m_Nit2ndLoopAdaps.AddItem(adaptationTs, true);
            GC.KeepAlive(this); return adaptationTs;
        }

        /// <summary>Removes a <c>Nit2ndLoopAdap</c> item; if item does not exist return false</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Remove(TsSelType ts) { bool val = m_Nit2ndLoopAdaps.RemoveItem(ts); GC.KeepAlive(this); return val; }

        /// <summary>Removes a <c>Nit2ndLoopAdap</c> item at a specified index</summary>
        public void RemoveAt(int idx) { m_Nit2ndLoopAdaps.RemoveItemAt(idx); }

        /// <summary>Gets a <c>Nit2ndLoopAdap</c> item at a specified <c>TsSel</c>; if item does not exist return null</summary>
        public Nit2ndLoopAdap Get(TsSelType ts) { Nit2ndLoopAdap val = (Nit2ndLoopAdap)m_Nit2ndLoopAdaps.GetItem(ts); GC.KeepAlive(this); return val; }
    }
}
