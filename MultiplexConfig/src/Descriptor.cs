/*
 * Represents one descriptor: its tag, private data specifier, PSI/SI scope, raw payload bytes, a
 * relocation flag and an array of attribute resolution rules. CDescr implements IItem so the
 * generic CItemCollection can copy, compare and select it. CDescrCollection wraps that collection
 * with descriptor-typed add, remove, index, select and filter calls that cast results back to
 * CDescr. DeepCopy duplicates the payload and every resolution rule, so a copy shares no arrays
 * with its source. The payload is limited to 255 bytes when the descriptor is constructed.
 */
#region Imports
using System;
using System.Runtime.InteropServices;
using GarleRio.Mux.CommonTypes;
#endregion

namespace MultiplexConfig
{
    /// <summary>
    /// Reference counted smart pointer.
    /// </summary>
    public partial class CDescr : IItem
    {
        #region Data Members
        /// <summary>
        /// Every field except m_gAttrResolutions is set only by the constructor.
        /// </summary>
        private DescrTagType m_DescrTag;
        private PrivDataSpecifierType m_PrivDataSpecifier;
        private DescrTagScope m_DescrTagScope;
        /// <summary>
        /// This may be null, and DeepCopy keeps a null payload null.
        /// </summary>
        private byte[] m_gDescrData;

        // Array of attribute resolution objects.
        private AttrResolutionType[] m_gAttrResolutions;

        // Whether or not the descriptor requires relocation of its
        // inner content and the accompaniing length.
        private bool m_bRequiresRelocation;
        #endregion

        #region PUBLIC INTERFACE


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="descrTag">A descriptor tag.</param>
        /// <param name="privDataSpecifier">private data specifier corresponding to the
        /// descriptor tag.</param>
        /// <param name="requiresRelocation">Whether or not the descriptor requires
        /// relocation of its internal content or inner+outer length.</param>
        public CDescr(DescrTagType descrTag,
                      PrivDataSpecifierType privDataSpecifier,
                      DescrTagScope tagScope,
                      byte[] descrData,
                      [MarshalAs(UnmanagedType.U1)] bool requiresRelocation)
        {
            {
                // Copy members.
                m_DescrTag = descrTag;
                m_PrivDataSpecifier = privDataSpecifier;
                m_DescrTagScope = tagScope;
                m_bRequiresRelocation = requiresRelocation;

                // descrData can be NULL, while descr data length != 0
                // if relocation is required. In that case the component
                // will provide the descriptor data at a later state.
                if (descrData != null)
                {
                    // The limit is the largest value one byte can hold. A 256-byte array throws,
                    // while 255 bytes or an empty array is accepted.
                    if (descrData.Length > 255)
                    {
                        // The exception message names the tag and the rejected length. Since the
                        // constructor throws, the new expression yields no descriptor.
                        int iDataLength = descrData.Length;
                        throw new MuxGeneralException(
                            "Invalid Descr data length." +
                            " DescrTag: " + descrTag.ToString() +
                            " DescrLength: " + iDataLength.ToString());
                    }
                }
                // The array is stored by reference, not copied. Later changes to the caller's
                // array show up in this descriptor, and DescrData hands out the same array.
                m_gDescrData = descrData;

                // Start with no attribute resolution objects.
                m_gAttrResolutions = new AttrResolutionType[0];
            }
        }

        public DescrTagType DescrTag
        {
            get { return m_DescrTag; }
        }

        public PrivDataSpecifierType PrivDataSpecifier
        {
            get { return m_PrivDataSpecifier; }
        }

        /// <summary>
        /// Whether or not this descriptor is a PSI or SI descriptor.
        /// </summary>
        public DescrTagScope TagScope
        {
            get { return m_DescrTagScope; }
        }

        public byte[] DescrData
        {
            get { return m_gDescrData; }
        }

        /// <summary>
        /// The getter hands out the live array, so writing an element through it changes this
        /// descriptor. The setter swaps in the given array as it is.
        /// </summary>
        public AttrResolutionType[] AttrResolutions
        {
            get { return m_gAttrResolutions; }
            set { m_gAttrResolutions = value; }
        }


        public bool RequiresRelocation
        {
            // MarshalAs U1 marshals the bool as a single byte for interop callers instead of the
            // default four-byte form.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_bRequiresRelocation;
            }
        }
        #endregion

        #region IItem methods
        // Returns whether the item has complementary items.
        // Descriptors are relationless.
        public bool HasRelations
        {
            // This is always false, so a descriptor never reports complementary items, unlike
            // CBouquet and CNw, whose answer depends on their descriptor loops.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return false; }
        }

