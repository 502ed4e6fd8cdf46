using System;
using System.Linq;

namespace GarleRio.Mux.MuxConfigItf.Common
{
    /// <summary>Collection of descriptor re-packaging/insertion operations</summary> 
    public class DescrCollection : System.MarshalByRefObject
    {
        ItemCollection m_Descrs;

        public DescrCollection()
        {
            m_Descrs = new ItemCollection();
        }

        /// <summary>Return the number of elements in the collection</summary>
        public int Count
        {
            get
            {
                int result = m_Descrs.NumItems;
                System.GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Property returing a descriptor operation at the given index
        /// </summary>
        /// <param name="idx">Index</param>
        /// <returns>The descriptor re-packaging operation at index 'idx' in this collection</returns>
        public DescrType this[int idx]
        {
            get
            {
                DescrType result = (DescrType)m_Descrs.GetItemAt(idx);
                System.GC.KeepAlive(this);
                return result;
            }
        }

        #region Public methods

        /// <summary>Clear the content of the collection</summary>
        public void Clear()
        {
            m_Descrs.ClearItems();
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Add a new descriptor re-packaging/ insertion operation to the collection
        /// </summary>
        /// <param name="descr">Descriptor operation</param>
        /// <returns>True on success, false on failure</returns>
        public bool Add(DescrType descr)
        {
            bool result = m_Descrs.AddItem(descr, false);
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Remove the given indexed  descriptor re-packaging/ insertion operation from the collection
        /// </summary>
        /// <param name="idx">The index of the operation that needs to be removed</param>
        public void RemoveAt(int idx)
        {
            m_Descrs.RemoveItemAt(idx);
        }
        #endregion
    }
}
