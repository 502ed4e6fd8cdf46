namespace MultiplexConfig
{
    using System;
    using System.Linq;

    using GarleRio.Mux.CommonTypes;

    /// <summary>Collection of TS-Items</summary>
    /// <remarks>Derived from CItemCollection</remarks>
    public class CTsCollection : CItemCollection
    {
        /// <summary>Constructor</summary>
        /// <param name="gTss">CItemCollection object with initial contents</param>
        public CTsCollection(CItemCollection gTss)
                : base(gTss)
        { }

        /// <summary>Constructor</summary>
        /// <param name="gTss">CTsCollection object with initial new contents</param>
        public CTsCollection(CTsCollection gTss)
                : base(gTss)
        { }

        /// <summary>Constructor</summary>
        /// <remarks>Creates empty collection object</remarks>
        public CTsCollection()
                : base()
        { }

        /// <summary>Get number of TSs</summary>
        /// <returns>Number of objects</returns>
        public int NumTss => NumItems;

        /// <summary>Get the TS Item by index</summary>
        /// <param name="iIdx">The index</param>
        /// <returns>TS Item on the specified index</returns>
        /// <exception cref="MuxGeneralException">No TSs</exception>
        /// <exception cref="MuxGeneralException">Index out of bound</exception>
        public new CTs this[int iIdx] => (CTs)GetItemAt(iIdx);

        /// <summary>Clean the collection, removing all objects</summary>
        /// <remarks>Entire temporary and permanent contents removed</remarks>
        public void CleanTss()
        {
            CleanItems();
        }

        /// <summary>Append objects to the collection</summary>
        /// <param name="gTss">Object with contents to be appended</param>
        /// <remarks>
        /// All the objects in gTss are <b>appended</b> to the collection.
        /// The temporary contents of gTss are not copied.
        /// </remarks>
        public void AddTss(CTsCollection gTss)
        {
            AddItems(gTss);
        }

        /// <summary>Add a TS object to the collection</summary>
        /// <param name="gTs">Object to be added</param>
        /// <returns>Returns true when add succeeds, false otherwise</returns>
        /// <remarks>
        /// TSs are uniquely idenitfied on TSID (and ONWID) only.
        /// When a TS with that TSID already exists in the collection
        /// the add is not performed, regardless of logicalTSID.
        /// </remarks>
        public bool AddTs(CTs gTs)
        {
            return AddItem(gTs);
        }

        /// <summary>Remove a TS object from the collection</summary>
        /// <param name="gTs">Object to be removed</param>
        /// <remarks>Only single objects can be removed</remarks>
        public bool RemoveTs(CTs gTs)
        {
            return RemoveItem(gTs);
        }

        /// <summary>Remove a TS at index</summary>
        /// <param name="iIdx">Index at which to remove TSs</param>
        /// <remarks>Objects are <b>erased</b></remarks>
        public void RemoveTsAt(int iIdx)
        {
            RemoveItemAt(iIdx);
        }

        /// <summary>Get a single TS</summary>
        /// <param name="gSel">Selection object</param>
        /// <returns>TS object Item</returns>
        /// <remarks>
        /// If <i>gSel</i> represents an index selection
        /// the TS on that index is selected. In case of a LogTsId selection
        /// or TsId/ONWID selection the TS Item uniquely identified by the
        /// LogTsId or TSId/ONWID is selected.
        /// </remarks>
        public CTs GetTs(ItemSelType gSel)
        {
            LogSelType LogSel = gSel as LogSelType;
            DvbSelType DvbSel = gSel as DvbSelType;
            if (LogSel != null)
            {
                return (CTs)GetItemSingle(new LogTsSelType(LogSel.LogTsId));
            }
            if (DvbSel != null)
            {
                NwIdType OnwId = DvbSel.OnwId;
                TsIdType TsId  = DvbSel.TsId;
                return (CTs)GetItemSingle(new DvbTsSelType(OnwId, TsId));
            }
            throw new MuxGeneralException("Unknown TS Selection (2) type" + "Type: " + gSel.ToString());
        }

        /// <summary>Get a single TS</summary>
        /// <param name="gTsSel">Tsselection object</param>
        /// <returns>TS object Item</returns>
        /// <remarks>
        /// If <i>gTsSel</i> represents an index selection
        /// the TSs on that index is selected. In case of a LogTsId selection
        /// or TsId/ONWID selection the TS Item uniquely identified by the
        /// LogTsId or TSId/ONWID is selected.
        /// </remarks>
        public CTs GetTs(TsSelType gTsSel)
        {
            return (CTs)GetItemSingle(gTsSel);
        }

        /// <summary>Get a subset of TSs from the collection</summary>
        /// <param name="TsSubsetSel">User-defined Ts selection</param>
        /// <returns>A subset of TSs</returns>
        /// <remarks>
        /// A new collection is created, filled with copies of the objects in the
        /// selected subset, thus leaving the original collection unchanged.
        /// </remarks>
        public CTsCollection GetTss(TsSubsetSelType TsSubsetSel)
        {
            ItemSubsetSelType IncSel = new ItemSubsetSelType(TsSubsetSel.SelMethod, TsSubsetSel.TsSels);
            CTsCollection TsCollect = new CTsCollection(GetItems(IncSel));
            GC.KeepAlive(this);
            return TsCollect;
        }

        /// <summary>Remove a subset of TSs from the collection</summary>
        /// <param name="TsSubsetSel">User-defined Ts selection</param>
        /// <remarks>All remaining TSs remain unchanged.</remarks>
        public void FilterTss(TsSubsetSelType TsSubsetSel)
        {
            ItemSubsetSelType IncSel =
                    new ItemSubsetSelType(TsSubsetSel.SelMethod, TsSubsetSel.TsSels);
            FilterItems(IncSel);
        }

        /// <summary>Create a deep-copy of the TSs</summary>
        /// <returns>A copy of the TSs</returns>
        /// <remarks>
        /// All objects are cloned, so no shared pointers exist any more.
        /// The temporary contents are removed.
        /// </remarks>
        public CTsCollection DeepCopyTss()
        {
            return new CTsCollection(DeepCopy());
        }

        // -----------------------------------------------------------------------------
        // Methods for iteration
        // -----------------------------------------------------------------------------

        /// <summary>Get a single elementary stream from the TSs</summary>
        /// <param name="gElemSel">Elementary stream selection</param>
        /// <returns>Reference to elementary stream object</returns>
        /// <remarks>
        /// Iterates over all TSs and calls GetItemSingle() on their unreferenced elementary streams
        /// </remarks>
        /// <exception cref="MuxGeneralException">Elementary stream not found</exception>
        public CElem GetElemSingle(PidSelType gElemSel)
        {
            int i = 0;
            CElem Elem = null;
            for (i = 0; (Elem == null) && (i < NumItems); i++)
            {
                Elem = (CElem)((CTs)GetItemAt(i)).TsUnrefElems.GetItemSingle(gElemSel);
            }
            return Elem;
        }

        /// <summary>Get a (sub)set of elementary streams from the TSs</summary>
        /// <param name="gElemSel">Elementary stream selection</param>
        /// <returns>Set of references to elementary streams</returns>
        /// <remarks>
        /// Iterates over all TSs and calls GetItemGroup() on their unreferenced elementary streams
        /// </remarks>
        /// <exception cref="MuxGeneralException">No elementary streams selected</exception>
        public CElemCollection GetElemGroup(PidSelType gElemSel)
        {
            int i = 0;
            CElemCollection ElemCollect = new CElemCollection();
            for (i = 0; i < NumItems; i++)
            {
                CElemCollection TmpCollect
                        = new CElemCollection(((CTs)GetItemAt(i)).TsUnrefElems.GetItemGroup(gElemSel));
                ElemCollect.AddItems(TmpCollect);
            }
            return ElemCollect;
        }

        /// <summary>Get a (sub)set of elementary streams from the TSs</summary>
        /// <param name="ElemSubsetSel">Elementary-stream selection</param>
        /// <returns>Set of references to elementary streams</returns>
        /// <remarks>
        /// Iterates over all TSs and calls their GetElems()
        /// </remarks>
        public CElemCollection GetElems(ElemSubsetSelType ElemSubsetSel)
        {
            int i = 0;
            CElemCollection ElemCollect = new CElemCollection();
            for (i = 0; i < NumItems; i++)
            {
                CElemCollection TmpCollect = ((CTs)GetItemAt(i)).TsUnrefElems.GetElems(ElemSubsetSel);
                ElemCollect.AddItems(TmpCollect);
            }
            return ElemCollect;
        }

        /// <summary>Remove a subset of elementary streams from the TSs</summary>
        /// <param name="ElemSubsetSel">Elementary stream selection</param>
        /// <remarks>All remaining elementary streams remain unchanged.</remarks>
        /// <remarks>
        /// Iterates over all TSs and calls their FilterElems()
        /// </remarks>
        public void FilterElems(ElemSubsetSelType ElemSubsetSel)
        {
            int i = 0;
            for (i = 0; i < NumItems; i++)
            {
                ((CTs)GetItemAt(i)).TsUnrefElems.FilterElems(ElemSubsetSel);
            }
        }

        /// <summary>Get a single EMM from the TSs</summary>
        /// <remarks>
        /// Iterates over all TSs and calls GetItemSingle() on their EMMs
        /// </remarks>
        public CCaComp GetEmm(CaCompSelType gEmmSel)
        {
            int i = 0;
            CCaComp Emm = null;
            for (i = 0; (Emm == null) && (i < NumItems); i++)
            {
                Emm = (CCaComp)((CTs)GetItemAt(i)).TsEmms.GetItemSingle(gEmmSel);
            }
            return Emm;
        }

        /// <summary>Get a subset of EMMs from the TSs</summary>
        /// <remarks>
        /// Iterates over all TSs and calls GetCaComps() on their EMMs
        /// </remarks>
        public CCaCompCollection GetEmms(CaCompSubsetSelType EmmSubsetSel)
        {
            int i = 0;
            CCaCompCollection EmmCollect = new CCaCompCollection();
            for (i = 0; i < NumItems; i++)
            {
                CCaCompCollection TmpCollect = ((CTs)GetItemAt(i)).TsEmms.GetCaComps(EmmSubsetSel);
                EmmCollect.AddItems(TmpCollect);
            }
            return EmmCollect;
        }

        /// <summary>Remove a subset of EMMs from the TSs</summary>
        /// <remarks>
        /// Iterates over all TSs and calls FilterCaComps() on their EMMs
        /// </remarks>
        public void FilterEmms(CaCompSubsetSelType EmmSubsetSel)
        {
            int i = 0;
            for (i = 0; i < NumItems; i++)
            {
                ((CTs)GetItemAt(i)).TsEmms.FilterCaComps(EmmSubsetSel);
            }
        }

        /// <summary>Get a single service from the TSs</summary>
        /// <param name="gSvcSel">Service selection</param>
        /// <returns>Reference to service object</returns>
        /// <remarks>
        /// Iterates over all TSs and calls GetItemSingle() on their services
        /// </remarks>
        /// <exception cref="MuxGeneralException">Service not found</exception>
        public CSvc GetSvc(SvcSelType gSvcSel)
        {
            int i = 0;
            CSvc Svc = null;
            for (i = 0; (Svc == null) && (i < NumItems); i++)
            {
                Svc = (CSvc)((CTs)GetItemAt(i)).TsSvcs.GetItemSingle(gSvcSel);
            }
            return Svc;
        }

        /// <summary>Get a subset of services from the TSs</summary>
        /// <param name="SvcSubsetSel">Service selection</param>
        /// <returns>Reference to service objects</returns>
        /// <remarks>
        /// Iterates over all TSs and calls their GetSvcs()
        /// </remarks>
        public CSvcCollection GetSvcs(SvcSubsetSelType SvcSubsetSel)
        {
            int i = 0;
            CSvcCollection SvcCollect = new CSvcCollection();
            for (i = 0; i < NumItems; i++)
            {
                CSvcCollection TmpCollect = ((CTs)GetItemAt(i)).TsSvcs.GetSvcs(SvcSubsetSel);
                SvcCollect.AddItems(TmpCollect);
            }
            return SvcCollect;
        }

        /// <summary>Remove a subset of services from the TSs</summary>
        /// <param name="SvcSubsetSel">Service selection</param>
        /// <remarks>All remaining services remain unchanged.</remarks>
        /// <remarks>
        /// Iterates over all TSs and calls their FilterSvcs()
        /// </remarks>
        public void FilterSvcs(SvcSubsetSelType SvcSubsetSel)
        {
            int i = 0;
            for (i = 0; i < NumItems; i++)
            {
                ((CTs)GetItemAt(i)).TsSvcs.FilterSvcs(SvcSubsetSel);
            }
        }

        /// <summary>Get a single bouquet from the TSs</summary>
        /// <param name="gBouquetSel">Bouquet selection</param>
        /// <returns>Reference to bouquet object Items</returns>
        /// <exception cref="MuxGeneralException">Bouquet not found</exception>
        /// <remarks>
        /// Iterates over all TSs and calls GetItemSingle() on their bouquets
        /// </remarks>
        public CBouquet GetBouquet(BouquetSelType gBouquetSel)
        {
            int i = 0;
            CBouquet Bouquet = null;
            for (i = 0; (Bouquet == null) && (i < NumItems); i++)
            {
                Bouquet = (CBouquet)((CTs)GetItemAt(i)).TsBouquets.GetItemSingle(gBouquetSel);
            }
            return Bouquet;
        }

        /// <summary>Get a subset of bouquets from the TSs</summary>
        /// <param name="BouquetSubsetSel">Bouquet selection</param>
        /// <returns>Reference to bouquet objects</returns>
        /// <remarks>
        /// Iterates over all TSs and calls their GetBouquets()
        /// </remarks>
        public CBouquetCollection GetBouquets(BouquetSubsetSelType BouquetSubsetSel)
        {
            int i = 0;
            CBouquetCollection BouquetCollect = new CBouquetCollection();
            for (i = 0; i < NumItems; i++)
            {
                CBouquetCollection TmpCollect
                     = ((CTs)GetItemAt(i)).TsBouquets.GetBouquets(BouquetSubsetSel);
                BouquetCollect.AddItems(TmpCollect);
            }
            return BouquetCollect;
        }

        /// <summary>Remove a subset of bouquets from the TSs</summary>
        /// <param name="BouquetSubsetSel">Bouquet selection</param>
        /// <remarks>All remaining bouquets remain unchanged.</remarks>
        /// <remarks>
        /// Iterates over all TSs and calls their FilterBouquets()
        /// </remarks>
        public void FilterBouquets(BouquetSubsetSelType BouquetSubsetSel)
        {
            int i = 0;
            for (i = 0; i < NumItems; i++)
            {
                ((CTs)GetItemAt(i)).TsBouquets.FilterBouquets(BouquetSubsetSel);
            }
        }

        /// <summary>Get a single network from the TSs</summary>
        /// <param name="gNwSel">Network selection</param>
        /// <returns>Reference to a network object</returns>
        /// <remarks>
        /// Iterates over all TSs and calls their GetItemSingle()
        /// </remarks>
        /// <exception cref="MuxGeneralException">Network not found</exception>
        public CNw GetNw(NwSelType gNwSel)
        {
            int i = 0;
            CNw Nw = null;
            for (i = 0; (Nw == null) && (i < NumItems); i++)
            {
                Nw = (CNw)((CTs)GetItemAt(i)).TsNws.GetItemSingle(gNwSel);
            }
            return Nw;
        }

        /// <summary>Get a subset of networks from the TSs</summary>
        /// <param name="NwSubsetSel">Network selection</param>
        /// <returns>Reference to network objects</returns>
        /// <remarks>
        /// Iterates over all TSs and calls their GetNws()
        /// </remarks>
        public CNwCollection GetNws(NwSubsetSelType NwSubsetSel)
        {
            int i = 0;
            CNwCollection NwCollect = new CNwCollection();
            for (i = 0; i < NumItems; i++)
            {
                CNwCollection TmpCollect = ((CTs)GetItemAt(i)).TsNws.GetNws(NwSubsetSel);
                NwCollect.AddItems(TmpCollect);
            }
            return NwCollect;
        }

        /// <summary>Remove a subset of networks from the TSs</summary>
        /// <param name="NwSubsetSel">Network selection</param>
        /// <remarks>
        ///   All remaining networks remain unchanged.
        /// </remarks>
        /// <remarks>
        /// Iterates over all TSs and calls their FilterNws()
        /// </remarks>
        public void FilterNws(NwSubsetSelType NwSubsetSel)
        {
            int i = 0;
            for (i = 0; i < NumItems; i++)
            {
                ((CTs)GetItemAt(i)).TsNws.FilterNws(NwSubsetSel);
            }
        }

        /// <summary>
        /// Remove a subset of components from the services of all TSs
        /// </summary>
        /// <param name="CompSubsetSel">Component selection</param>
        /// <remarks>
        ///  All remaining services remain unchanged.
        /// </remarks>
        public void FilterComps(CompSubsetSelType CompSubsetSel)
        {
            for (int i = 0; i < NumItems; i++)
            {
                CTs Ts = (CTs)GetItemAt(i);
                Ts.FilterComps(CompSubsetSel);
            }
        }
    }
}
