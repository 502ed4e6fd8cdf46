using GarleRio.Mux.CommonTypes;
using System;
using System.Linq;

namespace GarleRio.Mux.MuxConfigItf.Common
{
    /// <summary>Descriptor filter for the descriptors in an input TS loop</summary>
    public class DescrFilter : System.MarshalByRefObject
    {
        // Implementation notes: we combine WHITELIST - BLACKLIST. The default is WHITELIST.
        // This default is selected is the filter-collection is empty.
        SelectionMethod m_FilterType;
        ItemCollection m_DescrSels;

        /// <summary>The id/tag filter method</summary>
        public SelectionMethod FilterType { get { return m_FilterType; } set { m_FilterType = value; } }

        public DescrFilter()
        {
            m_DescrSels = new ItemCollection();
            FilterType = SelectionMethod.Positive;
        }

        /// <summary>Return the number of elements in the collection</summary>
        public int Count
        {
            get
            {
                int result = m_DescrSels.NumItems;
                System.GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Property returing a descriptor selection at the given index
        /// </summary>
        /// <param name="idx">Index</param>
        /// <returns>The descriptor selection at index 'idx' in this collection</returns>
        public DescrSelType this[int idx]
        {
            get
            {
                DescrSelType result = (DescrSelType)m_DescrSels.GetItemAt(idx);
                System.GC.KeepAlive(this);
                return result;
            }
        }

        #region Public methods

        /// <summary>Clear the content of the collection</summary>
        public void Clear()
        {
            m_DescrSels.ClearItems();
            FilterType = CommonTypes.SelectionMethod.Positive;
        }

        /// <summary>
        /// Add a new descriptor re-filtering operation to the collection
        /// </summary>
        /// <param name="descrSel">Descriptor selection</param>
        /// <returns>True on success, false on failure</returns>
        public bool Add(DescrSelType descrSel)
        {
            bool result = m_DescrSels.AddItem(descrSel, false);
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Add a new descriptor selection to the collection. If a selection
        /// with the same ID already exists, it will be replaced.
        /// </summary>
        /// <param name="descrSel">Descriptor selection</param>
        /// <returns>True for success and false for failure</returns>
        public bool Set(DescrSelType descrSel)
        {
            bool result = m_DescrSels.AddItem(descrSel, true);
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Remove the selected descriptor selection from the collection
        /// </summary>
        /// <param name="descrSel">Selection to be removed</param>
        /// <returns>True on success, false on failure</returns>
        public bool Remove(DescrSelType descrSel)
        {
            bool result = m_DescrSels.RemoveItem(descrSel);
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Remove the given indexed descriptor selection from the collection
        /// </summary>
        /// <param name="idx">The index of the selection that needs to be removed</param>
        public void RemoveAt(int idx)
        {
            m_DescrSels.RemoveItemAt(idx);
        }

        /// <summary>
        /// Gets the given filter from the collection.  If the filter does not
        /// exist in the collection null. is returned.
        /// </summary>
        /// <param name="descrSel">Descriptor-selection to be retrieved</param>
        /// <returns>The requested descriptor-selection else null</returns>
        public DescrSelType Get(DescrSelType descrSel)
        {
            DescrSelType sel = (DescrSelType)m_DescrSels.GetItem(descrSel);
            System.GC.KeepAlive(this);
            return sel;
        }
        #endregion
    }
}
