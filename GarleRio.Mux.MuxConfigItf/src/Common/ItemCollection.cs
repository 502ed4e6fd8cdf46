using GarleRio.Mux.CommonTypes;
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.Common
{
    /// <summary>
    /// Ordered store behind the interface collections. An item or key is looked up by asking
    /// each stored CollectionItemType whether it equals it; other items match only themselves.
    /// </summary>
    public class ItemCollection
    {
        private ArrayList m_Items;

        /// <summary>Constructor</summary>
        public ItemCollection()
        {
            m_Items = new ArrayList();
        }

        /// <summary>Number of items in the collection</summary>
        public int NumItems { get { return m_Items.Count; } }

        /// <summary>Item at the given index</summary>
        public object GetItemAt(int idx) { return m_Items[idx]; }

        /// <summary>Remove all items</summary>
        public void ClearItems() { m_Items.Clear(); }

        /// <summary>Add an item; an equal item already present is replaced only when addOverWrite is set</summary>
        /// <returns>True iff the item was stored</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddItem(object item, [MarshalAs(UnmanagedType.U1)] bool addOverWrite = false)
        {
            int idx = IndexOf(item);
            if (idx < 0)
                m_Items.Add(item);
            else if (addOverWrite)
                m_Items[idx] = item;
            else
                return false;
            return true;
        }

        /// <summary>Remove the item that equals the given item or key</summary>
        /// <returns>True iff an item was removed</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool RemoveItem(object item)
        {
            int idx = IndexOf(item);
            if (idx < 0)
                return false;
            m_Items.RemoveAt(idx);
            return true;
        }

        /// <summary>Remove the item at the given index</summary>
        public void RemoveItemAt(int idx) { m_Items.RemoveAt(idx); }

        /// <summary>The item that equals the given item or key; null if there is none</summary>
        public object GetItem(object item)
        {
            int idx = IndexOf(item);
            return (idx < 0) ? null : m_Items[idx];
        }

        private int IndexOf(object item)
        {
            for (int i = 0; i < m_Items.Count; i++)
            {
                CollectionItemType stored = m_Items[i] as CollectionItemType;
                if ((stored != null) ? stored.AreEqual(item) : m_Items[i].Equals(item))
                    return i;
            }
            return -1;
        }
    }
}
