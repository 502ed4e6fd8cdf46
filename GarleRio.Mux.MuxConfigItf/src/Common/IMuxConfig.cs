/*
 * Holds the selection collections a multiplexer configuration is built from: CA component, service
 * component, EMM stream, service-with-components and PID selections, plus EIT events. Each
 * collection wraps one private ItemCollection and forwards Count, the indexer, Clear, Add, Set,
 * Remove, RemoveAt and Get to it. Add passes false and Set passes true as the second argument of
 * AddItem. EmmSelCollection, SvcAndCompsSelCollection and EitEventCollection build a fresh item on
 * every Add or Set, with new empty filters or descriptors, and return it so the caller can fill it
 * in afterwards. Their item types implement AreEqual so that a stored item can be compared either
 * with another item of its type or with a bare key, and the Get and Remove methods of those
 * collections take only that key.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using GarleRio.Mux.CommonTypes;

namespace GarleRio.Mux.MuxConfigItf.Common
{
    #region Filters class
    /// <summary>
    /// A collection class for selection of CA components
    /// </summary>
    /// <remarks>
    /// As both SvcSelType and TsSelType can be used for CA
    /// component selection, we cannot reuse SvcFilter or TsFilter
    /// </remarks>
    public class CaCompSelCollection : MarshalByRefObject
    {
        #region Members
        /// <summary>
        /// The component selection collection.
        /// </summary>
        private ItemCollection m_CaCompSels;
        #endregion

        #region Properties

        /// <summary>
        /// Count of the number of services in the collection.
        /// </summary>
        public int Count { get { var rtrn = m_CaCompSels.NumItems; GC.KeepAlive(this); return rtrn; } }
        #endregion

        #region Constructor
        /// <summary>
        /// Construct a new instance of a CA component collection.
        /// </summary>
        public CaCompSelCollection() { m_CaCompSels = new ItemCollection(); }
        #endregion

        #region Indexer
        /// <summary>
        /// Get the CA component selection at the requested index.
        /// </summary>
        /// <param name="idx">Index of the CA component selection to return in the range 0..Count-1.</param>
        /// <returns>
        /// The CA component selection at the requested index.
        /// </returns>
        public CaCompSelType this[int idx] { get { var rtrn = (CaCompSelType) m_CaCompSels.GetItemAt(idx); GC.KeepAlive(this); return rtrn; } }
        #endregion

        #region Methods
        /// <summary>
        /// Clears the item colllection.
        /// </summary>
        /// <remarks>
        /// Count becomes zero.
        /// </remarks>
        public void Clear() { m_CaCompSels.ClearItems(); GC.KeepAlive(this); }

        /// <summary>
        /// Add a CA component selection to the selection collection.
        /// </summary>
        /// <param name="caCompSel">The CA component selection that must be added.</param>
        /// <returns>
        /// True if the request to add the CA component, otherwise if that CA component already 
        /// is contained in the selection collection false is returned.
        /// </returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Add(CaCompSelType caCompSel)
        {
            // The false flag is the only thing that separates Add from Set. The bool from AddItem
            // is returned unchanged, so a refused addition reports false. GC.KeepAlive(this) keeps
            // this wrapper reachable until the inner collection call has returned; the same
            // pattern follows the inner call in most members below.
            var rtrn = m_CaCompSels.AddItem(caCompSel, false); GC.KeepAlive(this); return rtrn;
        }

        /// <summary>
        /// Set a CA component selection.
        /// </summary>
        /// <param name="caCompSel"> The CA component selection that must be added.</param>
        /// <returns> 
        /// True if the CA component selection is added, false otherwise (if the item is 
        /// already contained in the collection but had null as CA component selection).
        /// </returns>
        /// <remarks> 
        /// In case the setvice is already in the collection, an empty CA component selection
        /// is updated with the newly specified CA component selection. No error or true 
        /// (succesful set) is returned in this case.
        /// </remarks>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Set(CaCompSelType caCompSel)
        {
            // Set differs from Add only in passing true to AddItem. The result is whatever AddItem
            // reports, so the documented outcome for an already present item comes from
            // ItemCollection, not from this method.
            var rtrn = m_CaCompSels.AddItem(caCompSel, true); GC.KeepAlive(this); return rtrn;
        }

        /// <summary>
        /// Remove a CA component selection from the collection.
        /// </summary>
        /// <param name="caCompSel">The CA component selection that must be removed.</param>
        /// <returns>
        /// True if the CA component selection is removed, otherwise, if the CA component 
        /// selection is not contained in the collection, false is returned.
        /// </returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Remove(CaCompSelType caCompSel)
        {
            // The argument is handed to RemoveItem as the value to match against the stored items.
            // The bool it returns tells whether anything was removed.
            var rtrn = m_CaCompSels.RemoveItem(caCompSel); GC.KeepAlive(this); return rtrn;
        }

        /// <summary>
        /// The index goes to RemoveItemAt unchecked. Any handling of an index outside 0..Count-1
        /// happens inside ItemCollection, not here.
        /// </summary>
        public void RemoveAt(int idx)
        {
            m_CaCompSels.RemoveItemAt(idx);
        }

        /// <summary>
        /// Get a service selection item from the collection.
        /// </summary>
        /// <param name="svcSel">The selection of the service.</param>
        /// <returns>
        /// A reference to the service selection if present otherwise null is returned.
        /// </returns>
        public CaCompSelType Get(CaCompSelType caCompSel)
        {
            // GetItem receives the argument as a search key, and whatever it returns is cast to
            // CaCompSelType. A stored object of another type would make this explicit cast throw
            // InvalidCastException.
            var rtrn = (CaCompSelType) m_CaCompSels.GetItem(caCompSel); GC.KeepAlive(this); return rtrn;
        }
        #endregion
    }


    /// <summary>
    /// A collection class for selection of CA components
    /// </summary>
    /// <remarks>
    /// As both SvcSelType and TsSelType can be used for CA
    /// component selection, we cannot reuse SvcFilter or TsFilter
    /// </remarks>
    [DefaultMember("Item")]
    public class CaCompFilter : CaCompSelCollection
    {
        #region Properties

        /// <summary>
        /// Gives the selection method that is used in the filter.
        /// </summary>
        /// <remarks>
        /// By specifying the selection method the interpretation of the
        /// collection is determined.
        /// 
        /// By default the selection method is excluded.
        /// </remarks>
        public SelectionMethod FilterType { get; internal set; }
        #endregion


        #region Constructor

        /// <summary>
        /// A new filter starts with an empty inherited collection and in Exclude mode, which is the
        /// same state the hiding Clear below restores.
        /// </summary>
        public CaCompFilter()
        {
            // FilterType has an internal setter, so code outside this assembly can only read the
            // mode. Every CaCompFilter, including those created by EmmSel, SvcAndCompsSel and the
            // composition classes, therefore begins as Exclude.
            FilterType= SelectionMethod.Negative;
        }
        #endregion
        #region Methods

        /// <summary>
        /// The new modifier hides the base Clear instead of overriding it. The FilterType reset
        /// runs only when Clear is called through a CaCompFilter-typed reference; called through a
        /// CaCompSelCollection reference, Clear empties the items but keeps the current mode.
        /// </summary>
        public new void Clear()
        {
            // Empties the selections through the base wrapper, which also keeps this object alive
            // across the inner call.
            base.Clear();
            // Puts the mode back to the constructor default, so a cleared filter behaves like a
            // new one.
            FilterType = SelectionMethod.Negative;
        }
        #endregion

    }
    #endregion

    #region SvcCompSelCollection
    /// <summary>
    /// Service component collection.
    /// </summary>
    public class SvcCompSelCollection : MarshalByRefObject
    {
        #region Members
        /// <summary>
        /// The component selection collection.
        /// </summary>
        private ItemCollection m_SvcCompSels;
        #endregion

        #region Properties

        /// <summary>
        /// Count of the number of services in the collection.
        /// </summary>
        public int Count { get { var rtrn = m_SvcCompSels.NumItems; GC.KeepAlive(this); return rtrn; } }
        #endregion

        #region Constructor
        /// <summary>
        /// Construct a new instance of a service component collection.
        /// </summary>
        public SvcCompSelCollection() { m_SvcCompSels = new ItemCollection(); }
        #endregion

        #region Indexer
        /// <summary>
        /// Get the service component selection at the requested index.
        /// </summary>
        /// <param name="idx">Index of the service component selection to return in the range 0..Count-1.</param>
        /// <returns>
        /// The service component selection at the requested index.
        /// </returns>
        public SvcCompSelType this[int idx] { get { var rtrn = (SvcCompSelType)m_SvcCompSels.GetItemAt(idx); GC.KeepAlive(this); return rtrn; } }
        #endregion

        #region Methods
        /// <summary>
        /// Clears the item colllection.
        /// </summary>
        /// <remarks>
        /// Count becomes zero.
        /// </remarks>
        public void Clear() { m_SvcCompSels.ClearItems(); GC.KeepAlive(this); }

        /// <summary>
        /// Add a service component selection to the selection collection.
        /// </summary>
        /// <param name="svcCompSel">The service component selection that must be added.</param>
        /// <returns>
        /// True if the request to add the service component, otherwise if that service component already 
        /// is contained in the selection collection false is returned.
        /// </returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Add(SvcCompSelType svcCompSel)
        {
            // Passes false, so this is the non-overwriting variant. The bool from AddItem is the
            // caller's only sign of whether the component selection was accepted.
            var rtrn = m_SvcCompSels.AddItem(svcCompSel, false); GC.KeepAlive(this); return rtrn;
        }

        /// <summary>
        /// Set a service component selection.
        /// </summary>
        /// <param name="svcCompSel"> The service component selection that must be added</param>
        /// <returns> true if the service component selection is added, false otherwise (if the item is 
        /// already contained in the collection but had null as service component selection)</returns>
        /// <remarks> In case the setvice is already in the collection, an empty service component selection
        /// is updated with the newly specified service component selection. No error or true (succesful set)
        /// is returned in this case.
        /// </remarks>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Set(SvcCompSelType svcCompSel)
        {
            // Passing true is the only difference from Add. The result is AddItem's, unchanged.
            var rtrn = m_SvcCompSels.AddItem(svcCompSel, true); GC.KeepAlive(this); return rtrn;
        }

        /// <summary>
        /// Remove a service component selection from the collection.
        /// </summary>
        /// <param name="svcCompSel">The service component selection that must be removed.</param>
        /// <returns>
        /// True if the service component selection is removed, otherwise, if the service component 
        /// selection is not contained in the collection, false is returned.
        /// </returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Remove(SvcCompSelType svcCompSel)
        {
            // svcCompSel is the value RemoveItem matches against stored selections. A selection
            // that is not present gives false rather than an exception here.
            var rtrn = m_SvcCompSels.RemoveItem(svcCompSel);
            // Keeps the wrapper reachable until RemoveItem has returned, before the result is
            // handed back.
            GC.KeepAlive(this);
            return rtrn;
        }

        /// <summary>
        /// Forwards the index to RemoveItemAt with no range check in this class.
        /// </summary>
        public void RemoveAt(int idx)
        {
            m_SvcCompSels.RemoveItemAt(idx);
        }

        /// <summary>
        /// Get a service selection item from the collection.
        /// </summary>
        /// <param name="svcSel">The selection of the service.</param>
        /// <returns>
        /// A reference to the service selection if present otherwise null is returned.
        /// </returns>
        public ItemSelType Get(SvcCompSelType svcCompSel)
        {
            // Unlike the other collections, this Get casts to ItemSelType instead of the element
            // type, so callers that need a SvcCompSelType must cast again. The cast throws
            // InvalidCastException if GetItem returns an object that is not an ItemSelType.
            var rtrn = (ItemSelType) m_SvcCompSels.GetItem(svcCompSel);
            GC.KeepAlive(this);
            return rtrn;
        }
        #endregion

    }
    #endregion

    #region EMM collections
    /// <summary>
    /// Selection of an EMM stream.
    /// </summary>
    public class EmmSel : MarshalByRefObject, CollectionItemType
    {
        #region Members
        /// <summary>
        /// The selection of the transport stream where the EMM stream is
        /// carried in.
        /// </summary>
        private TsSelType m_TsSel;

        /// <summary>
        /// Filter for selection of EMM components carried 
        /// on the EMM stream.
        /// </summary>
        private CaCompFilter m_EmmFilter;
        #endregion

        #region Properties

        /// <summary>
        /// Transport stream selection
        /// </summary>
        public TsSelType TsSel { get { return m_TsSel; } private set { m_TsSel = value; } }

        /// <summary>
        /// Test for equality.
        /// </summary>
        /// <param name="item">The item to compare with.</param>
        /// <returns>
        /// True if the item has the same TS selection, false otherwise.
        /// </returns>
        /// <remarks>
        /// If "item" coms from type TsSelType, then its compared with
        /// its TS-Selction. Else if "item" is of type EmmSel, then 
        /// for now only the TS-selection is checked for equality...
        /// </remarks>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AreEqual(object item) 
        {
            // A null item never equals an EmmSel.
            if (item == null)
                return false;

            // The check is an exact type comparison. An object of a type derived from EmmSel does
            // not take this branch; it falls to the else branch and is passed whole to
            // TsSel.AreEqual.
            if (item.GetType() == typeof(EmmSel))
            {
                // Only the transport-stream selections are compared. Two EmmSel objects with the
                // same TsSel are equal even when their EmmFilter contents differ.
                var tmp = ((EmmSel)item); var rtrn = this.TsSel.AreEqual(tmp.TsSel); GC.KeepAlive(this); return rtrn;
            }
            else
            {
                // Any other object, such as the bare TsSelType that EmmSelCollection.Get and
                // Remove pass, goes unchanged to TsSel.AreEqual. That lets a key match a stored
                // EmmSel.
                var rtrn = this.TsSel.AreEqual(item); GC.KeepAlive(this); return rtrn;
            }
        }

        /// <summary>
        /// Filter for EMM components to include/exclude in/from the EMM stream.
        /// </summary>
        public CaCompFilter EmmFilter { get { return m_EmmFilter; } private set { m_EmmFilter = value; } }
        #endregion

        #region Constructor
        /// <summary>
        /// The internal constructor means only code in this assembly creates EmmSel objects; in
        /// this document that is EmmSelCollection.Add and Set.
        /// </summary>
        internal EmmSel(TsSelType tsSel)
        {
            // TsSel is the identity AreEqual uses, and its setter is private, so an EmmSel never
            // changes which stream it matches after construction.
            TsSel = tsSel;
            // Each EmmSel gets its own filter, empty and in Exclude mode. Changes to one EMM
            // stream's filter never reach another.
            EmmFilter = new CaCompFilter();
        }
        #endregion
    }

    /// <summary>
    /// Collection of EMM streams.
    /// </summary>
    public class EmmSelCollection : MarshalByRefObject
    {
        #region Members
        /// <summary>
        /// The container with EMM selections.
        /// </summary>
        private ItemCollection m_EmmSels;
        #endregion

        #region Properties

        /// <summary>
        /// The number of EMM selections in the collection.
        /// </summary>
        public int Count { get { var rtrn = m_EmmSels.NumItems; GC.KeepAlive(this); return rtrn; } }
        #endregion

        #region Constructor
        /// <summary>
        /// Create a new instance of EMM streams.
        /// </summary>
        public EmmSelCollection() { m_EmmSels = new ItemCollection(); }
        #endregion

        #region Indexer
        /// <summary>
        /// Indexer for EMM selection.
        /// </summary>
        /// <param name="idx">The index of the item of interest. The range is constrained by 0..Count-1.</param>
        /// <returns>The EMM selection at the requested index.</returns>
        public EmmSel this[int idx] { get { var rtrn = (EmmSel)m_EmmSels.GetItemAt(idx); GC.KeepAlive(this); return rtrn; } }
        #endregion

        #region Methods
        /// <summary>
        /// Clears the item colllection.
        /// </summary>
        /// <remarks>
        /// Count becomes zero.
        /// </remarks>
        public void Clear() { m_EmmSels.ClearItems(); GC.KeepAlive(this); }

        /// <summary>
        /// Add a new EMM selection to the collection.
        /// </summary>
        /// <param name="esSel">The EMM selction to add.</param>
        /// <returns>The EMM selecion is returned if the selection was successfull otherwise null is returned.</returns>
        public EmmSel Add(TsSelType tsSel)
        {
            // The EmmSel is built before AddItem decides. On success that same instance is
            // returned so the caller can fill its EmmFilter. If AddItem returns false, the new
            // instance is dropped, null is returned, and nothing in the collection changes through
            // this call.
            var rtrn = new EmmSel(tsSel); if (m_EmmSels.AddItem(rtrn, false)) { GC.KeepAlive(this); return rtrn; } return null;
        }

        /// <summary>
        /// Explicitly "Set" a new EMM selection to the collection.
        /// </summary>
        /// <param name="esSel">The EMM selction to set.</param>
        /// <returns>The ES selecion is returned if the selection was successfull otherwise null is returned.</returns>
        /// <remarks>
        /// In case the EMM selection already exists Set, unlike Add, overwrites the existing item.
        /// </remarks>
        public EmmSel Set(TsSelType tsSel)
        {
            // The result b from AddItem is never consulted, so Set always returns the newly
            // created EmmSel. That instance carries a fresh, empty EmmFilter in Exclude mode, so
            // filter entries must be applied to the returned object.
            var rtrn = new EmmSel(tsSel); var b = m_EmmSels.AddItem(rtrn, true); GC.KeepAlive(this); return rtrn;
        }

        /// <summary>
        /// Remove an EMM selection from the collection.
        /// </summary>
        /// <param name="tsSel">The EMM selction to remove.</param>
        /// <returns>True of false indicating whether the EMM selecion was present and successfull removed.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Remove(TsSelType tsSel)
        {
            // Only the TsSelType key is passed. EmmSel.AreEqual accepts a bare TsSelType and
            // compares it with its own TsSel, so no EmmSel wrapper is needed to remove one.
            var rtrn = m_EmmSels.RemoveItem(tsSel); GC.KeepAlive(this); return rtrn;
        }

        /// <summary>
        /// Remove a component select at the specified index.
        /// </summary>
        /// <param name="idx">The index of the component selection to remove.</param>
        public void RemoveAt(int idx)
        {
                // Index-based removal goes straight to RemoveItemAt, without the key matching that
                // Remove uses.
                m_EmmSels.RemoveItemAt(idx);
        }

        /// <summary>
        /// Return an EMM selection items that has the same EMM selection
        /// as "esSel".
        /// </summary>
        /// <param name="esSel"> The es selection identifier of the item
        ///  that we are interested in.</param>
        /// <returns>
        /// Returns the reference to the requested EMM selection if present otherwise null is returned.
        /// </returns>
        public EmmSel Get(TsSelType tsSel)
        {
            // The TsSelType key is matched through EmmSel.AreEqual, and the result is cast back to
            // EmmSel. The returned object's EmmFilter can be edited in place.
            var rtrn= (EmmSel) m_EmmSels.GetItem(tsSel); GC.KeepAlive(this); return rtrn;
        }
        #endregion
    }
    #endregion

    #region ServiceAndComponentsSelection
    /// <summary>
    /// Selection of a service and it's components.
    /// </summary>
    /// <remarks>
    /// This calls has the following members
    /// SvcSel: The selection of the service.
    /// SvcCompFilter: Selection of AV components of the service.
    /// EcmFilter: Selection of ECMs carried with the service.
    /// </remarks>
    public class SvcAndCompsSel : MarshalByRefObject, CollectionItemType
    {
        #region Members
        /// <summary>
        /// The selection of the service. 
        /// </summary>
        private SvcSelType m_SvcSel;

        /// <summary>
        /// Filter for selection of AV components 
        /// of the selected service.
        /// </summary>
        private CompFilter m_SvcCompFilter;

        /// <summary>
        /// Selection of ECMs carried on the selected
        /// service.
        /// </summary>
        private CaCompFilter m_EcmFilter;
        #endregion

        #region Properties

        /// <summary>
        /// Service selection.
        /// </summary>
        public SvcSelType SvcSel { get { return m_SvcSel; } private set { m_SvcSel = value; } }

        /// <summary>
        /// Test for equality.
        /// </summary>
        /// <param name="item">The item to compare with.</param>
        /// <returns>
        /// True if the item has the same service selection, false otherwise.
        /// </returns>
        /// <remarks>
        /// If "item" coms from type SvcSelType, then its compared with
        /// its service selection. Else if "item" is of type SvcAndCompsSel, then 
        /// for now only the service selection is checked for equality...
        /// </remarks>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AreEqual(object item)
        {
            // A null item never equals a SvcAndCompsSel.
            if (item == null)
                return false;

            // This is an exact type test, so only a SvcAndCompsSel itself, not a derived type, is
            // unwrapped to its SvcSel.
            if (item.GetType() == typeof(SvcAndCompsSel))
            {
                // Equality rests on the service selection alone. The component and ECM filters
                // play no part, so two entries for the same service are equal whatever they
                // filter.
                var tmp = ((SvcAndCompsSel)item); var rtrn = this.SvcSel.AreEqual(tmp.SvcSel); GC.KeepAlive(this); return rtrn;
            }
            else
            {
                // A bare SvcSelType key, as passed by SvcAndCompsSelCollection.Get and Remove, is
                // compared directly with this entry's SvcSel.
                var rtrn = this.SvcSel.AreEqual(item); GC.KeepAlive(this); return rtrn;
            }
        }

        /// <summary>
        /// Filter for AV components to include/exclude in/from the multiplex output.
        /// </summary>
        public CompFilter SvcCompFilter { get { return m_SvcCompFilter; } private set { m_SvcCompFilter = value; } }

        /// <summary>
        /// Filter for ECM components to include/exclude in/from the multiplex output.
        /// </summary>
        public CaCompFilter EcmFilter { get { return m_EcmFilter; } private set { m_EcmFilter = value; } }
        #endregion

        #region Constructor
        /// <summary>
        /// The constructor is internal; within this document only SvcAndCompsSelCollection.Add and
        /// Set call it.
        /// </summary>
        internal SvcAndCompsSel(SvcSelType svcSel)
        {
            // SvcSel is the key the collection matches on, and the private setter keeps it fixed
            // after construction.
            SvcSel = svcSel;
            // A new, unshared component filter is created per service, so changes made to it apply
            // only to this service.
            SvcCompFilter = new CompFilter();
            // The ECM filter starts as a new CaCompFilter, empty and in Exclude mode.
            EcmFilter = new CaCompFilter();
        }
        #endregion
    }

    /// <summary>
    /// Collection of service and component selections.
    /// </summary>
    public class SvcAndCompsSelCollection : MarshalByRefObject
    {
        #region Members
        /// <summary>
        /// The component container.
        /// </summary>
        ItemCollection m_SvcAndCompsSels;
        #endregion

        #region Properties

        /// <summary>
        /// Gives the number of possible SvcCompSel's in the collection on the multiplex output.
        /// </summary>
        public int Count { get { var rtrn = m_SvcAndCompsSels.NumItems; GC.KeepAlive(this); return rtrn; } }
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new instance of a service component selection collection.
        /// </summary>
        public SvcAndCompsSelCollection() { m_SvcAndCompsSels = new ItemCollection(); }

        #endregion

        #region Indexer
        /// <summary>
        /// Gives the SvcCompSel at the requested index from the collection.
        /// </summary>
        /// <param name="idx">Index of the element that must be returned.</param>
        /// <returns>
        /// The element at the requested index.
        /// </returns>
        public SvcAndCompsSel this[int idx] { get { var rtrn =(SvcAndCompsSel) m_SvcAndCompsSels.GetItemAt(idx); GC.KeepAlive(this); return rtrn; } }
        #endregion

        #region Methods
        /// <summary>
        /// Clears the item colllection.
        /// </summary>
        /// <remarks>
        /// Count becomes zero.
        /// </remarks>
        public void Clear() { m_SvcAndCompsSels.ClearItems(); GC.KeepAlive(this); }

        /// <summary>
        /// Adds a component selection to the selection collection.
        /// </summary>
        /// <param name="svcSel">Component selection that must be added.</param>
        /// <returns>
        /// The SvcAndCompsSel which was added is returned if 
        /// the addition succeed, otherwise null is returned.
        /// </returns>
        public SvcAndCompsSel Add(SvcSelType svcSel)
        {
            // A SvcAndCompsSel with fresh filters is built around svcSel and offered to AddItem
            // with false. It is returned only if AddItem accepts it; otherwise the result is null
            // and the instance is discarded.
            var rtrn = new SvcAndCompsSel(svcSel); if (m_SvcAndCompsSels.AddItem(rtrn, false)) { GC.KeepAlive(this); return rtrn; } return null;
        }

        /// <summary>
        /// Explicitly sets a component selection to the selection collection.
        /// </summary>
        /// <param name="svcSel">Component selection that must be set.</param>
        /// <returns>
        /// The SvcAndCompsSel which was set is returned.
        /// </returns>
        /// <remarks>
        /// In case the service component selection already exists in the collection,
        /// Set, unlike Add, overwrites the existing item.
        /// </remarks>
        public SvcAndCompsSel Set(SvcSelType svcSel)
        {
            // The AddItem result is ignored, so the new instance is always returned. Its
            // SvcCompFilter and EcmFilter start empty, so any filter contents must be set on this
            // returned object.
            var rtrn = new SvcAndCompsSel(svcSel); var b = m_SvcAndCompsSels.AddItem(rtrn, true); GC.KeepAlive(this); return rtrn;
        }

        /// <summary>
        /// Removes a component selection from to the selection collection.
        /// </summary>
        /// <param name="svcSel">Component selection that must be removed.</param>
        /// <returns>
        /// True if the request to remove the component selection holds return false if the component is not found.
        /// </returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Remove(SvcSelType svcSel)
        {
            // Removal needs only the SvcSelType key, which SvcAndCompsSel.AreEqual compares with
            // each entry's SvcSel.
            var rtrn = m_SvcAndCompsSels.RemoveItem(svcSel); GC.KeepAlive(this); return rtrn;
        }

        /// <summary>
        /// Remove a component select at the specified index.
        /// </summary>
        /// <param name="idx">The index the service and it's components that must be
        /// removed.
        /// </param>
        public void RemoveAt(int idx)
        {
                // The index is forwarded unchecked to RemoveItemAt.
                m_SvcAndCompsSels.RemoveItemAt(idx);
        }

        /// <summary>
        /// Gets the selection based upon the matching SvcSelType.
        /// </summary>
        /// <param name="svcSel">The SvcSelType to search for.</param>
        /// <returns>The SvcAndCompsSel matching the request.</returns>
        public SvcAndCompsSel Get(SvcSelType svcSel)
        {
            // Looks up by service key and casts the result to SvcAndCompsSel. The filters of the
            // returned entry can be edited in place.
            var rtrn = (SvcAndCompsSel) m_SvcAndCompsSels.GetItem(svcSel);
            GC.KeepAlive(this);
            return rtrn;
        }

        #endregion
    }
    #endregion

    #region PidSelection
    /// <summary>
    /// Collection for general Pid selections in the multiplex output.
    /// </summary>
    public class PidSelCollection : MarshalByRefObject
    {
        #region Members
        /// <summary>
        /// The container with PID selections.
        /// </summary>
        private ItemCollection m_PidSels;
        #endregion

        #region Properties

        /// <summary>
        /// The number of entries in the PID selection collection.
        /// </summary>
        public int Count { get { var rtrn = m_PidSels.NumItems; GC.KeepAlive(this); return rtrn; } }
        #endregion

        #region Constructor
        /// <summary>
        /// Create a new instance of a PID selection collection.
        /// </summary>
        public PidSelCollection() { m_PidSels = new ItemCollection(); }
        #endregion

        #region Indexer
        /// <summary>
        /// Indexer for additional referenced PID selection.
        /// </summary>
        /// <param name="idx">The index. The range is constrained by 0..Count-1.</param>
        /// <returns>The PID selection at the requested index.</returns>
        public PidSelType this[int idx] { get { var rtrn = (PidSelType)m_PidSels.GetItemAt(idx); GC.KeepAlive(this); return rtrn; } }
        #endregion

        #region Methods
        /// <summary>
        /// Clears the item colllection.
        /// </summary>
        /// <remarks>
        /// Count becomes zero.
        /// </remarks>
        public void Clear() { m_PidSels.ClearItems(); GC.KeepAlive(this); }

        /// <summary>
        /// Add a new ES PID selection to the collection.
        /// </summary>
        /// <param name="esSel">The ES selction to add.</param>
        /// <returns>True or false indicating whether the ES selecion was successfull.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Add(PidSelType esSel)
        {
            // PidSelType values are stored as given, with no wrapper, and false marks this as the
            // non-overwriting variant. AddItem's result is returned.
            var rtrn = m_PidSels.AddItem(esSel, false); GC.KeepAlive(this); return rtrn;
        }

        /// <summary>
        /// Explicitly "Set" a new ES PID selection to the collection.
        /// </summary>
        /// <param name="esSel">The ES selction to set.</param>
        /// <returns>True or false indicating whether the ES selecion was successfull.</returns>
        /// <remarks>
        /// No check if the selection was present is performed (and an overwide will occur) when using
        /// Set. Therefore the name "Set" is used, to communicate the fact that you would like
        /// set the ES selection, and an overwrite may occur. Using the normal "Add" nothing will
        /// be overwritten when the selection is already present. 
        /// </remarks>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Set(PidSelType esSel)
        {
            // Only the true flag separates this from Add; the result is still whatever AddItem
            // reports.
            var rtrn = m_PidSels.AddItem(esSel, true); GC.KeepAlive(this); return rtrn;
        }

        /// <summary>
        /// Remove an additional ES PID selection from the collection.
        /// </summary>
        /// <param name="esSel">The ES selction to remove.</param>
        /// <returns>True or false indicating whether the ES selecion was present and successfull removed.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Remove(PidSelType esSel)
        {
            // The PidSelType is the value matched against stored selections; false means nothing
            // was removed.
            var rtrn = m_PidSels.RemoveItem(esSel); GC.KeepAlive(this); return rtrn;
        }

        /// <summary>
        /// Remove a pid select at the specified index.
        /// </summary>
        /// <param name="idx">The index of the component selection to remove.</param>
        public void RemoveAt(int idx)
        {
            // Forwards the index to RemoveItemAt, with no range check here.
            m_PidSels.RemoveItemAt(idx);
        }

        /// <summary>
        /// The get function tries to return the es selection requested. If the
        /// selection is not found o the reference null is returned.
        /// </summary>
        /// <param name="es"> The es selection identifier of the item
        ///  that we are interested in</param>
        /// <returns>
        /// Returns the reference to the requested es selection if present otherwise null is returned.
        /// </returns>
        public PidSelType Get(PidSelType esSel)
        {
            // The argument is the search key, and GetItem's result is cast to PidSelType. A stored
            // object of another type would make the cast throw InvalidCastException.
            var rtrn = (PidSelType) m_PidSels.GetItem(esSel); GC.KeepAlive(this); return rtrn;
        }
        #endregion
    }
    #endregion

    #region PidCollection

    [Serializable]
    public partial struct PidItemType : CollectionItemType
    {
        #region Members

        /// <summary>
        /// The PID identifier.
        /// </summary>
        private PidType m_Pid;
        #endregion

        #region Properties

        /// <summary>
        /// The PID identifier.
        /// </summary>
        public PidType Pid { get { return m_Pid; } private set { m_Pid = value; } }
        #endregion

        #region Constructor
        /// <summary>
        /// Create a new instance of a PID.
        /// </summary>
        /// <param name="pid">The PID.</param>
        public PidItemType(PidType pid) { PidType tmpPid = pid;  m_Pid = tmpPid;    }
        #endregion
    }

    /// <summary>
    /// Collection class where list of pids can be kept.
    /// </summary>
    public class PidCollection : MarshalByRefObject
    {
        /// <summary>
        /// The inner container PidCollection's members operate on.
        /// </summary>
        private ItemCollection m_Pids;

        /// <summary>
        /// A new PidCollection starts with an empty inner collection.
        /// </summary>
        public PidCollection()
        {
            m_Pids = new ItemCollection();
        }

        /// <summary>
        /// Count of PIDs in the collection.
        /// </summary>
        public int Count { get { var rtrn = m_Pids.NumItems; GC.KeepAlive(this); return rtrn; } }

        /// <summary>
        /// Clears the collection of Pids.
        /// </summary>
        public void Clear() { m_Pids.ClearItems(); GC.KeepAlive(this); }

        /// <summary>
        /// Removal by position is forwarded unchanged; Count gives the valid upper bound.
        /// </summary>
        public void RemoveAt(int idx)
        {
            m_Pids.RemoveItemAt(idx);
        }
    }
    #endregion

    #region EitEvent
    /// <summary>
    /// An EIT event class.
    /// </summary>
    public class EitEvent : MarshalByRefObject, CollectionItemType
    {
        #region Members
        /// <summary>
        /// The event idntifier.
        /// </summary>
        private EventIdType m_EventId;

        /// <summary>
        /// Whether the event is the current or a preceding event.
        /// </summary>
        private EitEventType m_EventType;

        /// <summary>
        /// The start time of the event.
        /// </summary>
        private DateTime m_StartTime;

        /// <summary>
        /// The duration of the event.
        /// </summary>
        private TimeSpan m_Duration;

        /// <summary>
        /// The current running status of the event.
        /// </summary>
        private RunningStatusType m_RunningStatus;

        /// <summary>
        /// Indicates whether free CA mode is enabled.
        /// </summary>
        private FlagType m_FreeCaMode;

        /// <summary>
        /// Collection of descriptors.
        /// </summary>
        private DescrCollection m_Descrs;
        #endregion

        #region Properties

        /// <summary>
        /// The event identifier.
        /// </summary>
        public EventIdType EventId { get { return m_EventId; } private set { m_EventId = value; } }

        /// <summary>
        /// Whether this is the current or a following event.
        /// </summary>
        public EitEventType EventType { get { return m_EventType; } private set { m_EventType = value; } }

        /// <summary>
        /// The start-time of the event.
        /// </summary>
        public DateTime StartTime { get { return m_StartTime; } set { m_StartTime = value; } }

        /// <summary>
        /// The duration of the event.
        /// </summary>
        public TimeSpan Duration { get { return m_Duration; } set { m_Duration = value; } }

        /// <summary>
        /// The event's running status.
        /// </summary>
        public RunningStatusType RunningStatus { get { return m_RunningStatus; } set { m_RunningStatus = value; } }

        /// <summary>
        /// Indicates whether free-CA is enabled or disabled.
        /// </summary>
        public FlagType FreeCaMode { get{ return m_FreeCaMode; } set { m_FreeCaMode = value; } }

        /// <summary>
        /// The event's descriptors.
        /// </summary>
        public DescrCollection Descrs { get { return m_Descrs; } private set { m_Descrs = value; } }
        #endregion

        #region Constructor
        /// <summary>
        /// Create and initialize a new EIT event.
        /// </summary>
        /// <param name="eventId"> The event identifier.</param>
        /// <param name="eventType"> Current or preceding event.</param>
        /// <param name="startTime"> Start time.</param>
        /// <param name="duration"> The duration.</param>
        /// <param name="runningStatus"> The running status.</param>
        /// <param name="freeCaMode"> Free CA mode indicator.</param>
        internal EitEvent(EventIdType eventId,
                          EitEventType eventType,
                          DateTime startTime, 
                          TimeSpan duration,
                          RunningStatusType runningStatus,
                          FlagType freeCaMode)
        {
            // EventId is the only value AreEqual compares, and its private setter keeps it fixed
            // once the event is in a collection.
            EventId = eventId;
            // EventType also has a private setter, so it is fixed after construction.
            EventType = eventType;
            // StartTime, Duration, RunningStatus and FreeCaMode have public setters and can be
            // changed after the event is added.
            StartTime = startTime;
            Duration = duration;
            RunningStatus = runningStatus;
            FreeCaMode = freeCaMode;
            // Every event gets its own empty descriptor collection; descriptors are added through
            // Descrs after construction.
            Descrs = new DescrCollection();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Test for equality.
        /// </summary>
        /// <param name="item">The item to compare with.</param>
        /// <returns>True if the item has the same event identifier, false otherwise.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AreEqual(object item)
        {
            // A null item is never equal.
            if (item == null)
                return false;

            // Compare with an event identifier.
            if (item.GetType() == typeof(EventIdType))
            {
                // An EventIdType passed as the item is compared with this event's identifier,
                // which lets EitEventCollection.Get and Remove look events up by id alone.
                var rtrn = ((EventIdType)item == this.EventId); GC.KeepAlive(this); return rtrn;

            }

            // Compare with another event.
            if (item.GetType() == typeof(EitEvent))
            {
                // Another EitEvent is equal when its identifier matches, regardless of start time,
                // duration, status or descriptors.
                var tmpItem = (EitEvent)item; 
                var rtrn = (tmpItem.EventId == this.EventId); GC.KeepAlive(this); return rtrn;

            }

            // No reasonable comparison.
            GC.KeepAlive(this);
            // Any other type, including a type derived from EitEvent, since both tests are exact
            // type checks, compares as unequal.
            return false;
        }
        #endregion
    }

    /// <summary>
    /// EIT event collection class.
    /// </summary>
    public class EitEventCollection : MarshalByRefObject
    {
        #region Members
        /// <summary>
        /// The container in which the events are stored.
        /// </summary>
        private ItemCollection m_Events;
        #endregion

        #region Properties
        /// <summary>
        /// The number of items in the collection.
        /// </summary>
        public int Count { get { var rtrn = m_Events.NumItems; GC.KeepAlive(this); return rtrn; } }
        #endregion

        #region Constructor
        /// <summary>
        /// Create a new instance of a EIT event collection class.
        /// </summary>
        public EitEventCollection() { m_Events = new ItemCollection(); }
        #endregion

        #region Indexer
        /// <summary>
        /// Retrieve the event at the specified index.
        /// </summary>
        /// <param name="idx">The index of the event.</param>
        /// <returns>The EIT event at the specified index.</returns>
        public EitEvent this[int idx] { get { var rtrn = (EitEvent)m_Events.GetItemAt(idx); GC.KeepAlive(this); return rtrn; } }
        #endregion

        #region Methods
        /// <summary>
        /// Clears the item colllection.
        /// </summary>
        /// <remarks>
        /// Count becomes zero.
        /// </remarks>
        public void Clear() { m_Events.ClearItems(); GC.KeepAlive(this); }

        /// <summary>
        /// Add an event to the collection.
        /// </summary>
        /// <param name="eventId"> The event identifier.</param>
        /// <param name="eventType"> Current or preceding event.</param>
        /// <param name="startTime"> Start time.</param>
        /// <param name="duration"> The duration.</param>
        /// <param name="runningStatus"> The running status.</param>
        /// <param name="freeCaMode"> Free CA mode indicator.</param>
        /// <returns>The added EIT event is returned if the add succeeded otherwise null is returned.</returns>
        public EitEvent Add(EventIdType eventId,
                            EitEventType eventType,
                            DateTime startTime,
                            TimeSpan duration,
                            RunningStatusType runningStatus,
                            FlagType freeCaMode)
        {
            // The event is built before AddItem is called. It is returned only when AddItem
            // accepts it; otherwise null is returned and the new event, with its empty Descrs, is
            // discarded.
            var rtrn = new EitEvent(eventId, eventType, startTime, duration, runningStatus, freeCaMode); if (m_Events.AddItem(rtrn, false)) { GC.KeepAlive(this); return rtrn; } return null;
        }

        /// <summary>
        /// Explicitly set an event to the collection. 
        /// </summary>
        /// <param name="eventId"> The event identifier.</param>
        /// <param name="eventType"> Current or preceding event.</param>
        /// <param name="startTime"> Start time.</param>
        /// <param name="duration"> The duration.</param>
        /// <param name="runningStatus"> The running status.</param>
        /// <param name="freeCaMode"> Free CA mode indicator.</param>
        /// <returns>The added EIT event is returned.</returns>
        /// <remarks>
        /// In case the EIT event already exists Set, unlike Add, overwrites the existing item.
        /// </remarks>
        public EitEvent Set(EventIdType eventId,
                            EitEventType eventType,
                            DateTime startTime,
                            TimeSpan duration,
                            RunningStatusType runningStatus,
                            FlagType freeCaMode)
        {
            // The AddItem result b is not used, so the new event is always returned. It has an
            // empty descriptor collection, and any descriptors must be added to this instance.
            var rtrn = new EitEvent(eventId, eventType, startTime, duration, runningStatus, freeCaMode); var b = m_Events.AddItem(rtrn, true); GC.KeepAlive(this); return rtrn;
        }

        /// <summary>
        /// Remove an EIT event from the collection.
        /// </summary>
        /// <param name="eventId"> Identifier of the EIT event to remove.</param>
        /// <returns> True or false indicating whether the EIT event was present and successfull removed.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Remove(EventIdType eventId)
        {
            // Only the event identifier is passed. EitEvent.AreEqual matches it against each
            // stored event's EventId.
            var rtrn = m_Events.RemoveItem(eventId); GC.KeepAlive(this); return rtrn;
        }

        /// <summary>
        /// Remove an event at the specified index.
        /// </summary>
        /// <param name="idx">The index of the event that must be removed.
        /// </param>
        public void RemoveAt(int idx)
        {
            // The index goes directly to RemoveItemAt, without the identifier matching that Remove
            // uses.
            m_Events.RemoveItemAt(idx);
        }


        /// <summary>
        /// Gets the EIT event in the collection.
        /// </summary>
        /// <param name="eventId">The identifier of the event.</param>
        /// <returns>The requested EIT event if present, otherwise null.</returns>
        public EitEvent Get(EventIdType eventId)
        {
            // Looks the event up by identifier and casts the result to EitEvent. Its writable
            // properties and descriptors can be changed on the returned object.
            var rtrn = (EitEvent)m_Events.GetItem(eventId); GC.KeepAlive(this); return rtrn;
        }
        #endregion
    }
    #endregion
}
