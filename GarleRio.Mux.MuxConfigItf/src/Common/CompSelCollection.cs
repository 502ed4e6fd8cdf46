using System;
using System.Linq;

namespace GarleRio.Mux.MuxConfigItf.Common
{
    /// <summary>A collection of cpmponent filters. ComponentFilters are used to select a collection of components</summary>
    public class CompSelCollection : System.MarshalByRefObject
    {
        ItemCollection m_CompSels;

        public CompSelCollection()
        {
            m_CompSels = new ItemCollection();
        }

        /// <summary>Return the number of elements in the collection</summary>
        public int Count
        {
            get
            {
                int result = m_CompSels.NumItems;
                System.GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Property returing a component selection at the given index
        /// </summary>
        /// <param name="idx">Component filter index</param>
        /// <returns>The component selection at index 'idx' in this collection</returns>
        public CommonTypes.CompSelType this[int idx]
        {
            get
            {
                CommonTypes.CompSelType result = (CommonTypes.CompSelType)m_CompSels.GetItemAt(idx);
                System.GC.KeepAlive(this);
                return result;
            }
        }
        
        #region Public methods

        /// <summary>Clear the content of the collection</summary>
        public void Clear()
        {
            m_CompSels.ClearItems();
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Add a new component-filter to the collection
        /// </summary>
        /// <param name="compSel">Component selection</param>
        /// <returns>True on success, false on failure</returns>
        public bool Add(CommonTypes.CompSelType compSel)
        {
            bool result = m_CompSels.AddItem(compSel, false);
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Add or modify a filter
        /// </summary>
        /// <param name="compSel">Component selection</param>
        /// <returns>True for success and false for failure</returns>
        public bool Set(CommonTypes.CompSelType compSel)
        {
            bool result = m_CompSels.AddItem(compSel, true);
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Remove an filter
        /// </summary>
        /// <param name="compSel">Component selection</param>
        /// <returns>True for success and false for failure</returns>
        public bool Remove(CommonTypes.CompSelType compSel)
        {
            bool result = m_CompSels.RemoveItem(compSel);
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Remove the given indexed component filter from the collection
        /// </summary>
        /// <param name="idx">The index of the component selection that needs to be removed</param>
        public void RemoveAt(int idx)
        {
            m_CompSels.RemoveItemAt(idx);
        }

        /// <summary>
        /// Gets the given component filter from the collection.  If the filter does not
        /// exist in the collection null. is returned.
        /// </summary>
        /// <param name="compSel">The selection that needs to be returned</param>
        /// <returns>The given component selection that need to be returned</returns>
        public CommonTypes.CompSelType Get(CommonTypes.CompSelType compSel)
        {
            CommonTypes.CompSelType sel = (CommonTypes.CompSelType)m_CompSels.GetItem(compSel);
            System.GC.KeepAlive(this);
            return sel;
        }
       #endregion
    }
}
