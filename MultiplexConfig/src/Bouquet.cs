/*
 * Models a bouquet: a bouquet id plus two descriptor loops, layered on the original and reassigned
 * stream ids from COrgTs. It also has a GUID slot that this class stores and copies but never
 * reads. CBouquet implements IItem so generic collections can deep-copy, match, order and select
 * bouquets. Matching uses the original network id, stream id and bouquet id, while ordering uses
 * the bouquet id alone. CBouquetCollection adds bouquet-typed wrappers over CItemCollection for
 * adding, removing, indexing, selecting, filtering and deep copying, each casting base results
 * back to CBouquet.
 */
#region Imports
using System;
using System.Runtime.InteropServices;
using GarleRio.Mux.CommonTypes;
#endregion

namespace MultiplexConfig
{
    /// <summary>
    /// Bouquet Reference Counted Smart Pointer.
    /// </summary>
    public partial class CBouquet : COrgTs, IItem
    {
        #region Data members
        /// <summary>
        /// This starts as Guid.Empty and changes only through BatUid; DeepCopy carries it over
        /// unchanged.
        /// </summary>
        Guid m_BatUid;
        private BouquetIdType m_BouquetId;
        /// <summary>
        /// The constructor creates both loops empty. They are never null afterwards, because the
        /// Clear methods and DeepCopy also install new collections.
        /// </summary>
        private CDescrCollection m_gBat1LoopDescrs;
        private CDescrCollection m_gBat2LoopDescrs;
        #endregion

        #region PUBLIC INTERFACE
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="OnwId">Original network id.</param>
        /// <param name="TsId">Original transport stream id.</param>
        /// <param name="LogTsId">Original logical transport stream id.</param>
        /// <param name="BouquetId">Bouquet id.</param>
        public CBouquet(NwIdType OnwId, TsIdType TsId, LogTsIdType LogTsId,
                          BouquetIdType BouquetId)
            : base(OnwId, TsId, LogTsId)
        {
            m_BouquetId = BouquetId;
            this.m_gBat1LoopDescrs = new CDescrCollection();
            this.m_gBat2LoopDescrs = new CDescrCollection();
            // A bouquet created here has no GUID until BatUid is set, and its new ids are
            // Undefined from the base constructor.
            m_BatUid = Guid.Empty;
        }

        /// <summary>
        /// Callers can read and write this freely; nothing in this class interprets the value.
        /// </summary>
        public Guid BatUid
        {
            get { return m_BatUid; }
            set { this.m_BatUid = value; }
        }

            /// <summary>
            /// Bouquet Id.
            /// </summary>
            public BouquetIdType BouquetId
        {
            get { return m_BouquetId; }
        }
        /// <summary>
        /// Bouquet 1st level descriptor loop.
        /// </summary>
        public CDescrCollection Bat1LoopDescrs
        {
            // Returns the live collection, so descriptors added through it belong to this bouquet
            // until a Clear method replaces the loop.
            get { return this.m_gBat1LoopDescrs; }
        }
        /// <summary>
        /// Bouquet 2nd level descriptor loop.
        /// </summary>
        public CDescrCollection Bat2LoopDescrs
        {
            get { return this.m_gBat2LoopDescrs; }
        }
        #endregion

