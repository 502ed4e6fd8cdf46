/*
 * Keeps an ordered array of IItem entries and changes it by swapping in a new array through
 * Array.Resize whenever the count changes. The adding methods compare identities with IdsAreEqual
 * by linear scan and then skip, append or overwrite, so each identity enters only once. Removal
 * shifts later entries down and trims. Selection runs every entry through IsSelected under an
 * inclusive or exclusive rule and either returns the survivors as a new collection or installs
 * them in place. Sorting passes the array to Array.Sort with this class as comparer, which defers
 * to IItem.Compare, and the nested enumerator walks the collection by index.
 */
using GarleRio.Mux.CommonTypes;
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace MultiplexConfig
{
    //! Collection of objects based on IItem interface
    public class CItemCollection : IComparer, IEnumerable
    {
        #region Data members

        /// <summary>
        /// Every constructor here sets this to a non-null array whose length is exactly the item
        /// count. Each length change allocates a new array, so anyone still holding the old array
        /// does not see it.
        /// </summary>
        private IItem[] m_gItems; //!< Collection of items

        #endregion

        #region Private and protected methods

        /// <summary>
        /// Wraps the given array without copying it; DeepCopy and GetItems use this to return the
        /// arrays they have just built.
        /// </summary>
        private CItemCollection(IItem[] gItems)
        {
            m_gItems = gItems;
        }

        protected CItemCollection(CItemCollection gItems)
        {
            // Shares the source's array instance rather than copying it, so in-place writes show
            // in both until one side resizes; use DeepCopy for independent contents.
            m_gItems = gItems.m_gItems;
        }

        protected CItemCollection()
        {
            // An empty array rather than null lets Length and every loop handle zero items without
            // checks.
            m_gItems = new IItem[0];
        }

        protected int NumItems
        {
            get { return m_gItems.Length; }
        }

        protected IItem GetItemAt(int Idx)
        {
            return m_gItems[Idx];
        }

        //! IComparer method (to support sorting of collections)
        int IComparer.Compare(Object gItem1, Object gItem2)
        {
            // Hack: Runtime sometimes crashes when making call to static function used as
            // a callback function while referring to static context to C# code in a
            // differnt compilation.
            // https://github.com/dotnet/roslyn/issues/1680
            // In this case, the last operation in the static function that calls this
            // function is System.Array.Sort. System is a higher-level namespace.
            // Workaround: Increase reference count on this when doing Array.Sort
            int iRet = ((IItem)gItem1).Compare((IItem)gItem2);
            // Keeps this comparer reachable until the item comparison has returned, which covers
            // the whole Array.Sort in SortItems.
            GC.KeepAlive(this);
            return iRet;
        }

        //! Clean all items of the collection
        protected void CleanItems()
        {
            m_gItems = new IItem[0];
        }

        //! Return a copy of this instance
        protected CItemCollection DeepCopy()
        {
            int iCur;
            IItem[] aItem;
            // Each entry is replaced by its own DeepCopy and order is kept, so the new collection
            // shares neither the array nor the items.
            aItem = new IItem[m_gItems.Length];
            for (iCur = 0; iCur < m_gItems.Length; iCur++)
                aItem[iCur] = m_gItems[iCur].DeepCopy();

            // The result is a plain CItemCollection from the private constructor, whatever type
            // this instance is.
            return (new CItemCollection(aItem));
        }

        //! Add collection of items to the current collection.
        protected internal void AddItems(CItemCollection gItems)
        {
            // If pointer is valid
            if (gItems != null)
            {
                // Slots from this index on are filled compactly, and the final resize drops those
                // left unused by duplicates.
                int iNumCurItems = m_gItems.Length; // Store current number of items
                int iCurItem = iNumCurItems;        // Index to next item to add

                // Ask the system to modify the length of m_aItems to fit the specified
                // number of elements.
                Array.Resize(ref m_gItems, gItems.m_gItems.Length + iNumCurItems);

                // Now do a loop though all input pItems
                for (int iInItem = 0; iInItem < gItems.m_gItems.Length; iInItem++)
                {
                    IItem pCurInItem = gItems.m_gItems[iInItem];

                    // See if an item with the same ID is already present.
                    bool bFound = false;
                    // The scan runs to iCurItem, so it also covers items added earlier in this
                    // loop. Example: current [A] and incoming [B, A, B] grow the array to 4; B
                    // goes to slot 1, A and the second B are skipped, and the trim leaves [A, B].
                    for (int iPrevInItem = 0; iPrevInItem < iCurItem; iPrevInItem++)
                    {
                        bFound = pCurInItem.IdsAreEqual(m_gItems[iPrevInItem]);
                        if (bFound) break;
                    }

                    // If an item with identical ID is not present,
                    if (!bFound)
                    {
                        // Add the item.
                        m_gItems[iCurItem] = pCurInItem;
                        iCurItem++;
                    }
                }
                // Tell to the system that the array needs to fit the actual number of
                // items.
                Array.Resize(ref m_gItems, iCurItem);
            }
        }

        // Add item, new item added or existing item replaced. Added item if new else
        // return TRUE else return FALSE
        [return: MarshalAs(UnmanagedType.U1)]
        protected bool AddOrReplaceItem(IItem gItem)
        {
            // Check input
            if (gItem == null)
                return false;

            // See if an item with the same ID is already present.
            bool bItemFound = false;
            // Declared outside the loop so it still holds the matching index after the break.
            int iCurItemIdx;
            for (iCurItemIdx = 0; iCurItemIdx < m_gItems.Length; iCurItemIdx++)
            {
                bItemFound = gItem.IdsAreEqual(m_gItems[iCurItemIdx]);
                if (bItemFound)
                    break;
            }

            // If an item with identical ID is not present.
            if (bItemFound == false)
            {
                // Modify the length of m_aItems to fit +1 element.
                Array.Resize(ref m_gItems, m_gItems.Length + 1);
                // Add the new item
                m_gItems[m_gItems.Length - 1] = gItem;
            }
            else
            {
                // Replace existing with new item
                m_gItems[iCurItemIdx] = gItem;
            }

            // Return true if new item was added, false if item existed already
            return !bItemFound;
        }

        //! Add new items and replace existing items with same ID.
        protected void AddOrReplaceItems(CItemCollection gItems)
        {
            // If pointer is valid
            if (gItems != null)
            {
                // Same pass as AddItems, but a match overwrites the slot it was found in, and the
                // last duplicate wins. Example: current [A] and incoming [A', B, B'] give A' at
                // slot 0, B at slot 1, then B' over slot 1, trimmed to [A', B'].
                int iCurItem,               // Index to next item to add
                    iPrevInItem,            // Index of the item being compared
                    iNumCurItems = m_gItems.Length;  // Store current number of items

                // The index of where to add new items.
                iCurItem = iNumCurItems;

                // Ask the system to modify the length of m_aItems to fit the specified
                // number of elements.
                Array.Resize(ref m_gItems, gItems.m_gItems.Length + iNumCurItems);

                // Now do a loop though all input pItems
                for (int iInItem = 0; iInItem < gItems.m_gItems.Length; iInItem++)
                {
                    IItem pCurInItem = gItems.m_gItems[iInItem];

                    // See if an item with the same ID is already present.
                    bool bFound = false;
                    for (iPrevInItem = 0; iPrevInItem < iCurItem; iPrevInItem++)
                    {
                        bFound = pCurInItem.IdsAreEqual(m_gItems[iPrevInItem]);
                        if (bFound) break;
                    }

                    // If an item with identical ID is not present,
                    if (!bFound)
                    {
                        // Add the item.
                        m_gItems[iCurItem] = pCurInItem;
                        iCurItem++;
                    }
                    else
                    {
                        // Replace the existing item.
                        m_gItems[iPrevInItem] = pCurInItem;
                    }
                }
                // Tell to the system that the array needs to fit the actual number of
                // items.
                Array.Resize(ref m_gItems, iCurItem);
            }
        }

        // Add new item to the list.Return TRUE if new item was added or FALSE if item already existed
        [return: MarshalAs(UnmanagedType.U1)]
        protected bool AddItem(IItem gItem)
        {
            // Check input
            if (gItem == null)
                return false;

            // See if an item with the same ID is already present.
            bool bItemFound = false;
            // Unlike AddOrReplaceItem, a match leaves the existing entry untouched, and the call
            // returns false.
            int iCurItemIdx;
            for (iCurItemIdx = 0; iCurItemIdx < m_gItems.Length; iCurItemIdx++)
            {
                bItemFound = gItem.IdsAreEqual(m_gItems[iCurItemIdx]);
                if (bItemFound)
                    break;
            }

            // If an item with identical ID is not present.
            if (bItemFound == false)
            {
                // Modify the length of m_aItems to fit +1 element.
                Array.Resize(ref m_gItems, m_gItems.Length + 1);
                // Add the new item
                m_gItems[m_gItems.Length - 1] = gItem;
            }

            // Return true if new item was added, false if item existed already
            return !bItemFound;
        }

        //! Sort the items (using IItem::Compare method)
        protected void SortItems()
        {
            // Sort the array using the Compare method of IItem interface
            Array.Sort(m_gItems, this);
        }

        //! Remove an item from the configuration.
        [return: MarshalAs(UnmanagedType.U1)]
        protected bool RemoveItem(IItem gItem)
        {
            // Check input
            if (gItem == null)
                return false;

            // Search for item of same ID
            for (int i = 0; i < m_gItems.Length; i++)
                if (gItem.IdsAreEqual(m_gItems[i]))
                {
                    // Only the first match is removed; the adding methods leave at most one entry
                    // per identity.
                    RemoveItemAt(i);
                    return true;
                }

            // Item with specified ID not found
            return false;
        }

        //! Remove an item from the collection at a specific index
        protected void RemoveItemAt(int iIdx)
        {
            // Rotate-left all elements following at iIdx
            while (iIdx < m_gItems.Length - 1)
            {
                // Example: removing index 1 from [A, B, C] shifts to [A, C, C], and the resize
                // trims it to [A, C]. iIdx must be a valid index, because on an empty array the
                // resize length would be -1.
                m_gItems[iIdx] = m_gItems[iIdx + 1];
                iIdx++;
            }

            // Ask the system to modify the length of m_aItems to fit the "new" number of
            // elements.
            Array.Resize(ref m_gItems, m_gItems.Length - 1);
        }

        //! Get the first item from the collection that matches item selector criterium or return nullptr.
        protected internal IItem GetItemSingle(ItemSelType gItemSel)
        {
            // Check inputs
            if (gItemSel == null)
                return (null);

            // Returns the first match in array order, which after SortItems is sort order, and
            // always tests with INCLUSIVE.
            for (int i = 0; i < m_gItems.Length; i++)
                if (m_gItems[i].IsSelected(SelectionMethod.Positive, gItemSel))
                    return m_gItems[i];

            // If item not found return null.
            return (null);
        }

        //! Get a subset from the items matcher a certain criterium.
        protected internal CItemCollection GetItemGroup(ItemSelType gItemSel)
        {
            // Wraps the single selector in an inclusive subset so the selection logic lives only
            // in GetItems.
            var gRet = GetItems(new ItemSubsetSelType(SelectionMethod.Positive, new ItemSelType[] { gItemSel }));
            // Keeps this instance reachable until GetItems has returned.
            GC.KeepAlive(this);
            return gRet;
        }

        //! Get a subset from the items matcher a certain criterium.
        protected CItemCollection GetItems(ItemSubsetSelType ItemSubsetSel)
        {
            IItem[] aItem = null;
            // The buffer is sized for the case where every entry is selected and is trimmed
            // afterwards; an empty source gives an empty collection.
            aItem = new IItem[m_gItems.Length];

            int iSize = 0;
            for (int iCurItemIdx = 0; iCurItemIdx < m_gItems.Length; iCurItemIdx++)
            {
                bool bSelected = m_gItems[iCurItemIdx].IsSelected(ItemSubsetSel.SelMethod, ItemSubsetSel.ItemSels);
                // An entry is kept when IsSelected is true under INCLUSIVE or false under
                // EXCLUSIVE. Any other SelMethod value keeps nothing.
                if ((bSelected && (ItemSubsetSel.SelMethod == SelectionMethod.Positive)) ||
                  (!bSelected && (ItemSubsetSel.SelMethod == SelectionMethod.Negative)))
                {
                    aItem[iSize] = m_gItems[iCurItemIdx];
                    iSize++;
                }
            }

            Array.Resize(ref aItem, iSize);

            // The new collection holds references to the same item objects, so changing an item
            // shows in both collections.
            return (new CItemCollection(aItem));
        }

        //! Filter the items matcher a certain criterium
        protected void FilterItems(ItemSubsetSelType ItemSubsetSel)
        {
            IItem[] aItem = null;
            aItem = new IItem[m_gItems.Length];

            int iSize = 0;
            for (int iCurItemIdx = 0; iCurItemIdx < m_gItems.Length; iCurItemIdx++)
            {
                bool bSelected = m_gItems[iCurItemIdx].IsSelected(ItemSubsetSel.SelMethod, ItemSubsetSel.ItemSels);
                // Same keep rule as GetItems.
                if ((bSelected && (ItemSubsetSel.SelMethod == SelectionMethod.Positive)) ||
                  (!bSelected && (ItemSubsetSel.SelMethod == SelectionMethod.Negative)))
                {
                    aItem[iSize] = m_gItems[iCurItemIdx];
                    iSize++;
                }
            }

            Array.Resize(ref aItem, iSize);

            // Replaces the array in place; a collection made from this one through the copy
            // constructor keeps the old array.
            m_gItems = aItem;
        }

        //! IEnumerable method to support item enumeration.
        IEnumerator IEnumerable.GetEnumerator()
        {
            // The enumerator holds the collection rather than its array, so it reads whatever
            // array is current at each step.
            return (new CItemCollection.Enumerator(this));
        }

        protected IItem this[int iIdx]
        {
            get { return m_gItems[iIdx]; }
        }

        #endregion
        
        //! Collection item enumerator class.
        protected class Enumerator : IEnumerator
        {
            /// <summary>
            /// Starts at -1, before the first item, so the first MoveNext lands on index 0.
            /// </summary>
            int m_iCurrent;
            CItemCollection m_gItems;

            internal Enumerator(CItemCollection gItems)
            {
                m_iCurrent = -1;
                m_gItems = gItems;
            }

            Object IEnumerator.Current
            {
                get
                {
                    // Reading past the end throws instead of returning stale data.
                    if (m_iCurrent >= m_gItems.NumItems)
                        throw new InvalidOperationException();

                    var gRet = m_gItems[m_iCurrent];
                    // Workaround for the runtime bug
                    GC.KeepAlive(this);

                    return gRet;
                }
            }

            /// <summary>
            /// The bool crosses to native callers as a single byte.
            /// </summary>
            [return: MarshalAs(UnmanagedType.U1)]
            bool IEnumerator.MoveNext()
            {
                m_iCurrent++;

                // Each call still increments, so once past the end every later call returns false
                // until Reset.
                if (m_iCurrent >= m_gItems.NumItems)
                {
                    // Workaround for the runtime bug
                    GC.KeepAlive(this);
                    return false;
                }

                return true;
            }

            void IEnumerator.Reset()
            {
                // Back to before the first item, as after construction.
                m_iCurrent = -1;
            }
        }
    }
}
