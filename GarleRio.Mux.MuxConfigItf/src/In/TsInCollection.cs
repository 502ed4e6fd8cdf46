using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;

namespace GarleRio.Mux.MuxConfigItf.In
{
    /// <summary>The collection of input TS's for the multiplexing operation</summary>
    public class TsInCollection : System.MarshalByRefObject
    {
        ItemCollection m_TsIns;

        public TsInCollection()
        {
            m_TsIns = new ItemCollection();
        }

        /// <summary>Return the number of input TS's in the collection</summary>
        public int Count
        {
            get
            {
                int result = m_TsIns.NumItems;
                System.GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Property returing an input TS at the given index
        /// </summary>
        /// <param name="idx">TS-in index</param>
        /// <returns>The input TS that is at index 'idx' in this collection</returns>
        public TsIn this[int idx]
        {
            get
            {
                TsIn result = (TsIn)m_TsIns.GetItemAt(idx);
                System.GC.KeepAlive(this);
                return result;
            }
        }
        
        #region Public methods

        /// <summary>Clear the content of the collection</summary>
        public void Clear()
        {
            m_TsIns.ClearItems();
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Add a new input TS to the collection
        /// </summary>
        /// <param name="logTsId">The internal (logical) indentification of the new TS</param>
        /// <returns>A newly created and initalized TsIn object if the TS-In is not already
        /// present in the collection and null otherwise.</returns>
        public TsIn Add(LogTsIdType logTsId)
        {
            TsIn tsIn = new TsIn(logTsId);
            if (m_TsIns.AddItem(tsIn, false))
            {
                System.GC.KeepAlive(this);
                return tsIn;
            }
            else
                return null;
        }

        /// <summary>
        /// Add or modify an input TS
        /// </summary>
        /// <param name="logTsId">The internal (logical) indentification of the new TS</param>
        /// <returns>A newly created and initalized TsIn that replaces any TS-In with the same
        /// identification already present in the collection.</returns>
        public TsIn Set(LogTsIdType logTsId)
        {
            TsIn tsIn = new TsIn(logTsId);
            m_TsIns.AddItem(tsIn, true);
            System.GC.KeepAlive(this);
            return tsIn;
        }


        /// <summary>
        /// Remove an input TS from the collection
        /// </summary>
        /// <param name="logTsId">The internal (logical) indentification of the TS that needs to be removed</param>
        /// <returns>True for success and false for failure</returns>
        public bool Remove(LogTsIdType logTsId)
        {
            bool result = m_TsIns.RemoveItem(logTsId);
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Remove the given indexed input TS from the collection
        /// </summary>
        /// <param name="idx">The index of the TS that needs to be removed</param>
        public void RemoveAt(int idx)
        {
            m_TsIns.RemoveItemAt(idx);
        }
        
        /// <summary>
        /// Gets the given input TS from the collection.  If the TS does not
        /// exist in the collection null. is returned.
        /// </summary>
        /// <param name="logTsId">The name of the input TS that needs to be returned</param>
        /// <returns>The input TS that need to be returned</returns>
        public TsIn Get(LogTsIdType logTsId)
        {
            TsIn item = (TsIn)m_TsIns.GetItem(logTsId);
            System.GC.KeepAlive(this);
            return item;
        }
        #endregion
    }
}
