/*
 * Describes how one output transport stream is composed. TsComposition pairs a TsWideComposition,
 * which holds stream-wide choices, with a SvcWideCompositionCollection, which holds per-service
 * choices. The stream-wide half selects whole input streams filtered by service, individual
 * services, AV and ECM component filters, EMM streams and unreferenced PIDs. Each
 * SvcWideComposition names a service and carries its own component filter, added components,
 * unreferenced PIDs and ECM filter. These objects have internal constructors that create every
 * collection and filter, and private setters, so callers fill the existing collections rather than
 * replace them. TsComposition.Clear cascades through both halves. NewPcrByCompSelType is a
 * separate serializable value naming the service and component a new PCR stream is placed on.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;

namespace GarleRio.Mux.MuxConfigItf.Out
{
    #region TsComposition
    /// <summary>
    /// Defines the composition of a transport stream i.e. the services and the
    /// PID allocation of each service in the transport stream.
    /// </summary>
    public class TsWideComposition : MarshalByRefObject
    {
        #region Members

        /// <summary>
        /// The collection with the transport streams to include in a transport stream.
        /// </summary>
        /// <remarks>
        /// For example: normally you select a single transport stream for it to be tunified
        /// into a TS-wide service. Instead of referencing the input services, and merge them
        /// separately together, this collection let the user reference a complete transport
        /// stream to bring into the new transport stream composition.
        /// </remarks>
        private TsSelCollection m_TsInsToIncludeInTsOut;

        /// <summary>
        /// A service filter used when selection components for inclusion
        /// from a transport stream.
        /// </summary>
        /// <remarks>
        /// This filter filters out the unwanted services when we pick an entire of
        /// subtream to merge into the new transport stream output.
        /// </remarks>
        private SvcFilter m_TsInsSvcFilter;

        /// <summary>
        /// The collection with services that must be included in the transport stream.
        /// </summary>
        private SvcSelCollection m_SvcsToIncludeInTsOut;

        /// <summary>
        /// Filter to select which components of type AUDIO, VIDEO
        /// and SUBTITLE must be included in the transport stream.
        /// </summary>
        private CompFilter m_TsWideCompFilter;

        /// <summary>
        /// Filter to select which components of type ECM 
        /// must be included in the transport stream.
        /// </summary>
        private CaCompFilter m_TsWideEcmFilter;

        /// <summary>
        /// Collection of EMMs that must be included  in the transport stream.
        /// </summary>
        private EmmSelCollection m_EmmsToIncludeInTsOut;

        /// <summary>
        /// Collection with unreferenced PIDs to add to the Mux output transport stream.
        /// </summary>
        private PidSelCollection m_UnrefPidsToIncludeInTsOut;
        #endregion

        #region Properties

        /// <summary>
        /// The collection with the transport streams to include in a transport stream.
        /// </summary>
        public TsSelCollection TsInsToIncludeInTsOut { get { return m_TsInsToIncludeInTsOut; } private set { m_TsInsToIncludeInTsOut = value; } }

        /// <summary>
        /// A service filter used when selection components for inclusion
        /// from a transport stream.
        /// </summary>
        /// <remarks>
        /// This filter filters out the unwanted services when we pick an entire of
        /// subtream to merge into the new transport stream output.
        /// </remarks>
        public SvcFilter TsInsSvcFilter { get { return m_TsInsSvcFilter; } private set { m_TsInsSvcFilter = value; } }
        /// <summary>
        /// Services referenced one by one for the output, alongside whole input streams chosen in
        /// TsInsToIncludeInTsOut. Clear empties it; it has no filter mode to reset.
        /// </summary>
        public SvcSelCollection SvcsToIncludeInTsOut { get { return m_SvcsToIncludeInTsOut; } private set { m_SvcsToIncludeInTsOut = value; } }

        /// <summary>
        /// Filter to select which components of type AUDIO, VIDEO
        /// and SUBTITLE must be included in the transport stream.
        /// </summary>
        public CompFilter TsWideCompFilter { get { return m_TsWideCompFilter; } private set { m_TsWideCompFilter = value; } }

        /// <summary>
        /// Filter to select which components of type ECM must be
        /// included in the transport stream.
        /// </summary>
        public CaCompFilter TsWideEcmFilter { get { return m_TsWideEcmFilter; } private set { m_TsWideEcmFilter = value; } }
        /// <summary>
        /// EMM streams to carry in the output. Each EmmSel in it has its own EmmFilter deciding
        /// which EMM components of that stream are kept.
        /// </summary>
        public EmmSelCollection EmmsToIncludeInTsOut { get { return m_EmmsToIncludeInTsOut; } private set { m_EmmsToIncludeInTsOut = value; } }
        /// <summary>
        /// PIDs not referenced by any service, added at stream level. The per-service counterpart
        /// is SvcWideComposition.UnrefPidsToIncludeInSvc.
        /// </summary>
        public PidSelCollection UnrefPidsToIncludeInTsOut { get { return m_UnrefPidsToIncludeInTsOut; } private set { m_UnrefPidsToIncludeInTsOut = value; } }
        #endregion

        #region Methods
        #region Public methods
        /// <summary>
        /// Clears the item collection.
        /// </summary>
        /// <remarks>
        /// Count becomes zero.
        /// </remarks>
        public void Clear()
        {
            // Clear and reset the collections.
            TsInsToIncludeInTsOut.Clear();
            // Emptying this filter and resetting its FilterType are two separate steps, so that
            // both its selections and its mode return to the state Clear documents.
            TsInsSvcFilter.Clear();
            TsInsSvcFilter.FilterType = SelectionMethod.Negative;
            SvcsToIncludeInTsOut.Clear();
            // The component filter is treated the same way: empty the selections, then put the
            // mode back to Exclude.
            TsWideCompFilter.Clear();
            TsWideCompFilter.FilterType = SelectionMethod.Negative;
            // TsWideEcmFilter is typed CaCompFilter, so its hiding Clear runs and already resets
            // FilterType; the next line sets the same value again.
            TsWideEcmFilter.Clear();
            TsWideEcmFilter.FilterType = SelectionMethod.Negative;
            // Emptying the EMM collection discards each EmmSel together with its EmmFilter.
            EmmsToIncludeInTsOut.Clear();
            UnrefPidsToIncludeInTsOut.Clear();
            // Keeps this object reachable until every nested Clear has returned.
            GC.KeepAlive(this);
        }
        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// Create a new instance of a transport stream composition.
        /// </summary>
        internal TsWideComposition()
        {
            // Every collection and filter is created once, here. The setters are private, so these
            // references stay the same for the object's lifetime, and Clear empties them rather
            // than replacing them.
            TsInsToIncludeInTsOut = new TsSelCollection();
            TsInsSvcFilter = new SvcFilter();
            SvcsToIncludeInTsOut = new SvcSelCollection();
            TsWideCompFilter = new CompFilter();
            // CaCompFilter's constructor starts this filter in Exclude mode.
            TsWideEcmFilter = new CaCompFilter();
            EmmsToIncludeInTsOut = new EmmSelCollection();
            UnrefPidsToIncludeInTsOut = new PidSelCollection();
        }
        #endregion
    }
    #endregion

    #region ServiceCompositionCollection
    /// <summary>
    /// Defines the collection of service selections that define a 
    /// service in the transport stream, and a list of components
    /// where the PIDs for the selected service can be found.
    /// </summary>
    /// <remarks>
    /// This class has the following content:
    /// SvcSel: The service that must be included in the transport stream.
    /// SvcCompfilter: Filter to select what to AUDIO, VIDEO and SUBTITLE
    ///     components to add to the selected services (selectino 'SvcSel').
    /// SvcCompSels: Collection of AUDIO, VIDEO and SUBTITLE to send to the TS Composition
    /// UnrefPidsToIncludeInSvc: Collection to unreferenced PIDs to include in the service.
    /// EcmFilter: Filter to select what to ECM to add to the selected service 'SvcSel'.
    /// </remarks>
    public class SvcWideComposition : MarshalByRefObject, CollectionItemType
    {
        #region Members

        /// <summary>
        /// The selected service that must be included in the transport stream.
        /// </summary>
        private SvcSelType m_SvcSel;

        /// <summary>
        /// Filter to select what component must be included in the selected
        /// service.
        /// </summary>
        private CompFilter m_SvcCompFilter;

        /// <summary>
        /// Selection of AV components to sent to the TS Composition.
        /// </summary>
        private SvcCompSelCollection m_SvcCompsToIncludeInSvc;

        /// <summary>
        /// Collection to unreferenced PIDs to include in the service.
        /// </summary>
        private PidSelCollection m_UnrefPidsToIncludeInSvc;

        /// <summary>
        /// Filter to select what ECM components must be included in the
        /// selected service.
        /// </summary>
        private CaCompFilter m_EcmFilter;
        #endregion

        #region Properties
        /// <summary>
        /// Selection of service that must be included in the transport stream
        /// </summary>
        public SvcSelType SvcSel { get { return m_SvcSel; } private set { m_SvcSel = value; } }

        /// <summary>
        /// Test for equality.
        /// </summary>
        /// <param name="item">The item to compare with.</param>
        /// <returns>True if the item has the same service selection.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AreEqual(object item)
        {
            // A null item is never equal.
            if (item == null)
                return false;

            // This is an exact type test, so only a SvcWideComposition itself, not a derived type,
            // is unwrapped to its SvcSel.
            if (item.GetType() == typeof(SvcWideComposition))
            {
                // Equality rests on the service selection alone; the filters and component and PID
                // collections play no part.
                var tmp = ((SvcWideComposition)item); var rtrn = this.SvcSel.AreEqual(tmp.SvcSel); GC.KeepAlive(this); return rtrn;
            }
            else
            {
                // A bare SvcSelType key from SvcWideCompositionCollection.Get or Remove is
                // compared directly with this composition's service selection.
                var rtrn = m_SvcSel.AreEqual(item); GC.KeepAlive(this); return rtrn;
            }
        }

        /// <summary>
        /// The component selection used to filter the AUDIO, VIDEO and SUBTITLE elementary
        /// streams out from the selected service 'SvcSel'.
        /// </summary>
        public CompFilter SvcCompFilter { get { return m_SvcCompFilter; } private set { m_SvcCompFilter = value; } }

        /// <summary>
        /// The selection of AUDIO, VIDEO and SUBTITLE component to add to the selected service.
        /// </summary>
        public SvcCompSelCollection SvcCompsToIncludeInSvc { get { return m_SvcCompsToIncludeInSvc; } private set { m_SvcCompsToIncludeInSvc = value; } }

        /// <summary>
        /// Collection of unreferenced PIDs to include in the service.
        /// </summary>
        public PidSelCollection UnrefPidsToIncludeInSvc { get { return m_UnrefPidsToIncludeInSvc; } private set { m_UnrefPidsToIncludeInSvc = value; } }

        /// <summary>
        /// The component selection used to filter the ECM elementary
        /// streams out from the selected service 'SvcSel'.
        /// </summary>
        public CaCompFilter EcmFilter { get { return m_EcmFilter; } private set { m_EcmFilter = value; } }
        #endregion

        #region Constructor
        /// <summary>
        /// Create a new instance of selection to include a service in the transport stream.
        /// </summary>
        /// <param name="svcSel">The service that must be included in the transport stream.
        /// </param>
        internal SvcWideComposition(SvcSelType svcSel)
        {
            // tmpSel is the same reference as this, so every assignment below sets this object's
            // own properties through their private setters.
            SvcWideComposition tmpSel = this;
            tmpSel.SvcSel = svcSel;
            // Each composition gets its own empty component filter, so settings never spread
            // between services.
            tmpSel.SvcCompFilter = new CompFilter();
            tmpSel.SvcCompsToIncludeInSvc = new SvcCompSelCollection();
            tmpSel.UnrefPidsToIncludeInSvc = new PidSelCollection();
            // The ECM filter starts as a new CaCompFilter in Exclude mode.
            tmpSel.EcmFilter = new CaCompFilter();
        }
        #endregion
    }

    /// <summary>
    /// Define a collection for compositioning the services together.
    /// </summary>
    public class SvcWideCompositionCollection : MarshalByRefObject
    {
        #region Members
        /// <summary>
        /// The collection of services that must be put together in a transport stream.
        /// </summary>
        ItemCollection m_SvcComposions;
        #endregion

        #region Properties

        /// <summary>
        /// Gives the number of service groups in the collection.
        /// </summary>
        public int Count { get { var rtrn = m_SvcComposions.NumItems; GC.KeepAlive(this); return rtrn; } }
        #endregion

        #region Constructor
        /// <summary>
        /// Create a new instance of a service composition collection class.
        /// </summary>
        public SvcWideCompositionCollection() { m_SvcComposions = new ItemCollection(); }
        #endregion

        #region Indexer
         /// <summary>
        /// Gives the service composition at the requestd index.
        /// </summary>
        /// <param name="idx">Index of the service composition that must be returned.</param>
        /// <returns>
        /// The service composition at the requested index.
        /// </returns>
        public SvcWideComposition this[int idx] { get { var rtrn =(SvcWideComposition) m_SvcComposions.GetItemAt(idx); GC.KeepAlive(this); return rtrn; } }
        #endregion

        #region Methods
        /// <summary>
        /// Clears the item colllection.
        /// </summary>
        /// <remarks>
        /// Count becomes zero.
        /// </remarks>
        public void Clear() { m_SvcComposions.ClearItems(); GC.KeepAlive(this); }
    
        /// <summary>
        /// Add a new service composition to the collection.
        /// </summary>
        /// <param name="svcSel">
        /// The collection of services that must be put together in a transport stream 
        /// or the selected service.
        /// </param>
        /// <returns>The newly added service is returned if the add succeeded, otherwise null is returned.</returns>
        public SvcWideComposition Add(SvcSelType svcSel)
        {
            // The composition and its four empty collections are built before AddItem is called.
            // If AddItem returns false, they are discarded and null is returned.
            var rtrn = new SvcWideComposition(svcSel); if (m_SvcComposions.AddItem(rtrn, false)) { GC.KeepAlive(this); return rtrn; } return null;
        }

        /// <summary>
        /// Explicitly sets a new service composition to the collection.
        /// </summary>
        /// <param name="svcSel">
        /// The collection of services that must be put together in a transport.
        /// </param>
        /// <returns>The newly added service is returned.</returns>
        /// <remarks>
        /// In case the service composition already exists in the collection
        /// overwriting the existing service composition.
        /// </remarks>
        public SvcWideComposition Set(SvcSelType svcSel)
        {
            // The result b from AddItem is ignored, so the fresh composition is always returned.
            // Its filters and collections start empty, so they must be filled on this returned
            // instance.
            var rtrn = new SvcWideComposition(svcSel); var b = m_SvcComposions.AddItem(rtrn, true); GC.KeepAlive(this); return rtrn;
        }

        /// <summary>
        /// Remove a service from the service composition collection.
        /// </summary>
        /// <param name="svcSel">
        /// The selection of the service that must be removed.
        /// </param>
        /// <returns>True or false indicating whether the service was present and successfull removed.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Remove(SvcSelType svcSel)
        {
            // Only the SvcSelType key is passed; SvcWideComposition.AreEqual matches it against
            // each stored composition's SvcSel.
            var rtrn = m_SvcComposions.RemoveItem(svcSel); GC.KeepAlive(this); return rtrn;
        }

        /// <summary>
        /// Remove a service composition at the specified index.
        /// </summary>
        /// <param name="idx">The index of the service composition to remove.
        /// </param>
        public void RemoveAt(int idx)
        {
                // The index is forwarded unchecked to RemoveItemAt.
                m_SvcComposions.RemoveItemAt(idx);
        }

        /// <summary>
        /// Retrieve the service composition of interest.
        /// </summary>
        /// <param name="svcSel">The selection of the service that we are interested in.
        /// </param>
        /// <returns>
        /// The requested service composition if present otherwise null is returned.
        /// </returns>
        public SvcWideComposition Get(SvcSelType svcSel)
        {
            // Looks up by service key and casts the result back to SvcWideComposition, whose
            // collections can then be edited in place.
            var rtrn = (SvcWideComposition)m_SvcComposions.GetItem(svcSel);
            GC.KeepAlive(this);
            return rtrn;
        }
        #endregion
    }
    #endregion

    #region TransportStreamComposition
    /// <summary>
    /// Defines complete composition of the multiplex.
    /// </summary>
    public class TsComposition : MarshalByRefObject
    {
        #region Members
        /// <summary>
        /// Composition of the TS.
        /// </summary>
        private TsWideComposition m_TsWide;

        /// <summary>
        /// Composition of the services within the transport
        /// stream.
        /// </summary>
        private SvcWideCompositionCollection m_Svcs;
        #endregion

        #region Properties
        /// <summary>
        /// Sets all the configuration data concerning the TS as a whole.
        /// </summary>
        public TsWideComposition TsWide { get { return m_TsWide; } private set { m_TsWide = value; } }

        /// <summary>
        /// Sets the service composition for each of the service within the transport stream.
        /// </summary>
        public SvcWideCompositionCollection Svcs { get { return m_Svcs; } private set { m_Svcs = value; } }
        #endregion

        #region Methods
        #region Public methods

        /// <summary>
        /// Clears all the configuration data in the transport 
        /// stream configuration.
        /// </summary>
        /// <remarks>
        /// After this call no configuration data will remain in the
        /// TsComposition.
        /// </remarks>
        public void Clear()
        {
            // Clear the multiplex parameters
            TsWide.Clear();

            // Clear the composition of all the services.
            Svcs.Clear();
            // Runs after both nested Clear calls, so this object stays reachable until they have
            // finished.
            GC.KeepAlive(this);
        }
        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// Create a new instance of multiplex composition.
        /// </summary>
        internal TsComposition()
        {
            // Both halves are created once and exposed through private setters, so TsWide and Svcs
            // keep the same objects for the lifetime of the composition.
            TsWide = new TsWideComposition();
            Svcs = new SvcWideCompositionCollection();
        }
        #endregion
    }
    #endregion

    #region NewPcrByCompSelType
    /// <summary>
    /// A PCR stream can also be selected by selecting the service
    /// and component to which the PCR must be allocated.
    /// </summary>
    [Serializable]
    public struct NewPcrByCompSelType : PcrStreamSelType
    {
        #region Members
        /// <summary>
        /// The service selection.
        /// </summary>
        private SvcSelType m_SvcSel;

        /// <summary>
        /// The component selection.
        /// </summary>
        private CompSelType m_CompSel;
        #endregion

        #region Properties
        /// <summary>
        /// The service selection.
        /// </summary>
        public SvcSelType SvcSel { get { return m_SvcSel; } private set { m_SvcSel = value; } }

        /// <summary>
        /// The component to which the new PCR stream must be allocated.
        /// </summary>
        public CompSelType CompSel { get { return m_CompSel; } private set { m_CompSel = value; } }
        #endregion
        #region Constructor
        /// <summary>
        /// Create a complete new instance of PCR selection by selecting the
        /// service and component to where the PCR must be allocated.
        /// </summary>
        /// <param name="svcSel">The service selection.</param>
        /// <param name="compSel">The component to which the new PCR stream must be allocated.</param>
        public NewPcrByCompSelType(SvcSelType svcSel, CompSelType compSel)
        {
            // A struct constructor must assign every field before any member of this can be used,
            // so the backing fields are written directly instead of through the private setters.
            m_SvcSel = svcSel;
            m_CompSel = compSel;
        }
        #endregion
    }
    #endregion

}
