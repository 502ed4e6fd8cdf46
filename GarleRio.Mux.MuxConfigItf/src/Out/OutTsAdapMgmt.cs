/*
 * Holds the editable description of how an output transport stream is rewritten. A TsAdaptation
 * root owns four keyed collections: ts-wide component adaptations, service adaptations, EMM
 * adaptations and unreferenced PID adaptations. Each service adaptation in turn owns its own
 * component set, ECM set, two descriptor loops and a PCR stream choice. Every collection wraps an
 * ItemCollection and offers the same Add, Set, Remove, RemoveAt, Get and indexer members, keyed by
 * a selector object whose AreEqual decides identity. Items have internal constructors, so callers
 * get them from a collection's Add or Set and then fill in the public setters. The constructors
 * set every new-value field to Undefined.
 */
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;
using System;

namespace GarleRio.Mux.MuxConfigItf.Out
{
    /// <summary>
    /// Used to select a PCR stream
    /// </summary>
    [Serializable]
    public struct NewPcrByPidSelType : PcrStreamSelType
    {
        #region Properties
        /// <summary>
        /// PID selected PCR stream
        /// </summary>
        public PidSelType PidSel { get; private set; }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pidSel">Pid selection</param>
        public NewPcrByPidSelType(PidSelType pidSel)
            : this()
        {
            // The this() initializer zero-fills the struct before the property is assigned.
            // Without it, the language's definite-assignment rules would reject assigning an
            // auto-property in a struct constructor. The value is copied whenever the struct is
            // passed or stored as a PcrStreamSelType, and PidSel has a private setter, so it
            // cannot change after construction.
            this.PidSel = pidSel;
        }
    }

