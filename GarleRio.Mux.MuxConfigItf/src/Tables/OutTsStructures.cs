/*
 * Describes NIT second-loop entries. Each Nit2ndLoop pairs a transport stream selector with a
 * descriptor collection, and two keyed collections hold them: one takes DVB selectors for foreign
 * transport streams, the other takes generic selectors for native ones and adds an automatic
 * service-list flag. Entries come only from the collections' Add, which returns null when AddItem
 * reports failure, or Set, which always returns a fresh entry. Nit2ndLoopAdap pairs a selector
 * with optional new network and transport stream identifiers and a descriptor composition, and is
 * matched by the same AreEqual rule.
 */
using System;
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>
    /// NamespaceDoc is used to document the <see cref="GarleRio.Mux.MuxConfigItf.Tables" /> namespace in 
    /// Sandcastle documentation build process. Do not use.
    /// </summary>
    class NamespaceDoc
    {
    }

    /// <summary>
    /// Represents a NIT second loop
    /// </summary>
    public class Nit2ndLoop : MarshalByRefObject, CollectionItemType
    {
        #region Attributes
        /// <summary>
        /// Key of the entry, fixed by the constructor through the private setter.
        /// </summary>
        private TsSelType m_Ts;
        /// <summary>
        /// Descriptors for this transport stream, created empty per entry so no two entries share a
        /// set.
        /// </summary>
        private DescrCollection m_Descrs;
        #endregion

        #region Properties
        /// <summary>
        /// Gets Transport stream selection
        /// </summary>
        public TsSelType Ts
        {
            get
            {
                return m_Ts;
            }

            private set
            {
                m_Ts = value;
            }
        }

        /// <inheritdoc />
        public virtual bool AreEqual(Object item)
        {
            bool lResult;
            // Null never matches. An exact Nit2ndLoop compares Ts values, and any other object,
            // such as the bare selector that Remove and Get pass, is compared by Ts.AreEqual.
            if (item == null)
                return false;
            if (item.GetType() == typeof(Nit2ndLoop))
            {
                Nit2ndLoop lItem = (Nit2ndLoop)item;
                lResult = Ts.AreEqual(lItem.Ts);
                GC.KeepAlive(this);
                return lResult;
            }
            lResult = Ts.AreEqual(item);
            GC.KeepAlive(this);
            return lResult;
        }

        /// <summary>
        /// Set of descriptors in the second loop
        /// </summary>
        public DescrCollection Descrs
        {
            get
            {
                return m_Descrs;
            }

            private set
            {
                m_Descrs = value;
            }
        }

        #endregion Properties

        #region Constructors
        /// <summary>
        /// Internal, so entries come only from the two collection classes' Add or Set.
        /// </summary>
        internal Nit2ndLoop(TsSelType ts)
        {
            Ts = ts;
            Descrs = new DescrCollection();
        }
        #endregion
    }

    /// <summary>
    /// Represents a collection of NIT second loops
    /// </summary>
    public class Nit2ndLoopForeignTsCollection : MarshalByRefObject
    {
        /// <summary>
        /// Backing store for foreign transport stream entries, keyed by their Ts selector.
        /// </summary>
        private ItemCollection m_Nit2ndLoops;

        /// <summary>
        /// Constructor
        /// </summary>
        public Nit2ndLoopForeignTsCollection()
        {
            m_Nit2ndLoops = new ItemCollection();
        }

        /// <summary>
        /// Gets the number of element contained in the <see cref="Nit2ndLoopForeignTsCollection"/>
        /// </summary>
        public int Count
        {
            get
            {
                int lResult = m_Nit2ndLoops.NumItems;
                GC.KeepAlive(this);
                return lResult;
            }
        }

        /// <summary>
        /// Gets the specified <see cref="Nit2ndLoop"/> collection item
        /// </summary>
        public Nit2ndLoop this[int idx]
        {
            get
            {
                // The cast holds because Add and Set only insert Nit2ndLoop objects.
                Nit2ndLoop lResult = (Nit2ndLoop)m_Nit2ndLoops.GetItemAt(idx);
                GC.KeepAlive(this);
                return lResult;
            }
        }

        /// <summary>
        /// Removes  all collection items
        /// </summary>
        public void Clear()
        {
            m_Nit2ndLoops.ClearItems();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Add a foreign transport stream second loop description
        /// </summary>
        /// <param name="ts">DVB transport stream selection</param>
        /// <returns>The second loop description or <see langword="null"/> if it already exists </returns>
        public Nit2ndLoop Add(DvbTsSelType ts)
        {
            // A DvbTsSelType is passed where Nit2ndLoop expects a TsSelType and is stored as the
            // entry's Ts.
            Nit2ndLoop lNewNit2ndLoop = new Nit2ndLoop(ts);
            if (m_Nit2ndLoops.AddItem(lNewNit2ndLoop, false))
            {
                GC.KeepAlive(this);
                return lNewNit2ndLoop;
            }
            // AddItem refused the entry, so the new Nit2ndLoop with its empty Descrs is discarded.
            return null;
        }

        /// <summary>
        /// Set a foreign transport stream second loop description
        /// </summary>
        /// <param name="ts">DVB transport stream selection</param>
        /// <returns>The second loop description</returns>
        public Nit2ndLoop Set(DvbTsSelType ts)
        {
            Nit2ndLoop lNewNit2ndLoop = new Nit2ndLoop(ts);
            // The AddItem result is ignored. The returned entry always starts with an empty
            // Descrs, and nothing is copied from an earlier entry with the same selector.
            m_Nit2ndLoops.AddItem(lNewNit2ndLoop, true);
            GC.KeepAlive(this);
            return lNewNit2ndLoop;
        }

        /// <summary>
        /// Remove the specifed second loop desccription
        /// </summary>
        /// <param name="ts">DVB transport stream selection</param>
        /// <returns>If second loop description has been removed successfully</returns>
        public bool Remove(DvbTsSelType ts)
        {
            bool lResult = m_Nit2ndLoops.RemoveItem(ts);
            GC.KeepAlive(this);
            return lResult;
        }

        /// <summary>
        /// Remove the second loop description specified by its collection index
        /// </summary>
        /// <param name="idx"></param>
        public void RemoveAt(int idx)
        {
            // Positional removal with no result.
            m_Nit2ndLoops.RemoveItemAt(idx);
        }

        /// <summary>
        /// Gets the second loop description for a given transport stream selection
        /// </summary>
        /// <param name="ts">DVB transport stream selection</param>
        /// <returns>The NIT second loop description or <see langword="null"/> if it doesn't exist</returns>
        public Nit2ndLoop Get(DvbTsSelType ts)
        {
            // Returns null when no entry matches, since a null result survives the cast.
            Nit2ndLoop lResult = (Nit2ndLoop)m_Nit2ndLoops.GetItem(ts);
            GC.KeepAlive(this);
            return lResult;
        }
    }

    /// <summary>
    /// Represents a collection of NIT seconds loop
    /// </summary>
    public class Nit2ndLoopNativeTsCollection : MarshalByRefObject
    {
        /// <summary>
        /// Set to false by the constructor and again by Clear.
        /// </summary>
        private bool m_AutoGenSvcList;
        private ItemCollection m_Nit2ndLoops;

        /// <summary>
        /// Gets or sets whether the service list is generated automatically
        /// </summary>
        public bool AutoGenSvcList
        {
            get
            {
                return m_AutoGenSvcList;
            }

            set
            {
                m_AutoGenSvcList = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Nit2ndLoopNativeTsCollection()
        {
            m_Nit2ndLoops = new ItemCollection();
            AutoGenSvcList = false;
        }



        /// <summary>
        /// Gets the number of element contained in the 
        /// <see cref="Nit2ndLoopNativeTsCollection"/>
        /// </summary>
        public int Count
        {
            get
            {
                int lResult = m_Nit2ndLoops.NumItems;
                GC.KeepAlive(this);
                return lResult;
            }
        }

        /// <summary>
        /// Gets the specified <see cref="Nit2ndLoop"/> collection item
        /// </summary>
        public Nit2ndLoop this[int idx]
        {
            get
            {
                Nit2ndLoop lResult = (Nit2ndLoop)m_Nit2ndLoops.GetItemAt(idx);
                GC.KeepAlive(this);
                return lResult;
            }
        }

        /// <summary>
        /// Removes  all collection items
        /// </summary>
        public void Clear()
        {
            m_Nit2ndLoops.ClearItems();
            // Unlike the foreign collection, Clear also turns AutoGenSvcList off, so a caller that
            // wants it on must set it again after clearing.
            AutoGenSvcList = false;
        }

        /// <summary>
        /// Add a native transport stream second loop description
        /// </summary>
        /// <param name="tsSel">Transport stream selection</param>
        /// <returns>the second loop description or <see langword="null"/> if it already exists </returns>
        public Nit2ndLoop Add(TsSelType tsSel)
        {
            // Native entries accept any TsSelType, not only the DVB selector used by the foreign
            // collection.
            Nit2ndLoop lNewNit2ndLoop = new Nit2ndLoop(tsSel);
            if (m_Nit2ndLoops.AddItem(lNewNit2ndLoop, false))
            {
                GC.KeepAlive(this);
                return lNewNit2ndLoop;
            }
            // AddItem reported failure, so null is returned and the new entry is dropped.
            return null;
        }

        /// <summary>
        /// Set a native transport stream second loop description
        /// </summary>
        /// <param name="tsSel">Transport stream selection</param>
        /// <returns>the second loop description</returns>
        public Nit2ndLoop Set(TsSelType tsSel)
        {
            Nit2ndLoop lNewNit2ndLoop = new Nit2ndLoop(tsSel);
            // Always returns the fresh entry with empty Descrs, whatever AddItem reported.
            m_Nit2ndLoops.AddItem(lNewNit2ndLoop, true);
            GC.KeepAlive(this);
            return lNewNit2ndLoop;
        }

        /// <summary>
        /// Remove a native transport stream second loop description
        /// </summary>
        /// <param name="tsSel">Transport stream selection</param>
        /// <returns>If second loop description has been deleted successfully</returns>
        public bool Remove(TsSelType tsSel)
        {
            // The bare selector is the key, and RemoveItem's result passes through unchanged.
            bool lResult = m_Nit2ndLoops.RemoveItem(tsSel);
            GC.KeepAlive(this);
            return lResult;
        }

        /// <summary>
        /// Remove the second loop description specified by its index
        /// </summary>
        /// <param name="idx">Index</param>
        public void RemoveAt(int idx)
        {
            m_Nit2ndLoops.RemoveItemAt(idx);
        }

        /// <summary>
        /// Gets the second loop description for a given transport stream selection
        /// </summary>
        /// <param name="tsSel">Transport stream selection</param>
        /// <returns>The NIT second loop description or <see langword="null"/> if it doesn't exist</returns>
        public Nit2ndLoop Get(TsSelType tsSel)
        {
            // A missing selector returns null through the cast.
            Nit2ndLoop lResult = (Nit2ndLoop)m_Nit2ndLoops.GetItem(tsSel);
            GC.KeepAlive(this);
            return lResult;
        }
    }

    /// <summary>
    /// Represents an enabled NIT second loop 
    /// </summary>
    public class Nit2ndLoopAdap : MarshalByRefObject, CollectionItemType
    {
        #region Attributes
        /// <summary>
        /// Neither this nor NewTsId is set in the constructor, so both hold their type's default
        /// value until assigned, unlike the Out adaptation classes, which assign Undefined
        /// explicitly.
        /// </summary>
        NwIdType m_NewOnwId;
        TsIdType m_NewTsId;
        TsSelType m_TsSel;
        /// <summary>
        /// A DescrComposition, unlike the DescrCollection that Nit2ndLoop uses.
        /// </summary>
        DescrComposition m_Descrs;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets a new OnwId that is used for the second loop.
        /// </summary>
        public NwIdType NewOnwId
        {
            get
            {
                return m_NewOnwId;
            }

            set
            {
                m_NewOnwId = value;
            }
        }

        /// <summary>
        /// Gets or sets a new TsId that is used for the second loop.
        /// </summary>
        public TsIdType NewTsId
        {
            get
            {
                return m_NewTsId;
            }

            set
            {
                m_NewTsId = value;
            }
        }

        /// <summary>
        /// Gets Transport stream selection
        /// </summary>
        public TsSelType TsSel
        {
            get
            {
                return m_TsSel;
            }

            private set
            {
                m_TsSel = value;
            }
        }

        /// <inheritdoc />
        public virtual bool AreEqual(Object item)
        {
            bool lResult;
            // Null never matches. An exact Nit2ndLoopAdap compares TsSel values, and any other
            // object is passed to TsSel.AreEqual.
            if (item == null)
                return false;
            if (item.GetType() == typeof(Nit2ndLoopAdap))
            {
                Nit2ndLoopAdap lItem = (Nit2ndLoopAdap)item;
                lResult = TsSel.AreEqual(lItem.TsSel);
                GC.KeepAlive(this);
                return lResult;
            }
            lResult = m_TsSel.AreEqual(item);
            GC.KeepAlive(this);
            return lResult;
        }

        /// <summary>
        /// Set of descriptors in the second loop
        /// </summary>
        public DescrComposition Descrs
        {
            get
            {
                return m_Descrs;
            }

            private set
            {
                m_Descrs = value;
            }
        }

        #endregion Properties

        #region Constructors
        /// <summary>
        /// Internal. It fixes the selector and creates an empty DescrComposition, so every
        /// Nit2ndLoopAdap owns its own descriptors.
        /// </summary>
        internal Nit2ndLoopAdap(TsSelType ts)
        {
            TsSel = ts;
            Descrs = new DescrComposition();
        }
        #endregion
    }
}