        #region IItem methods
        // Returns whether the item has complementary items.
        public bool HasRelations
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // This is true when either loop holds at least one descriptor; a bouquet with both
                // loops empty reports no relations.
                bool bRetVal = (this.m_gBat1LoopDescrs.NumDescrs > 0) ||
                               (this.m_gBat2LoopDescrs.NumDescrs > 0);
                // GC.KeepAlive keeps this instance reachable until after the counts are read.
                System.GC.KeepAlive(this);
                return bRetVal;
            }
        }

        /// <summary>
        /// The copy is built from the original ids and then given the reassigned network and stream
        /// ids, fresh deep copies of both loops and the same GUID. Changing the copy's descriptors
        /// therefore leaves this bouquet untouched.
        /// </summary>
        public virtual IItem DeepCopy()
        {
            // Create a new Bouquet.
            CBouquet Bouquet = new CBouquet(this.m_OnwId, this.m_TsId,
                                              this.m_LogTsId, this.m_BouquetId);

            // Copy the new assigned id's.
            Bouquet.m_NewOnwId = this.m_NewOnwId;
            Bouquet.m_NewTsId = this.m_NewTsId;

            // Copy the Bat1LoopDescrs.
            Bouquet.m_gBat1LoopDescrs = this.m_gBat1LoopDescrs.DeepCopyDescrs();

            // Copy the Bat2LoopDescrs.
            Bouquet.m_gBat2LoopDescrs = this.m_gBat2LoopDescrs.DeepCopyDescrs();

            // Copy uninterpreted stuff.
            Bouquet.m_BatUid = m_BatUid;

            // This keeps the bouquet reachable until its fields and loops have all been read for
            // the copy.
            System.GC.KeepAlive(this);

            return Bouquet;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IdsAreEqual(IItem gItem)
        {
            // A null item never matches.
            if (gItem == null)
                return false;

            // The cast throws InvalidCastException when gItem is not a CBouquet.
            CBouquet Bouquet = (CBouquet)gItem;
            // Identity is the original network id, original stream id and bouquet id, compared
            // with the == of those id types. The logical stream id, reassigned ids, GUID and
            // descriptors are ignored.
            bool bRetVal = (m_OnwId == Bouquet.m_OnwId
                && m_TsId == Bouquet.m_TsId
                && m_BouquetId == Bouquet.m_BouquetId);

            System.GC.KeepAlive(this);
            return bRetVal;
        }

        public virtual int Compare(IItem gItem)
        {
            // A null item counts as equal.
            if (gItem == null)
                return 0;

            CBouquet Bouquet = (CBouquet)gItem;
            // Orders by bouquet id only and returns the raw difference: bouquet ids 3 and 7 give
            // -4. Two bouquets with the same id but different streams compare as 0.
            return m_BouquetId.m_BouquetId - Bouquet.m_BouquetId.m_BouquetId;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsSelected(SelectionMethod eSelMethod, ItemSelType[] gItemSels)
        {
            // A null array selects nothing. Otherwise the first selector accepted by the
            // single-selector overload ends the search with true.
            if (gItemSels == null)
                return false;

            // We iterate over all the given item selectors;
            // if we are selected by one we return true.
            bool fSelected = false;
            for (int ii = 0; ii < gItemSels.Length; ii++)
            {
                fSelected = this.IsSelected(eSelMethod, gItemSels[ii]);
                if (fSelected == true)
                    break;
            }
            return fSelected;
        }
        #endregion

        /// <summary>
        /// Installs a new empty collection instead of emptying the old one. A reference obtained
        /// earlier from Bat1LoopDescrs keeps its descriptors and no longer affects this bouquet.
        /// </summary>
        public void ClearBat1LoopDescrs()
        {
            m_gBat1LoopDescrs = new CDescrCollection();
        }

        /// <summary>
        /// Replaces the second loop the same way.
        /// </summary>
        public void ClearBat2LoopDescrs()
        {
            m_gBat2LoopDescrs = new CDescrCollection();
        }
    }

    #region CBouquetCollection
    /// <summary>
    /// A collection of Bouquet items.
    /// </summary>
    public class CBouquetCollection : CItemCollection
    {
        #region CBouquetCollection - Constructors
        // Public constructor from a Bouquet collection.
        public CBouquetCollection(CItemCollection gBouquets)
            : base(gBouquets) { }
        /// <summary>
        /// Both constructors pass the source to the CItemCollection base, and the typed members
        /// below cast items back to CBouquet.
        /// </summary>
        public CBouquetCollection(CBouquetCollection gBouquets)
            : base(gBouquets) { }

        // Public default constructor.
        public CBouquetCollection() : base() { }
        #endregion

        #region CBouquetCollection - COM interface
        /// <summary>
        /// Return the number of bouquets in this bouquet collection.
        /// </summary>
        public int NumBouquets
        {
            get { return NumItems; }
        }
        /// <summary>
        /// C# Indexer method/property: Return the Item at the given index.
        /// </summary>
        /// <param name="iIdx">zero-based Item index</param>
        public CBouquet this[int iIdx]
        {
            get
            {
                // The cast throws InvalidCastException if the stored item is not a CBouquet.
                return (CBouquet)GetItemAt(iIdx);
            }
        }

        /// <summary>
        /// Remove all bouquets from this collection.
        /// </summary>
        public void CleanBouquets()
        {
            CleanItems();
        }

        /// <summary>
        /// Add a given CBouquetCollection to this collection.
        /// </summary>
        /// <param name="gBouquets">A Bouquet collection</param>
        public void AddBouquets(CBouquetCollection gBouquets)
        {
            AddItems(gBouquets);
        }

        /// <summary>
        /// Adds a Bouquet by reference.
        /// Returns:
        ///		True if successful, false otherwise (index out of range).
        /// </summary>
        /// <param name="gBouquet">A Bouquet object</param>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddBouquet(CBouquet gBouquet)
        {
            return AddItem(gBouquet);
        }

        /// <summary>
        /// Remove a Bouquet from the collection.
        /// Returns:
        ///		True if successful, false otherwise.
        /// </summary>
        /// <param name="gBouquet">A Bouquet object</param>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool RemoveBouquet(CBouquet gBouquet)
        {
            return RemoveItem(gBouquet);
        }

        /// <summary>
        /// Remove a Bouquet from the collection, by its index.
        /// Returns:
        ///		True if successful, false otherwise (index out of range).
        /// </summary>
        /// <param name="iIdx">The Bouquet index</param>
        public void RemoveBouquetAt(int iIdx)
        {
            // This returns nothing; handling of the index range belongs to the base RemoveItemAt.
            RemoveItemAt(iIdx);
        }

        /// <summary>
        /// Return a single Bouquet in this collection, based
        /// on the given Bouquet selector.
        /// Returns:
        ///		CloneOf(Bouquet) if an Bouquet that satisfies the
        ///		given Bouquet selector is found; nullref otherwise.
        /// </summary>
        /// <param name="gBouquetSel">The selector of the Bouquet to be returned</param>
        public CBouquet GetBouquet(BouquetSelType gBouquetSel)
        {
            // A null from GetItemSingle stays null through the cast.
            return (CBouquet)GetItemSingle(gBouquetSel);
        }

        /// <summary>
        /// Return all the Bouquets in this collection, that pass the
        /// given Bouquet subset selector.
        /// Returns:
        ///		CloneOf(collection) with all Bouquets that pass.
        ///		Returns null if no Bouquets are selected.
        /// </summary>
        /// <param name="BouquetSubsetSel">Bouquet subset selector</param>
        public CBouquetCollection GetBouquets(BouquetSubsetSelType BouquetSubsetSel)
        {
            // Create an item subset selector.
            ItemSubsetSelType gItemSubsetSel =
                new ItemSubsetSelType(
                    BouquetSubsetSel.SelMethod,
                    (ItemSelType[])BouquetSubsetSel.BouquetSels);

            // Do subset retrieval.
            CBouquetCollection gBouquets =
                new CBouquetCollection(GetItems(gItemSubsetSel));

            // By keeping a reference to the current instance
            // the CLR will NOT collect ourselves before the above
            // retrieval function has finished.
            System.GC.KeepAlive(this);

            // Return the sub-collection reference.
            return gBouquets;
        }

        /// <summary>
        /// Filter out all Bouquets in this collection that do NOT pass
        /// the given Bouquet selector. The Bouquets that pass the
        /// Bouquet subset selector are kept, the others removed.
        /// </summary>
        /// <param name="BouquetSubsetSel">Bouquet subset selector</param>
        public void FilterBouquets(BouquetSubsetSelType BouquetSubsetSel)
        {
            // Create an item subset selector.
            ItemSubsetSelType gItemSubsetSel =
                new ItemSubsetSelType(
                    BouquetSubsetSel.SelMethod,
                    (ItemSelType[])BouquetSubsetSel.BouquetSels);

            // Do filtering.
            base.FilterItems(gItemSubsetSel);
        }

        /// <summary>
        /// This method deep copies the CBouquetCollection and
        /// returns the NEW copy.
        /// </summary>
        /// <returns></returns>
        public CBouquetCollection DeepCopyBouquets()
        {
            // Wraps the base DeepCopy result in a new bouquet-typed collection.
            return new CBouquetCollection(base.DeepCopy());
        }
        #endregion
    }
    #endregion
}