    /// <summary>
    /// Represents the selection of a new PCR stream
    /// </summary>
    public class PcrStream : MarshalByRefObject
    {
        #region Attributes
        /// <summary>
        /// Current PCR choice, starting as a KeepPcrSelType. The public setter accepts any
        /// PcrStreamSelType. Assigning a NewPcrByPidSelType boxes it, so later changes to the
        /// caller's struct variable do not reach this field.
        /// </summary>
        PcrStreamSelType m_PcrStreamSel;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the selection of the new PCR stream.
        /// </summary>
        public PcrStreamSelType PcrStreamSel
        {
            get 
            { 
                return m_PcrStreamSel; 
            }
            set
            {
                m_PcrStreamSel = value;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Internal, so only code in this assembly, such as the SvcAdap constructor, creates a
        /// PcrStream. A caller switches away from the KeepPcrSelType default by assigning
        /// PcrStreamSel.
        /// </summary>
        internal PcrStream()
        {
            PcrStreamSel = new KeepPcrSelType();
        }
        #endregion
    }

    /// <summary>
    /// Represents a new adaptation of existing Elementary stream with a specified Pid selection
    /// </summary>
    public class EsAdap : MarshalByRefObject, CollectionItemType
    {
        #region Attributes
        /// <summary>
        /// Key of the adaptation. The setter is private and only the constructor assigns it, so an
        /// item's identity inside its EsAdapCollection stays the same after insertion.
        /// </summary>
        PidSelType m_PidSel;        
        /// <summary>
        /// Replacement PID for the selected stream. It starts as PidType.Undefined and is the only
        /// setting of this class with a public setter.
        /// </summary>
        PidType m_NewPid;
        AssignmentType m_NewPidAssignment;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the Pid selection.
        /// This is the identification part of unreferenced Es adaptation.
        /// </summary>
        public PidSelType PidSel
        {
            get 
            { 
                return m_PidSel; 
            }

            private set
            {
                m_PidSel = value;
            }
        }

        /// <inheritdoc />
        public virtual bool AreEqual(Object item)
        {
            bool lResult;
            // A null candidate never matches. An object whose exact type is EsAdap has its
            // selector compared with this one. Any other object, including a bare PidSelType or a
            // subclass of EsAdap, is handed to this selector's own AreEqual. A subclass falls
            // through because GetType is compared exactly rather than with is. This two-way form
            // matches Remove and Get passing only a PidSelType as their key.
            if (item == null)
                return false;
            if (item.GetType() == typeof(EsAdap))
            {
                EsAdap lItem = (EsAdap)item;
                lResult = PidSel.AreEqual(lItem.PidSel);
                // GC.KeepAlive(this) keeps this instance reachable until the comparison result has
                // been taken, so it is not collected while its selector is still being used.
                GC.KeepAlive(this);
                return lResult;
            }
            lResult = m_PidSel.AreEqual(item);
            GC.KeepAlive(this);
            return lResult;
        }

        /// <summary>
        /// The new Pid value that will be used for the Pid selection
        /// </summary>
        public PidType NewPid
        {
            get 
            {
                return m_NewPid;
            }

            set
            {
                m_NewPid = value;
            }
        }

        /// <summary>
        /// Indicates whether the new Pid value should be used for assignment or substitution
        /// </summary>
        public AssignmentType NewPidAssignment
        {
            get
            {
                return m_NewPidAssignment;
            }
        }

        #endregion

        /// <summary>
        /// Called only by EsAdapCollection.Add and Set, which wrap the caller's selector. NewPid
        /// starts Undefined, so a fresh EsAdap carries no replacement PID until the caller sets
        /// one.
        /// </summary>
        internal EsAdap(PidSelType pidSel)
        {
            PidSel = pidSel;
            NewPid = PidType.Undefined;
            m_NewPidAssignment = AssignmentType.Preferred;
        }

    }

    /// <summary>
    /// Definition of Elementary stream adaptations 
    /// </summary>
    public class EsAdapCollection : MarshalByRefObject
    {
        #region Attributes
        /// <summary>
        /// Backing store for EsAdap items. Every public member delegates to it, and the indexer and
        /// Get cast what it returns back to EsAdap.
        /// </summary>
        ItemCollection m_EsAdaptations;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public EsAdapCollection()
        {
            m_EsAdaptations = new ItemCollection();
        }
        #endregion

        #region public methods

        /// <summary>
        /// Gets the number of element contained in the <see cref="EsAdapCollection"/>
        /// </summary>
        public int Count
        {
            get
            {
                // NumItems is read on every call, so the count reflects Add, Set, Remove and Clear
                // calls made through any reference to this collection.
                int lResult = m_EsAdaptations.NumItems;
                GC.KeepAlive(this);
                return lResult;
            }
        }

        /// <summary>
        /// Gets the specified <see cref="EsAdap"/> collection item
        /// </summary>
        public EsAdap this[int idx]
        {
            get
            {
                // The index goes straight to GetItemAt, which does any range checking. The cast to
                // EsAdap cannot fail for items inserted through this class, because Add and Set
                // only ever insert EsAdap objects.
                EsAdap lResult = (EsAdap)m_EsAdaptations.GetItemAt(idx);
                GC.KeepAlive(this);
                return lResult;
            }
        }

        /// <summary>
        /// Removes all collection items
        /// </summary>
        public void Clear()
        {
            m_EsAdaptations.ClearItems();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Add a new Elementary stream adaptation
        /// </summary>
        /// <param name="pidSel">Pid selection</param>
        /// <returns>The Elementary stream adaptation or <see langword="null"/> if an adaptation scheme already exists</returns>
        public EsAdap Add(PidSelType pidSel)
        {
            // Create adaptation.
            EsAdap lNewAdaptation = new EsAdap(pidSel);

            // Add adaptation to the table.
            if (m_EsAdaptations.AddItem(lNewAdaptation, false))
            {
                // AddItem was called with false and reported success, so the new item is in the
                // collection. It is returned so the caller can set NewPid on it.
                GC.KeepAlive(this);
                return lNewAdaptation;
            }

            // AddItem reported failure, for example because of a matching selector. The freshly
            // built EsAdap is dropped. A caller that still needs an item for that selector can
            // call Get, or call Set to start over.
            return null;
        }

        /// <summary>
        /// Set a Elementary stream adaptation
        /// </summary>
        /// <param name="pidSel">Pid selection</param>
        /// <returns>The Elementary stream adaptation</returns>
        public EsAdap Set(PidSelType pidSel)
        {
            // Create adaptation.
            EsAdap lNewAdaptation = new EsAdap(pidSel);

            // Adaptation will replace any existing one that has an identical pid-selection.
            m_EsAdaptations.AddItem(lNewAdaptation, true);

            // The AddItem result is not checked, so Set always returns the new object. Nothing is
            // copied from an earlier adaptation with an equal selector, so the returned item
            // starts again with NewPid Undefined.
            GC.KeepAlive(this);
            return lNewAdaptation;
        }

        /// <summary>
        /// Remove a Elementary stream adaptations specified by its Pid selection
        /// </summary>
        /// <param name="pidSel">Pid selection</param>
        /// <returns>If elementary stream adaptation has succefully been removed</returns>
        public bool Remove(PidSelType pidSel)
        {
            // Only the selector is passed as the key, and RemoveItem's boolean result is returned
            // unchanged.
            bool lResult = m_EsAdaptations.RemoveItem(pidSel);
            GC.KeepAlive(this);
            return lResult;
        }

        /// <summary>
        /// Remove an Elementary stream adaptation specified by its index
        /// </summary>
        /// <param name="idx"></param>
        public void RemoveAt(int idx)
        {
            // Removes by position and returns nothing, so this call cannot tell the caller whether
            // an item was actually removed.
            m_EsAdaptations.RemoveItemAt(idx);
        }

        /// <summary>
        /// Gets the <see cref="EsAdap"/> for a given Pid selection
        /// </summary>
        /// <param name="pidSel">Pid Selection</param>
        /// <returns>The Elementary stream description or <see langword="null"/> if adaptation does not exist</returns>
        public EsAdap Get(PidSelType pidSel)
        {
            // Casting a null result to EsAdap yields null, so a selector with no adaptation
            // returns null instead of throwing.
            EsAdap lResult = (EsAdap)m_EsAdaptations.GetItem(pidSel);
            GC.KeepAlive(this);
            return lResult;
        }

        #endregion
    }

    /// <summary>
    /// Represents a new adaptation of existing Conditional access component with a specified CA component selection
    /// </summary>
    public class CaCompAdap : MarshalByRefObject, CollectionItemType
    {
        #region Attributes
        /// <summary>
        /// Key of the conditional access adaptation. SvcAdap.Ecms and TsAdaptation.Emms both hold
        /// CaCompAdap items matched on this selector. The private setter keeps it fixed after
        /// construction.
        /// </summary>
        CaCompSelType m_CaCompSel;
        /// <summary>
        /// Replacement PID for the CA component. It starts Undefined and is the only setting here
        /// that callers can change.
        /// </summary>
        PidType m_NewPid;
        AssignmentType m_NewPidAssignment;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the conditional access component selector.
        /// </summary>
        public CaCompSelType CaCompSel
        {
            get 
            { 
                return m_CaCompSel; 
            }

            private set
            {
                m_CaCompSel = value;
            }
        }

        /// <inheritdoc />
        public virtual bool AreEqual(Object item)
        {
            bool lResult;
            // Same matching rule as EsAdap. Null never matches, an exact CaCompAdap compares
            // selectors, and any other object, such as a bare CaCompSelType key, goes to
            // CaCompSel.AreEqual.
            if (item == null)
                return false;
            if (item.GetType() == typeof(CaCompAdap))
            {
                CaCompAdap lItem = (CaCompAdap)item;
                lResult = CaCompSel.AreEqual(lItem.CaCompSel);
                GC.KeepAlive(this);
                return lResult;
            }
            lResult = m_CaCompSel.AreEqual(item);
            GC.KeepAlive(this);
            return lResult;
        }

        /// <summary>
        /// The new Pid value that will be used for the selection
        /// </summary>
        public PidType NewPid
        {
            get 
            {
                return m_NewPid;
            }

            set
            {
                m_NewPid = value;
            }
        }

        /// <summary>
        /// Indicates whether the new Pid value should be used for assignment or substitution
        /// </summary>
        public AssignmentType NewPidAssignment
        {
            get
            {
                return m_NewPidAssignment;
            }
        }

        #endregion

        /// <summary>
        /// Created only by CaCompAdapCollection. The selector is fixed here and NewPid starts
        /// Undefined.
        /// </summary>
        internal CaCompAdap(CaCompSelType caCompSel)
        {
            CaCompSel = caCompSel;
            NewPid = PidType.Undefined;
            m_NewPidAssignment = AssignmentType.Preferred;
        }

    }

    /// <summary>
    /// Definition of Conditional access component adaptation 
    /// </summary>
    public class CaCompAdapCollection : MarshalByRefObject
    {
        #region Attributes
        /// <summary>
        /// Backing store for CaCompAdap items. The same collection class serves both per-service
        /// ECMs and transport-stream-wide EMMs, each owner creating its own instance.
        /// </summary>
        ItemCollection m_CaCompAdaptations;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public CaCompAdapCollection()
        {
            m_CaCompAdaptations = new ItemCollection();
        }
        #endregion

        #region public methods

        /// <summary>
        /// Gets the number of element contained in the <see cref="CaCompAdapCollection"/>
        /// </summary>
        public int Count
        {
            get
            {
                int lResult = m_CaCompAdaptations.NumItems;
                GC.KeepAlive(this);
                return lResult;
            }
        }

        /// <summary>
        /// Gets the specified <see cref="CaCompAdap"/> collection item
        /// </summary>
        public CaCompAdap this[int idx]
        {
            get
            {
                // The index is passed through unchanged, and the cast holds because this class
                // only ever inserts CaCompAdap objects.
                CaCompAdap lResult = (CaCompAdap)m_CaCompAdaptations.GetItemAt(idx);
                GC.KeepAlive(this);
                return lResult;
            }
        }

        /// <summary>
        /// Removes all collection items
        /// </summary>
        public void Clear()
        {
            m_CaCompAdaptations.ClearItems();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Add a new Conditional access  component adaptation
        /// </summary>
        /// <param name="caCompSel">Conditional access component selection</param>
        /// <returns>The Conditional access component adaptation or <see langword="null"/> if an adaptation scheme already exists</returns>
        public CaCompAdap Add(CaCompSelType caCompSel)
        {
            // Create adaptation.
            CaCompAdap lNewAdaptation = new CaCompAdap(caCompSel);

            // Add adaptation to the table.
            if (m_CaCompAdaptations.AddItem(lNewAdaptation, false))
            {
                // AddItem accepted the item with the no-replace flag, so the new adaptation is
                // returned for the caller to set NewPid.
                GC.KeepAlive(this);
                return lNewAdaptation;
            }

            // AddItem rejected the item. The new CaCompAdap is discarded, and the null result is
            // the only signal of the rejection.
            return null;
        }

        /// <summary>
        /// Set a Conditional access component adaptation
        /// </summary>
        /// <param name="caCompSel">Conditional access component selection</param>
        /// <returns>The Conditional access component adaptation</returns>
        public CaCompAdap Set(CaCompSelType caCompSel)
        {
            // Create adaptation.
            CaCompAdap lNewAdaptation = new CaCompAdap(caCompSel);

            // Adaptation will replace any existing one that has an identical  conditional access component selection
            m_CaCompAdaptations.AddItem(lNewAdaptation, true);

            // Always returns the new object, whether or not AddItem succeeded. Settings of any
            // earlier adaptation with an equal selector are not carried over.
            GC.KeepAlive(this);
            return lNewAdaptation;
        }

        /// <summary>
        /// Remove a Conditional access component adaptations specified by its CA component selection
        /// </summary>
        /// <param name="caCompSel">Conditional access component selection</param>
        /// <returns>If CaComp adaptation has succefully been removed</returns>
        public bool Remove(CaCompSelType caCompSel)
        {
            // The bare CaCompSelType is the lookup key, and the RemoveItem result passes through.
            bool lResult = m_CaCompAdaptations.RemoveItem(caCompSel);
            GC.KeepAlive(this);
            return lResult;
        }

        /// <summary>
        /// Remove a Conditional access component adaptation specified by its index
        /// </summary>
        /// <param name="idx"></param>
        public void RemoveAt(int idx)
        {
            // No result is returned, unlike Remove, which reports success.
            m_CaCompAdaptations.RemoveItemAt(idx);
        }


        /// <summary>
        /// Gets the <see cref="CaCompAdap"/> for a given conditional access component selection
        /// </summary>
        /// <param name="caCompSel">Conditional access component selection</param>
        /// <returns>The Conditional access component description or <see langword="null"/> if adaptation does not exist</returns>
        public CaCompAdap Get(CaCompSelType caCompSel)
        {
            // A missing selector makes GetItem's result null, and the cast then yields null rather
            // than an exception.
            CaCompAdap lResult = (CaCompAdap)m_CaCompAdaptations.GetItem(caCompSel);
            GC.KeepAlive(this);
            return lResult;
        }

        #endregion
    }

    /// <summary>
    /// Represents a new adaptation of an existing Component with a specified Comp selection
    /// </summary>
    public class CompAdap : MarshalByRefObject, CollectionItemType
    {
        #region Attributes
        /// <summary>
        /// Key of the component adaptation, assigned once by the constructor through the private
        /// setter.
        /// </summary>
        CompSelType m_CompSel;
        PidType m_NewPid;
        AssignmentType m_NewPidAssignment;
        /// <summary>
        /// Stream type and component tag are set independently of the PID, and each starts
        /// Undefined.
        /// </summary>
        StreamTypeType m_NewStreamType;
        ComponentTagType m_NewCompTag;
        AssignmentType m_NewCompTagAssignment;
        /// <summary>
        /// ES-loop descriptors for this component. Each CompAdap creates its own DescrComposition,
        /// so components never share a descriptor set. The private setter keeps the reference fixed
        /// while its contents stay editable.
        /// </summary>
        DescrComposition m_PmtEsInfo;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the component selection.
        /// Component selection identifies the component.
        /// </summary>
        public CompSelType CompSel
        {
            get
            {
                return m_CompSel;
            }

            private set
            {
                m_CompSel = value;
            }
        }

        /// <inheritdoc />
        public virtual bool AreEqual(Object item)
        {
            bool lResult;
            // Null never matches. An exact CompAdap compares CompSel values, and anything else,
            // including a bare CompSelType key or a subclass instance, is judged by
            // CompSel.AreEqual.
            if (item == null)
                return false;
            if (item.GetType() == typeof(CompAdap))
            {
                CompAdap lItem = (CompAdap)item;
                lResult = CompSel.AreEqual(lItem.CompSel);
                GC.KeepAlive(this);
                return lResult;
            }
            lResult = m_CompSel.AreEqual(item);
            GC.KeepAlive(this);
            return lResult;
        }

        /// <summary>
        /// The new Pid value that will be used for the Pid
        /// </summary>
        public PidType NewPid
        {
            get
            {
                return m_NewPid;
            }

            set
            {
                m_NewPid = value;
            }
        }

        /// <summary>
        /// Indicates whether the new Pid value should be used for assignment or substitution
        /// </summary>
        public AssignmentType NewPidAssignment
        {
            get
            {
                return m_NewPidAssignment;
            }
        }

        /// <summary>
        /// The new Stream type, used for assignment and substitution
        /// </summary>
        public StreamTypeType NewStreamType
        {
            get
            {
                return m_NewStreamType;
            }

            set
            {
                m_NewStreamType = value;
            }
        }

        /// <summary>
        /// The new value of the component tag used for assignment and substitution
        /// </summary>
        public ComponentTagType NewCompTag
        {
            get
            {
                return m_NewCompTag;
            }

            set
            {
                m_NewCompTag = value;
            }
        }

        /// <summary>
        /// Indicates whether the new component tag value should be used for assignment or 
        /// substitution
        /// </summary>
        public AssignmentType NewCompTagAssignment
        {
            get
            {
                return m_NewCompTagAssignment;
            }
        }


        /// <summary>
        /// Gets the collection of ES info descriptors in the PMT ES loop
        /// </summary>
        public DescrComposition PmtEsInfo
        {
            get
            {
                return m_PmtEsInfo;
            }

            private set
            {
                m_PmtEsInfo = value;
            }
        }

        #endregion

        /// <summary>
        /// Every new value starts Undefined and PmtEsInfo starts as a new DescrComposition, so a
        /// fresh CompAdap carries no replacement values until a caller sets them.
        /// </summary>
        internal CompAdap(CompSelType compSel)
        {
            CompSel = compSel;
            NewPid = PidType.Undefined;
            m_NewPidAssignment = AssignmentType.Preferred;
            NewStreamType = StreamTypeType.Undefined;
            NewCompTag = ComponentTagType.Undefined;
            m_NewCompTagAssignment = AssignmentType.Preferred;
            PmtEsInfo = new DescrComposition();
        }

    }

    /// <summary>
    /// Definition of Component adaptations 
    /// </summary>
    public class CompAdapCollection : MarshalByRefObject
    {
        #region Attributes
        /// <summary>
        /// Backing store for CompAdap items. TsAdaptation uses this class for ts-wide components
        /// and SvcAdap for each service's components, each with its own instance, so entries in one
        /// never appear in another.
        /// </summary>
        ItemCollection m_CompAdaptations;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public CompAdapCollection()
        {
            m_CompAdaptations = new ItemCollection();
        }
        #endregion

        #region public methods
        /// <summary>
        /// Gets the number of element contained in the <see cref="CompAdapCollection"/>
        /// </summary>
        public int Count
        {
            get
            {
                int lResult = m_CompAdaptations.NumItems;
                GC.KeepAlive(this);
                return lResult;
            }
        }

        /// <summary>
        /// Gets the specified <see cref="CompAdap"/> collection item
        /// </summary>
        public CompAdap this[int idx]
        {
            get
            {
                // The cast to CompAdap holds for anything inserted through Add or Set, which only
                // insert CompAdap objects.
                CompAdap lResult = (CompAdap)m_CompAdaptations.GetItemAt(idx);
                GC.KeepAlive(this);
                return lResult;
            }
        }

        /// <summary>
        /// Removes all collection items
        /// </summary>
        public void Clear()
        {
            m_CompAdaptations.ClearItems();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Add a new component adaptation
        /// </summary>
        /// <param name="compSel">Component selection</param>
        /// <returns>The component adaptation or <see langword="null"/> if an adaptation scheme already exists</returns>
        public CompAdap Add(CompSelType compSel)
        {
            // Create adaptation.
            CompAdap lNewAdaptation = new CompAdap(compSel);

            // Add adaptation to the table.
            if (m_CompAdaptations.AddItem(lNewAdaptation, false))
            {
                // Success from AddItem with the no-replace flag; the new CompAdap is returned for
                // the caller to configure.
                GC.KeepAlive(this);
                return lNewAdaptation;
            }

            // AddItem refused the item, so the new CompAdap, including its empty PmtEsInfo, is
            // discarded.
            return null;
        }

        /// <summary>
        /// Set a component adaptation
        /// </summary>
        /// <param name="compSel">Component selection</param>
        /// <returns>The component adaptation</returns>
        public CompAdap Set(CompSelType compSel)
        {
            // Create adaptation.
            CompAdap lNewAdaptation = new CompAdap(compSel);

            // Adaptation will replace any existing one that has an identical component selection
            m_CompAdaptations.AddItem(lNewAdaptation, true);

            // Returned regardless of AddItem's result. Because a fresh CompAdap was built, the
            // PID, stream type, tag and PmtEsInfo descriptors of any earlier entry with the same
            // selector are not carried into it.
            GC.KeepAlive(this);
            return lNewAdaptation;
        }

        /// <summary>
        /// Remove a component adaptations specified by its component selection
        /// </summary>
        /// <param name="compSel">Component selection</param>
        /// <returns>If component adaptation has been succefully removed</returns>
        public bool Remove(CompSelType compSel)
        {
            // Removal is keyed by the bare CompSelType, relying on CompAdap.AreEqual accepting a
            // selector.
            bool lResult = m_CompAdaptations.RemoveItem(compSel);
            GC.KeepAlive(this);
            return lResult;
        }

        /// <summary>
        /// Remove a component adaptation specified by its index
        /// </summary>
        /// <param name="idx"></param>
        public void RemoveAt(int idx)
        {
            // Positional removal with no result, unlike Remove.
            m_CompAdaptations.RemoveItemAt(idx);
        }


        /// <summary>
        /// Gets the <see cref="CompAdap"/> for a given component selection
        /// </summary>
        /// <param name="compSel">Component selection</param>
        /// <returns>The component description or <see langword="null"/> if adaptation does not exist</returns>
        public CompAdap Get(CompSelType compSel)
        {
            // Null from GetItem passes through the cast, so a missing component yields null.
            CompAdap lResult = (CompAdap)m_CompAdaptations.GetItem(compSel);
            GC.KeepAlive(this);
            return lResult;
        }

        #endregion
    }

    /// <summary>
    /// Represents a new adaptation of an existing Service with a specified service selection
    /// </summary>
    public class SvcAdap : MarshalByRefObject, CollectionItemType
    {
        #region Attributes
        /// <summary>
        /// Key of the service adaptation, set once in the constructor through the private setter.
        /// </summary>
        private SvcSelType m_SvcSel;
        private SvcIdType m_NewSvcId;
        private AssignmentType m_NewSvcIdAssignment;
        private SvcTypeType m_NewSvcType;
        private PidType m_NewPmtPid;
        private AssignmentType m_NewPmtPidAssignment;
        private PidType m_NewPcrPid;
        private AssignmentType m_NewPcrPidAssignment;
        private FlagType m_NewEitSchedFlag;
        private FlagType m_NewEitPfFlag;
        private RunningStatusType m_NewRunningStatus;
        private FlagType m_NewFreeCaMode;
        /// <summary>
        /// Component adaptations for this service only, separate from TsAdaptation.TsWideComps.
        /// </summary>
        private CompAdapCollection m_SvcComps;
        /// <summary>
        /// PMT first-loop descriptors and SDT service-loop descriptors for this service, each a
        /// separate DescrComposition owned by this SvcAdap.
        /// </summary>
        private DescrComposition m_Pmt1stLoop;
        private DescrComposition m_SdtLoop;
        /// <summary>
        /// PCR choice for this service. It starts as a PcrStream holding KeepPcrSelType, and
        /// callers change it through PcrStreamSel because this reference is fixed.
        /// </summary>
        private PcrStream m_NewPcrStream;
        /// <summary>
        /// Service-level ECM adaptations keyed by CaCompSelType, distinct from the
        /// transport-stream-wide Emms of TsAdaptation.
        /// </summary>
        private CaCompAdapCollection m_Ecms;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the service selector.
        /// This is the identification part of a service adaptation.
        /// </summary>
        public SvcSelType SvcSel
        {
            get
            {
                return m_SvcSel;
            }

            private set
            {
                m_SvcSel = value;
            }
        }

        /// <inheritdoc />
        public virtual bool AreEqual(Object item)
        {
            bool lResult;
            // Null never matches. An exact SvcAdap compares SvcSel values, and anything else, such
            // as a bare SvcSelType passed by SvcAdapCollection.Remove or Get, is compared by
            // SvcSel.AreEqual.
            if (item == null)
                return false;
            if (item.GetType() == typeof(SvcAdap))
            {
                SvcAdap lItem = (SvcAdap)item;
                lResult = SvcSel.AreEqual(lItem.SvcSel);
                GC.KeepAlive(this);
                return lResult;
            }
            lResult = m_SvcSel.AreEqual(item);
            GC.KeepAlive(this);
            return lResult;
        }

        /// <summary>
        /// The new SvcId value that will be used for the service
        /// </summary>
        public SvcIdType NewSvcId
        {
            get
            {
                return m_NewSvcId;
            }

            set
            {
                m_NewSvcId = value;
            }
        }

        /// <summary>
        /// Indicates whether the new SvcId value should be used for assignment or substitution
        /// </summary>
        public AssignmentType NewSvcIdAssignment
        {
            get
            {
                return m_NewSvcIdAssignment;
            }

        }

        /// <summary>
        /// Gets or sets the new service type that is use for assignment or substitution
        /// </summary>
        public SvcTypeType NewSvcType
        {
            get
            {
                return m_NewSvcType;
            }

            set
            {
                m_NewSvcType = value;
            }
        }

        /// <summary>
        /// Gets or sets the new PMT pid that is use for assignment or substitution
        /// </summary>
        public PidType NewPmtPid
        {
            get
            {
                return m_NewPmtPid;
            }

            set
            {
                m_NewPmtPid = value;
            }
        }

        /// <summary>
        /// Indicates whether the new Pmt Pid value should be used for assignment or substitution
        /// </summary>
        public AssignmentType NewPmtPidAssignment
        {
            get
            {
                return m_NewPmtPidAssignment;
            }
        }

        /// <summary>
        /// Gets or sets the new Pcr Pid that is use for assignment or substitution
        /// </summary>
        public PidType NewPcrPid
        {
            get
            {
                return m_NewPcrPid;
            }

            set
            {
                m_NewPcrPid = value;
            }
        }

        /// <summary>
        /// Indicates whether the new Pcr Pid value should be used for assignment or substitution
        /// </summary>
        public AssignmentType NewPcrPidAssignment
        {
            get
            {
                return m_NewPcrPidAssignment;
            }
        }

        /// <summary>
        /// Gets or sets the new EIT schedule flag that is use for assignment or substitution
        /// </summary>
        public FlagType NewEitSchedFlag
        {
            get
            {
                return m_NewEitSchedFlag;
            }

            set
            {
                m_NewEitSchedFlag = value;
            }
        }

        /// <summary>
        /// Gets or sets the new EIT present/following flag that is use for assignment or 
        /// substitution
        /// </summary>
        public FlagType NewEitPfFlag
        {
            get
            {
                return m_NewEitPfFlag;
            }

            set
            {
                m_NewEitPfFlag = value;
            }
        }

        /// <summary>
        /// Gets or sets the new running status that is use for assignment or substitution
        /// </summary>
        public RunningStatusType NewRunningStatus
        {
            get
            {
                return m_NewRunningStatus;
            }

            set
            {
                m_NewRunningStatus = value;
            }
        }

        /// <summary>
        /// Gets or sets the new free CA mode that is use for assignment or substitution
        /// </summary>
        public FlagType NewFreeCaMode
        {
            get
            {
                return m_NewFreeCaMode;
            }

            set
            {
                m_NewFreeCaMode = value;
            }
        }

        /// <summary>
        /// Gets the collection of new service components.
        /// </summary>
        public CompAdapCollection SvcComps
        {
            get
            {
                return m_SvcComps;
            }

            // The private setter means the collection object cannot be swapped out; only its
            // contents change, through its own Add, Set, Remove and Clear.
            private set
            {
                m_SvcComps = value;
            }
        }

        /// <summary>
        /// Get the collection of descriptors in the first loop of the PMT.
        /// </summary>
        public DescrComposition Pmt1stLoop
        {
            get
            {
                return m_Pmt1stLoop;
            }

            private set
            {
                m_Pmt1stLoop = value;
            }
        }

        /// <summary>
        /// Gets the collection of SDT service loop descriptors
        /// </summary>
        public DescrComposition SdtLoop
        {
            get
            {
                return m_SdtLoop;
            }

            private set
            {
               m_SdtLoop = value;
            }
        }

        /// <summary>
        /// Gets the new PCR stream selection
        /// </summary>
        public PcrStream NewPcrStream
        {
            get
            {
                return m_NewPcrStream;
            }

            private set
            {
                m_NewPcrStream = value;
            }
        }

        /// <summary>
        /// Gets the collection of service level ECMS
        /// </summary>
        public CaCompAdapCollection Ecms
        {
            get
            {
                return m_Ecms;
            }

            private set
            {
                m_Ecms = value;
            }
        }
        #endregion

        /// <summary>
        /// Every scalar value starts Undefined. Each nested collection, descriptor loop and PCR
        /// stream is created new here, so two SvcAdap objects never share nested state.
        /// </summary>
        internal SvcAdap(SvcSelType svcSel)
        {
            SvcSel = svcSel;
            NewSvcId = SvcIdType.Undefined;
            m_NewSvcIdAssignment = AssignmentType.Preferred;
            NewSvcType = SvcTypeType.Undefined;
            NewPmtPid = PidType.Undefined;
            m_NewPmtPidAssignment = AssignmentType.Preferred;
            NewPcrPid = PidType.Undefined;
            m_NewPcrPidAssignment = AssignmentType.Preferred;
            NewEitSchedFlag = FlagType.Undefined;
            NewEitPfFlag = FlagType.Undefined;
            NewRunningStatus = RunningStatusType.Undefined;
            NewFreeCaMode = FlagType.Undefined;
            SvcComps = new CompAdapCollection();
            Pmt1stLoop = new DescrComposition();
            SdtLoop = new DescrComposition();
            NewPcrStream = new PcrStream();
            Ecms = new CaCompAdapCollection();
        }
    }

    /// <summary>
    /// Definition of service adaptations 
    /// </summary>
    public class SvcAdapCollection : MarshalByRefObject
    {
        #region Attributes
        /// <summary>
        /// Backing store for SvcAdap items, keyed by service selector.
        /// </summary>
        ItemCollection m_SvcAdaptations;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public SvcAdapCollection()
        {
            m_SvcAdaptations = new ItemCollection();
        }
        #endregion

        #region public methods
        /// <summary>
        /// Gets the number of element contained in the <see cref="SvcAdapCollection"/>
        /// </summary>
        public int Count
        {
            get
            {
                int lResult = m_SvcAdaptations.NumItems;
                GC.KeepAlive(this);
                return lResult;
            }
        }

        /// <summary>
        /// Gets the specified <see cref="SvcAdap"/> collection item
        /// </summary>
        public SvcAdap this[int idx]
        {
            get
            {
                // The cast holds because only SvcAdap objects are inserted by Add and Set.
                SvcAdap lResult = (SvcAdap)m_SvcAdaptations.GetItemAt(idx);
                GC.KeepAlive(this);
                return lResult;
            }
        }

        /// <summary>
        /// Removes all collection items
        /// </summary>
        public void Clear()
        {
            m_SvcAdaptations.ClearItems();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Add a new service adaptation
        /// </summary>
        /// <param name="svcSel">Service selection</param>
        /// <returns>The service adaptation or <see langword="null"/> if an adaptation scheme already exists</returns>
        public SvcAdap Add(SvcSelType svcSel)
        {
            // Create adaptation.
            SvcAdap lNewAdaptation = new SvcAdap(svcSel);

            // Add adaptation to the table.
            if (m_SvcAdaptations.AddItem(lNewAdaptation, false))
            {
                // AddItem accepted the new service adaptation without replacing anything, so it is
                // returned with all nested collections empty.
                GC.KeepAlive(this);
                return lNewAdaptation;
            }

            // Rejected by AddItem, so the new SvcAdap and its empty nested collections are
            // discarded.
            return null;
        }

        /// <summary>
        /// Set a service adaptation
        /// </summary>
        /// <param name="svcSel">SErvice selection</param>
        /// <returns>The service adaptation </returns>
        public SvcAdap Set(SvcSelType svcSel)
        {
            // Create adaptation.
            SvcAdap lNewAdaptation = new SvcAdap(svcSel);

            // Adaptation will replace any existing one that has an identical  service selection.
            m_SvcAdaptations.AddItem(lNewAdaptation, true);

            // Because a brand-new SvcAdap is built, setting a service this way also drops that
            // service's earlier component, ECM, descriptor-loop and PCR settings. To edit an
            // existing service, fetch it with Get instead.
            GC.KeepAlive(this);
            return lNewAdaptation;
        }

        /// <summary>
        /// Remove a service adaptations specified by its service selection
        /// </summary>
        /// <param name="svcSel">Service selection</param>
        /// <returns>If service adaptation has succefully been removed</returns>
        public bool Remove(SvcSelType svcSel)
        {
            // The bare SvcSelType is the key, and RemoveItem's result is returned unchanged.
            bool lResult = m_SvcAdaptations.RemoveItem(svcSel);
            GC.KeepAlive(this);
            return lResult;
        }

        /// <summary>
        /// Remove a service adaptation specified by its index
        /// </summary>
        /// <param name="idx"></param>
        public void RemoveAt(int idx)
        {
            // Removes by position and returns no result.
            m_SvcAdaptations.RemoveItemAt(idx);
        }

        /// <summary>
        /// Gets the <see cref="SvcAdap"/> for a given service selection
        /// </summary>
        /// <param name="svcSel">Service selection</param>
        /// <returns>The service description or <see langword="null"/> if adaptation does not exist</returns>
        public SvcAdap Get(SvcSelType svcSel)
        {
            // Returns null when no adaptation matches, since a null GetItem result survives the
            // cast.
            SvcAdap lResult = (SvcAdap)m_SvcAdaptations.GetItem(svcSel);
            GC.KeepAlive(this);
            return lResult;
        }

        
        #endregion
    }

    /// <summary>
    /// Represents a transport stream adaption
    /// </summary>
    public class TsAdaptation : MarshalByRefObject
    {
        #region Attributes
        /// <summary>
        /// Flag about keeping all original PIDs in UnrefPids; false after construction and freely
        /// settable.
        /// </summary>
        private bool m_KeepOrigPid;
        /// <summary>
        /// Ts-wide component adaptations, a separate CompAdapCollection from the per-service ones
        /// inside each SvcAdap.
        /// </summary>
        private CompAdapCollection m_TsWideComps;
        private SvcAdapCollection m_Svcs;
        /// <summary>
        /// Transport-stream-wide EMM adaptations, using the same CaCompAdapCollection class as
        /// per-service ECMs.
        /// </summary>
        private CaCompAdapCollection m_Emms;
        private EsAdapCollection m_UnrefPids;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets a flag indicating whether all original Pid should be kept in
        /// <see cref="UnrefPids"/>
        /// </summary>
        public bool KeepOrigPid
        {
            get
            {
                return m_KeepOrigPid;
            }

            set
            {
                m_KeepOrigPid = value;
            }
        }

        /// <summary>
        /// Gets the set of ts wide
        /// </summary>
        public CompAdapCollection TsWideComps
        {
            get
            {
                return m_TsWideComps;
            }

            private set
            {
                m_TsWideComps = value;
            }
        }

        /// <summary>
        /// Gets the set services
        /// </summary>
        public SvcAdapCollection Svcs
        {
            get
            {
                return m_Svcs;
            }

            private set
            {
                m_Svcs = value;
            }
        }

        /// <summary>
        /// Gets the set of EMM
        /// </summary>
        public CaCompAdapCollection Emms
        {
            get
            {
                return m_Emms;
            }

            private set
            {
                m_Emms = value;
            }
        }

        /// <summary>
        /// Gets the set of unreferenced Pids
        /// </summary>
        public EsAdapCollection UnrefPids
        {
            get
            {
                return m_UnrefPids;
            }

            private set
            {
                m_UnrefPids = value;
            }
        }
        #endregion

        /// <summary>
        /// Internal, so only this assembly creates the root. It starts with KeepOrigPid false and
        /// four empty collections, and the private setters keep these collection objects in place
        /// for the TsAdaptation's lifetime.
        /// </summary>
        internal TsAdaptation()
        {
            KeepOrigPid = false;
            TsWideComps = new CompAdapCollection();
            Svcs = new SvcAdapCollection();
            Emms = new CaCompAdapCollection();
            UnrefPids = new EsAdapCollection();
        }
    }
}