        /// <summary>
        /// Builds an independent copy through the constructor, so the copied payload passes the
        /// 255-byte check again.
        /// </summary>
        public virtual IItem DeepCopy()
        {
            byte[] gNewDescrData = this.m_gDescrData;
            byte[] gCopy = null;
            if (gNewDescrData != null)
            {
                // A fresh array of the same length receives the bytes, so editing the copy's
                // payload leaves the source alone.
                gCopy = new byte[gNewDescrData.Length];
                Array.Copy(gNewDescrData, gCopy, gNewDescrData.Length);
            }

            // The tag, specifier, scope and relocation flag are passed unchanged to the new
            // descriptor's constructor.
            PrivDataSpecifierType ePrivDataSpecifier = this.m_PrivDataSpecifier;
            DescrTagType eDescrTag = this.m_DescrTag;

            // Create a copy.
            bool fRequiresRelocation = this.m_bRequiresRelocation;
            DescrTagScope tagScope = this.m_DescrTagScope;
            CDescr Descr = new CDescr(eDescrTag, ePrivDataSpecifier,
                                      tagScope, gCopy,
                                      fRequiresRelocation);

            // The resolution rules are copied element by element through each rule's own DeepCopy.
            // The new array is written straight to the private field, replacing the empty one the
            // constructor made.
            AttrResolutionType[] gAttrResolutions = this.m_gAttrResolutions;
            int iResCount = gAttrResolutions.Length;
            AttrResolutionType[] gResCopy = new AttrResolutionType[iResCount];
            for (int ii = 0; ii < gAttrResolutions.Length; ii++)
                gResCopy[ii] = gAttrResolutions[ii].DeepCopy();
            Descr.m_gAttrResolutions = gResCopy;

            return Descr;
        }

        /// <summary>
        /// Whether or not we are equal to a table item (IDescrShareType).
        /// </summary>
        /// <param name="gItem"></param>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IdsAreEqual(IItem gItem) { return false; }


        /// <summary>
        /// Compare us to a table item (IDescrShareType).
        /// Returns:
        ///		-1 : We are smaller.
        ///		 0 : We are equal.
        ///		 1 : We are greater.
        /// </summary>
        /// <param name="gItem"></param>
        public virtual int Compare(IItem gItem)
        {
            // A null item compares as equal rather than throwing.
            if (gItem == null)
                return 0;

            // The cast throws InvalidCastException when gItem is not a CDescr.
            CDescr Descr = (CDescr)gItem;
            // Returns the raw difference of the tag values, not just -1, 0 or 1. Tags 77 and 72
            // give 5 and the reverse gives -5, so callers should test only the sign.
            return m_DescrTag.m_DescrTag - Descr.m_DescrTag.m_DescrTag;
        }

