using GarleRio.Mux.CommonTypes;
using System;
using System.Linq;

namespace GarleRio.Mux.MuxConfigItf.Common
{
    /// <summary>A collection of service filters. ServiceFilters are used to select a collection of services</summary>
    public class SvcSelCollection : System.MarshalByRefObject
    {
        ItemCollection m_SvcSels;

        public SvcSelCollection()
        {
            m_SvcSels = new ItemCollection();
        }

        /// <summary>Return the number of elements in the collection</summary>
        public int Count
        {
            get
            {
                int result = m_SvcSels.NumItems;
                System.GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Property returning a service filter at the given index
        /// </summary>
        /// <param name="idx">Service filter index</param>
        /// <returns>The service filter at index 'idx' in this collection</returns>
        public SvcSelType this[int idx]
        {
            get
            {
                SvcSelType result = (SvcSelType)m_SvcSels.GetItemAt(idx);
                System.GC.KeepAlive(this);
                return result;
            }
        }
        
        #region Public methods

        /// <summary>Clear the content of the collection</summary>
        public void Clear()
        {
            m_SvcSels.ClearItems();
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Add a new service-filter to the collection
        /// </summary>
        /// <param name="svcSel">Service selection</param>
        /// <returns>True on success, false on failure</returns>
        public bool Add(SvcSelType svcSel)
        {
            bool result = m_SvcSels.AddItem(svcSel, false);
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Add or modify a service filter to the collection
        /// </summary>
        /// <param name="svcSel">Service selection</param>
        /// <returns>True for success and false for failure</returns>
        public bool Set(SvcSelType svcSel)
        {
            bool result = m_SvcSels.AddItem(svcSel, true);
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Remove an service filter from the collection
        /// </summary>
        /// <param name="svcSel">Service selection</param>
        /// <returns>True for success and false for failure</returns>
        public bool Remove(SvcSelType svcSel)
        {
            bool result = m_SvcSels.RemoveItem(svcSel);
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Remove the given indexed service filter from the collection
        /// </summary>
        /// <param name="idx">The index of the service selection that needs to be removed</param>
        public void RemoveAt(int idx)
        {
            m_SvcSels.RemoveItemAt(idx);
        }

        /// <summary>
        /// Gets the given service filter from the collection.  If the filter does not
        /// exist in the collection null. is returned.
        /// </summary>
        /// <param name="svcSel">The service selection that needs to be returned</param>
        /// <returns>The given service selection that need to be returned</returns>
        public SvcSelType Get(SvcSelType svcSel)
        {
            SvcSelType sel = (SvcSelType)m_SvcSels.GetItem(svcSel);
            System.GC.KeepAlive(this);
            return sel;
        }
        #endregion
    }
}
