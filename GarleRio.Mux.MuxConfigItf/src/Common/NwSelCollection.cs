using System;
using System.Linq;

namespace GarleRio.Mux.MuxConfigItf.Common
{
    /// <summary>A collection of network selections</summary>
    public class NwSelCollection : System.MarshalByRefObject
    {
        ItemCollection m_NwSels;

        public NwSelCollection()
        {
            m_NwSels = new ItemCollection();
        }

        /// <summary>Return the number of elements in the collection</summary>
        public int Count
        {
            get
            {
                int result = m_NwSels.NumItems;
                System.GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Property returing a network selection at the given index
        /// </summary>
        /// <param name="idx">Network selection index</param>
        /// <returns>The network selection that is at index 'idx' in this collection</returns>
        public CommonTypes.NwSelType this[int idx]
        {
            get
            {
                CommonTypes.NwSelType result = (CommonTypes.NwSelType)m_NwSels.GetItemAt(idx);
                System.GC.KeepAlive(this);
                return result;
            }
        }
        
        #region Public methods
        /// <summary>Clear the content of the collection</summary>
        public void Clear()
        {
            m_NwSels.ClearItems();
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Add a new network-filter to the collection
        /// </summary>
        /// <param name="nwSel">Network selection</param>
        /// <returns>True on success, false on failure</returns>
        public bool Add(CommonTypes.NwSelType nwSel)
        {
            bool result = m_NwSels.AddItem(nwSel, false);
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Add or modify a network filter
        /// </summary>
        /// <param name="nwSel">Network selection</param>
        /// <returns>True for success and false for failure</returns>
        public bool Set(CommonTypes.NwSelType nwSel)
        {
            bool result = m_NwSels.AddItem(nwSel, true);
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Remove an network filter
        /// </summary>
        /// <param name="nwSel">Network selection</param>
        /// <returns>True for success and false for failure</returns>
        public bool Remove(CommonTypes.NwSelType nwSel)
        {
            bool result = m_NwSels.RemoveItem(nwSel);
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Remove the given indexed network filter from the collection
        /// </summary>
        /// <param name="idx">The index of the network selection that needs to be removed</param>
        public void RemoveAt(int idx)
        {
            m_NwSels.RemoveItemAt(idx);
        }

        /// <summary>
        /// Gets the given network filter from the collection.  If the filter does not
        /// exist in the collection null. is returned.
        /// </summary>
        /// <param name="nwSel">The network selection that needs to be returned</param>
        /// <returns>The given network selection that need to be returned</returns>
        public CommonTypes.NwSelType Get(CommonTypes.NwSelType nwSel)
        {
            CommonTypes.NwSelType sel = (CommonTypes.NwSelType)m_NwSels.GetItem(nwSel);
            System.GC.KeepAlive(this);
            return sel;
        }
        #endregion
    }
}