        /// <summary>
        /// Select us according to the given SelMethod.
        /// Returns:
        ///		True: If we are selected.
        ///		False: If we are not selected.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsSelected(SelectionMethod eSelMethod, ItemSelType[] gItemSels)
        {
            // A null selector array selects nothing. An empty array also ends with false, because
            // the loop never runs.
            if (gItemSels == null)
                return false;

            // We iterate over all the given item selectors;
            // if we are selected by one we return true.
            bool fSelected = false;
            for (int ii = 0; ii < gItemSels.Length; ii++)
            {
                // Each selector is checked by the single-selector IsSelected overload. The first
                // match ends the loop, so the selectors act as alternatives.
                fSelected = this.IsSelected(eSelMethod, gItemSels[ii]);
                if (fSelected == true)
                    break;
            }
            return fSelected;
        }
        #endregion
    }

    #region CDescrCollection
    /// <summary>
    /// A collection of Item items.
    /// </summary>
    public class CDescrCollection : CItemCollection
    {
        #region CDescrCollection - Constructors
        // Public constructor from a Descr collection.
        public CDescrCollection(CItemCollection gDescrs) : base(gDescrs) { }
        /// <summary>
        /// Both constructors hand the source to the CItemCollection base. The typed members below
        /// then cast each stored item back to CDescr.
        /// </summary>
        public CDescrCollection(CDescrCollection gDescrs) : base(gDescrs) { }

        // Public default constructor.
        public CDescrCollection() : base() { }
        #endregion

        #region CDescrCollection - C# public interface
        /// <summary>
        /// Return the number of descrs in this descr collection.
        /// </summary>
        public int NumDescrs
        {
            get { return NumItems; }
        }

        /// <summary>
        /// C# Indexer method/property: Return the Item at the given index.
        /// </summary>
        /// <param name="iIdx">zero-based Item index</param>
        public CDescr this[int iIdx]
        {
            get
            {
                // The cast throws InvalidCastException if the base collection holds an item that
                // is not a CDescr.
                return (CDescr)GetItemAt(iIdx);
            }
        }
        #endregion

        #region CDescrCollection - COM interface
        /// <summary>
        /// Remove all descrs from this collection.
        /// </summary>
        public void CleanDescrs()
        {
            CleanItems();
        }

        /// <summary>
        /// Add a given CDescrCollection to this collection.
        /// </summary>
        /// <param name="gDescrs">A Descr collection</param>
        public void AddDescrs(CDescrCollection gDescrs)
        {
            AddItems(gDescrs);
        }

        /// <summary>
        /// Adds a Descr by reference.
        /// Returns:
        ///		True if successful, false otherwise (index out of range).
        /// </summary>
        /// <param name="gDescr">A Descr object</param>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddDescr(CDescr gDescr)
        {
            return AddItem(gDescr);
        }

        /// <summary>
        /// Remove a Descr from the collection.
        /// Returns:
        ///		True if successful, false otherwise.
        /// </summary>
        /// <param name="gDescr"></param>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool RemoveDescr(CDescr gDescr)
        {
            return RemoveItem(gDescr);
        }

        /// <summary>
        /// Remove a Descr from the collection, by its index.
        /// Returns:
        ///		True if successful, false otherwise (index out of range).
        /// </summary>
        /// <param name="iIdx">The Descr index</param>
        public void RemoveDescrAt(int iIdx)
        {
            // This wrapper returns nothing, whatever the base RemoveItemAt does with an index that
            // is out of range.
            RemoveItemAt(iIdx);
        }

        /// <summary>
        /// Return a single Descr in this collection, based
        /// on the given Descr selector.
        /// Returns:
        ///		CloneOf(Descr) if an Descr that satisfies the
        ///		given Descr selector is found; nullref otherwise.
        /// </summary>
        /// <param name="gDescrSel">The selector of the Descr to be returned</param>
        public CDescr GetDescrSingle(DescrSelType gDescrSel)
        {
            // The base result is cast, so a null from GetItemSingle comes back as null.
            return (CDescr)GetItemSingle(gDescrSel);
        }

        /// <summary>
        /// Return a new collection with all the Descrs in this collection,
        /// which satisfy the given Descr selector.
        /// Returns:
        ///		CloneOf(collection) with all Descrs that pass.
        /// </summary>
        /// <param name="gDescrSel">The Descr selector of the Descrs to be returned</param>
        public CDescrCollection GetDescrGroup(DescrSelType gDescrSel)
        {
            // Wraps the base group result in a new CDescrCollection through the CItemCollection
            // constructor.
            return new CDescrCollection(GetItemGroup(gDescrSel));
        }

        /// <summary>
        /// Return all the Descrs in this collection, that pass the
        /// given Descr subset selector.
        /// Returns:
        ///		CloneOf(collection) with all Descrs that pass.
        ///		Returns null if no Descrs are selected.
        /// </summary>
        /// <param name="DescrSubsetSel">Descr subset selector</param>
        public CDescrCollection GetDescrs(DescrSubsetSelType DescrSubsetSel)
        {
            // Create an item subset selector.
            ItemSubsetSelType gItemSubsetSel =
                new ItemSubsetSelType(
                    DescrSubsetSel.SelMethod,
                    (ItemSelType[])DescrSubsetSel.DescrSels);

            // Do subset retrieval.
            CDescrCollection gDescrs =
                new CDescrCollection(GetItems(gItemSubsetSel));

            // By keeping a reference to the current instance
            // the CLR will NOT collect ourselves before the above
            // retrieval function has finished.
            System.GC.KeepAlive(this);

            // Return the sub-collection reference.
            return gDescrs;
        }

        /// <summary>
        /// This method deep copies the CDescrCollection and
        /// returns the NEW copy.
        /// </summary>
        /// <returns></returns>
        public CDescrCollection DeepCopyDescrs()
        {
            // Wraps the base DeepCopy result the same way, typed as a descriptor collection.
            return new CDescrCollection(base.DeepCopy());
        }

        /// <summary>
        /// Filter out all Descrs in this collection that do NOT pass
        /// the given Descr selector. The Descrs that pass the
        /// Descr subset selector are kept, the others removed.
        /// </summary>
        /// <param name="DescrSubsetSel">Descr subset selector</param>
        public void FilterDescrs(DescrSubsetSelType DescrSubsetSel)
        {
            // Create an item subset selector.
            ItemSubsetSelType gItemSubsetSel =
                new ItemSubsetSelType(
                    DescrSubsetSel.SelMethod,
                    (ItemSelType[])DescrSubsetSel.DescrSels);

            // Do filtering.
            base.FilterItems(gItemSubsetSel);
        }
        #endregion
    }
    #endregion
}
