using System;
using System.Linq;

namespace GarleRio.Mux.MuxConfigItf.Common
{
    /// <summary>A collection of transport stream identifications</summary>
    public class TsSelCollection : System.MarshalByRefObject
    {
        ItemCollection m_TsSels;

        public TsSelCollection()
        {
            m_TsSels = new ItemCollection();
        }

        /// <summary>Return the number of elements in the collection</summary>
        public int Count
        {
            get
            {
                int result = m_TsSels.NumItems;
                System.GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Property returing a transport selection at the given index
        /// </summary>
        /// <param name="idx">Transport selection index</param>
        /// <returns>The transport selection that is at index 'idx' in this collection</returns>
        public CommonTypes.TsSelType this[int idx]
        {
            get
            {
                CommonTypes.TsSelType result = (CommonTypes.TsSelType)m_TsSels.GetItemAt(idx);
                System.GC.KeepAlive(this);
                return result;
            }
        }
        
        #region Public methods

        /// <summary>Clear the content of the collection</summary>
        public void Clear()
        {
            m_TsSels.ClearItems();
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Add a new transport-filter to the collection
        /// </summary>
        /// <param name="tsSel">Transport selection</param>
        /// <returns>True on success, false on failure</returns>
        public bool Add(CommonTypes.TsSelType tsSel)
        {
            bool result = m_TsSels.AddItem(tsSel, false);
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Add or modify a transport filter
        /// </summary>
        /// <param name="tsSel">Transport selection</param>
        /// <returns>True for success and false for failure</returns>
        public bool Set(CommonTypes.TsSelType tsSel)
        {
            bool result = m_TsSels.AddItem(tsSel, true);
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Remove an transport filter
        /// </summary>
        /// <param name="tsSel">Transport selection</param>
        /// <returns>True for success and false for failure</returns>
        public bool Remove(CommonTypes.TsSelType tsSel)
        {
            bool result = m_TsSels.RemoveItem(tsSel);
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Remove the given indexed transport filter from the collection
        /// </summary>
        /// <param name="idx">The index of the transport selection that needs to be removed</param>
        public void RemoveAt(int idx)
        {
            m_TsSels.RemoveItemAt(idx);
        }

        /// <summary>
        /// Gets the given transport filter from the collection.  If the filter does not
        /// exist in the collection null. is returned.
        /// </summary>
        /// <param name="tsSel">The transport selection that needs to be returned</param>
        /// <returns>The given transport selection that need to be returned</returns>
        public CommonTypes.TsSelType Get(CommonTypes.TsSelType tsSel)
        {
            CommonTypes.TsSelType sel = (CommonTypes.TsSelType)m_TsSels.GetItem(tsSel);
            System.GC.KeepAlive(this);
            return sel;
        }
        #endregion
    }
}
