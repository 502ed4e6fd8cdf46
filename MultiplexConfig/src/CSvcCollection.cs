namespace MultiplexConfig
{
    using System;
    using System.Linq;

    using GarleRio.Mux.CommonTypes;

    /// <summary>Collection of Mux-services</summary>
    /// <remarks>Derived from CItemCollection</remarks>
    public class CSvcCollection : CItemCollection
    {
        /// <summary>Constructor</summary>
        /// <param name="gSvcs">CItemCollection object with initial contents</param>
        public CSvcCollection(CItemCollection gSvcs)
            : base(gSvcs)
        { }

        /// <summary>Constructor</summary>
        /// <param name="gSvcs">CSvcCollection object with initial new contents</param>
        public CSvcCollection(CSvcCollection gSvcs)
            : base(gSvcs)
        { }

        /// <summary>Constructor</summary>
        /// <remarks>Creates empty collection object</remarks>
        public CSvcCollection()
            : base()
        { }

        /// <summary>Get number of Muxservices</summary>
        /// <returns>Number of objects</returns>
        public int NumSvcs => NumItems;

        /// <summary>Get the Mux service Item by index</summary>
        /// <param name="iIdx">The index</param>
        /// <returns>Mux service Item on the specified index</returns>
        /// <exception cref="MuxGeneralException">No Mux services</exception>
        /// <exception cref="MuxGeneralException">Index out of bound</exception>
        public new CSvc this[int iIdx] => (CSvc)GetItemAt(iIdx);

        /// <summary>Clean the collection, removing all objects</summary>
        /// <remarks>Entire temporary and permanent contents removed</remarks>
        public void CleanSvcs()
        {
            CleanItems();
        }

        /// <summary>Append objects to the collection</summary>
        /// <param name="gSvcs">Object with contents to be appended</param>
        /// <remarks>
        /// All the objects in gSvcs are <b>appended</b> to the collection.
        /// The temporary contents of gSvcs are not copied.
        /// </remarks>
        public void AddSvcs(CSvcCollection gSvcs)
        {
            AddItems(gSvcs);
        }

        /// <summary>Add a Mux-service object to the collection</summary>
        /// <param name="gSvc">Object to be added</param>
        /// <returns>Returns true when add succeeds, false otherwise</returns>
        /// <remarks>
        /// Mux services are uniquely identified based on the SvcId.
        /// When a service with that SvcId already exists in the collection
        /// the add is not performed.
        /// </remarks>
        public bool AddSvc(CSvc gSvc)
        {
            return AddItem(gSvc);
        }

        /// <summary>Remove a Mux service object from the collection</summary>
        /// <param name="gSvc">Object to be removed</param>
        /// <remarks>Only single objects can be removed</remarks>
        public bool RemoveSvc(CSvc gSvc)
        {
            return RemoveItem(gSvc);
        }

        /// <summary>Remove a Mux-service at index</summary>
        /// <param name="iIdx">Index at which to remove Mux-services</param>
        /// <remarks>Objects are <b>erased</b></remarks>
        public void RemoveSvcAt(int iIdx)
        {
            RemoveItemAt(iIdx);
        }

        /// <summary>Get a single Mux-service</summary>
        /// <param name="gSvcSel">Selection object</param>
        /// <returns>Mux service object </returns>
        /// <remarks>
        /// If <i>gSvcSel</i> represents an index selection
        /// the service on that index is selected. In case of a SvcId selection
        /// the Mux service Item uniquely identified by the SvcId is selected.
        /// </remarks>
        public CSvc GetSvc(SvcSelType gSvcSel)
        {
            return (CSvc)GetItemSingle(gSvcSel);
        }

        /// <summary>Get a subset of Mux-service Items from the collection</summary>
        /// <param name="SvcSubsetSel">User-defined Mux-service selection</param>
        /// <returns>A subset of Mux services</returns>
        /// <remarks>
        /// A new collection is created, filled with copies of the objects in the
        /// selected subset, thus leaving the original collection unchanged.
        /// </remarks>
        public CSvcCollection GetSvcs(SvcSubsetSelType SvcSubsetSel)
        {
            ItemSubsetSelType IncSel = new ItemSubsetSelType(SvcSubsetSel.SelMethod, SvcSubsetSel.SvcSels);
            CSvcCollection SvcCollect = new CSvcCollection(GetItems(IncSel));
            GC.KeepAlive(this);
            return SvcCollect;
        }

        /// <summary>Remove a subset of Mux-services from the collection</summary>
        /// <param name="SvcSubsetSel">User-defined Mux-service selection</param>
        /// <remarks>All remaining Items remain unchanged.</remarks>
        public void FilterSvcs(SvcSubsetSelType SvcSubsetSel)
        {
            ItemSubsetSelType IncSel =
                new ItemSubsetSelType(SvcSubsetSel.SelMethod, SvcSubsetSel.SvcSels);
            FilterItems(IncSel);
        }

        /// <summary>Create a deep-copy of the Mux-services</summary>
        /// <returns>A copy of the objects</returns>
        /// <remarks>
        /// All objects are cloned, so no shared pointers exist any more.
        /// The temporary contents are removed.
        /// </remarks>
        public CSvcCollection DeepCopySvcs()
        {
            return new CSvcCollection(DeepCopy());
        }
    }
}
