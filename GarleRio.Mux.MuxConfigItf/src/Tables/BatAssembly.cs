/*
 * Models a BAT built from scratch. It holds a bouquet id, a first-loop descriptor collection, and
 * two keyed collections of second-loop entries. Foreign TS entries are keyed by a DVB TS id and
 * carry a plain array of service id and service type pairs. Native TS entries are keyed by a TS
 * selection and carry a service selection collection. BatAsmCollection builds a BatFromScratch
 * from a BatFromScratchType key, and each BatFromScratch owns its two second-loop collections.
 * These follow the same Add, Set, Get and Remove pattern over an ItemCollection. Both entry
 * classes implement AreEqual so that either a whole entry or a bare TS key can be matched against
 * them.
 */
using System;
using System.Xml.Serialization;
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>From-scratch tuple representing the service + service-type.</summary>
    [Serializable()]
    public struct SvcIdSvcTypePairType
    {
        /// <summary>
        /// Member holding the SVC-ID.
        /// </summary>
        private SvcIdType m_SvcId;

        /// <summary>
        /// Member holding the service type associated with the SVC-ID
        /// </summary>
        private SvcTypeType m_SvcType;

        /// <summary>Getter/setter for service identifier (i.e. SVC-ID).</summary>
        public SvcIdType SvcId
        {
            get { return m_SvcId; }
            set { m_SvcId = value; }
        }

        /// <summary>Getter/setter for the service-type.</summary>
        public SvcTypeType SvcType
        {
            get { return m_SvcType; }
            set { m_SvcType = value; }
        }

        /// <summary>Constructor.</summary>
        /// <param name="svcId">Service id</param>
        /// <param name="svcType">Service type</param>
        public SvcIdSvcTypePairType(SvcIdType svcId, SvcTypeType svcType)
        {
            // A struct constructor may not return with a field unset, so both the service id and
            // the service type are assigned here.
            SvcIdType   tmpSvcId    = svcId;
            SvcTypeType tmpSvcType  = svcType;

            m_SvcId     = tmpSvcId;            
            m_SvcType   = tmpSvcType;
        }
    }; // End of: class SvcIdSvcTypePair


    /// <summary>BAT 2nd loop assembly for a foreign TS.</summary>
    public class Bat2ndLoopForeignTs : MarshalByRefObject, CollectionItemType
    {
        /// <summary>
        /// Getter/setter for the TS-id (A.k.a. transport-stream-id).
        /// </summary>
        public DvbTsSelType DvbTsId
        {
            // Fixed after construction, and it is the identity this entry is matched by in
            // AreEqual.
            get { return m_DvbTsId; }
            private set { m_DvbTsId = value; }
        }

        /// <inheritdoc/>
        public virtual bool AreEqual(object item)
        {
            // A null argument never matches, whatever this entry holds.
            if (item == null)
                return false;

            // Exact type comparison rather than is: an instance of a subclass does not take this
            // branch. It is instead handed whole to DvbTsSelType.AreEqual as if it were a bare
            // key.
            if (item.GetType() == typeof(Bat2ndLoopForeignTs))
            {
                // Two entries match when their TS ids match. Svcs and Descrs take no part, so
                // entries with the same TS id but different services count as the same.
                DvbTsSelType itemToCheck = ((Bat2ndLoopForeignTs)item).DvbTsId;

                DvbTsSelType localObject = DvbTsId;
                bool retVal = localObject.AreEqual(itemToCheck);
                GC.KeepAlive(this);
                return retVal;
            }
            else
            {
                // Any other object, such as the bare DvbTsSelType that the foreign collection's
                // Get and Remove pass on, goes straight to DvbTsSelType.AreEqual, which decides
                // whether it names this TS id.
                DvbTsSelType localObject = DvbTsId;
                bool retVal = localObject.AreEqual(item);
                GC.KeepAlive(this);
                return retVal;
            }
        }

        /// <summary>
        /// Getter/setter for the list of SVC-IDs and service-type"pairs".
        /// Used for "NEW-SVC" BAT table manipulation.
        /// </summary>
        public SvcIdSvcTypePairType[] Svcs
        {
            // Unlike the other properties, this setter is public. Both it and the constructor
            // store the caller's array reference, not a copy, so later changes to that array show
            // through this entry.
            get { return m_Svcs; }
            set { m_Svcs = value; }
        }

        /// <summary>Getter/setter for the descriptors of the assembly.</summary>
        public DescrCollection Descrs
        {
            // The descriptor list belonging to this foreign TS entry. Its reference is fixed, so
            // descriptors are added to it in place.
            get { return m_Descrs; }
            private set { m_Descrs = value; }
        }

        private DvbTsSelType m_DvbTsId;
        private SvcIdSvcTypePairType[] m_Svcs;
        private DescrCollection m_Descrs;

        internal Bat2ndLoopForeignTs(DvbTsSelType dvbTsId, SvcIdSvcTypePairType[] svcs)
        {
            // Init members
            DvbTsId = dvbTsId;
            // svcs is stored without a null or length check, so Svcs can be null or empty.
            Svcs = svcs;
            // Descrs always starts empty, and its reference is fixed after construction.
            Descrs = new DescrCollection();
        }
    } // End of: class Bat2ndLoopForeignTs


    /// <summary>BAT 2nd loop assembly for a non-foreign TS.</summary>
    public class Bat2ndLoopNativeTs : MarshalByRefObject, CollectionItemType
    {
        /// <summary>Getter/setter for the TS selection type.</summary>
        public TsSelType TsSel
        {
            get { return m_TsSel; }
            // The TS selection is the identity of this entry and cannot change once built.
            private set { m_TsSel = value; }
        }
            
        /// <inheritdoc/>
        public virtual bool AreEqual(object item)
        {
            if (item == null)
                return false;

            // Same exact-type rule as the foreign entry: only a Bat2ndLoopNativeTs itself is
            // compared entry to entry, by TsSel alone, ignoring Svcs and Descrs.
            if (item.GetType() == typeof(Bat2ndLoopNativeTs))
            {
                Bat2ndLoopNativeTs itemToCheck = (Bat2ndLoopNativeTs)item;

                bool retVal = TsSel.AreEqual(itemToCheck.TsSel);
                GC.KeepAlive(this);
                return retVal;
            }
            else
            {
                // Anything else, such as the TsSelType that the native collection's Get and Remove
                // pass on, is judged by TsSelType.AreEqual.
                bool retVal = TsSel.AreEqual(item);
                GC.KeepAlive(this);
                return retVal;
            }
        }

        /// <summary>Getter/setter for the list of services.</summary>
        public SvcSelCollection Svcs
        {
            // Service selections for this native TS. The collection object is fixed, so selections
            // are added to it in place.
            get { return m_Svcs; }
            private set { m_Svcs = value; }
        }

        /// <summary>Getter/setter for the list of descriptors.</summary>
        public DescrCollection Descrs
        {
            get { return m_Descrs; }
            private set { m_Descrs = value; }
        }

        private TsSelType m_TsSel;
        private SvcSelCollection m_Svcs;
        private DescrCollection m_Descrs;

        internal Bat2ndLoopNativeTs(TsSelType tsSel)
        {
            // Init members
            TsSel = tsSel;
            // Unlike the foreign entry, services here live in a SvcSelCollection that the entry
            // creates empty, instead of an array supplied by the caller. Both collections have
            // fixed references.
            Svcs = new SvcSelCollection();
            Descrs = new DescrCollection();
        }
    } // End of: class Bat2ndLoopNativeTs


    /// <summary>Collection of BAT 2nd loop for foreign TSs.</summary>
    public class Bat2ndLoopForeignTsCollection : MarshalByRefObject
    {
        /// <summary>
        /// Member holding the collection of BAT 2nd loops for foreign TSs.
        /// </summary>
        private ItemCollection m_Bat2ndLoops;

        /// <summary>Constructor.</summary>
        public Bat2ndLoopForeignTsCollection()
        {
            // The store holds only Bat2ndLoopForeignTs entries, because Add and Set are the only
            // members that put anything in it. The indexer and Get cast on that basis.
            m_Bat2ndLoops = new ItemCollection();
        }

        /// <summary>
        /// Getter for current number of items.
        /// </summary>
        public Int32 Count
        {
            get
            {
                Int32 retVal = m_Bat2ndLoops.NumItems;
                GC.KeepAlive(this);
                return retVal;
            }
        }

        /// <summary>
        /// Indexer property for the collection.
        /// </summary>
        /// <param name="idx">Index of item to be returned.</param>
        public Bat2ndLoopForeignTs this[Int32 idx]
        {
            get
            {
                Bat2ndLoopForeignTs retVal = (Bat2ndLoopForeignTs) m_Bat2ndLoops.GetItemAt(idx);
                GC.KeepAlive(this);
                return retVal;
            }
        }

        /// <summary>
        /// Clears the collection.
        /// </summary>
        public void Clear()
        {
            m_Bat2ndLoops.ClearItems();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Adds a BAT 2nd loop for a foreign TS to the collection.
        /// </summary>
        /// <param name="ts">TS to add.</param>
        /// <param name="svcs">Services.</param>
        /// <returns>The created BAT 2nd loop if successful.
        /// <c>null</c> otherwise.
        /// </returns>
        public Bat2ndLoopForeignTs Add(DvbTsSelType ts, SvcIdSvcTypePairType[] svcs)
        {
            Bat2ndLoopForeignTs retVal = new Bat2ndLoopForeignTs(ts, svcs);

            // When AddItem returns false, the built entry is discarded and null is returned, so
            // callers check the result before adding descriptors to it.
            if (m_Bat2ndLoops.AddItem(retVal, addOverWrite: false))
            {
                GC.KeepAlive(this);
                return retVal;
            }
            else
            {
                return null;
            }
        } // End of: Add()

        /// <summary>
        /// Replaces or adds a BAT 2nd loop for a foreign {TS} to the collection.
        /// </summary>
        /// <param name="ts">TS to set.</param>
        /// <param name="svcs">Services.</param>
        /// <returns>The created BAT 2nd loop.
        /// </returns>
        public Bat2ndLoopForeignTs Set(DvbTsSelType ts, SvcIdSvcTypePairType[] svcs)
        {
            Bat2ndLoopForeignTs result = new Bat2ndLoopForeignTs(ts, svcs);

            // Overwrite is on and the result is ignored, so the new entry is always returned. It
            // starts with empty Descrs even when it takes the place of an entry that had
            // descriptors.
            m_Bat2ndLoops.AddItem(result, addOverWrite: true);
            GC.KeepAlive(this);
            return result;
        } // End of: Set()

        /// <summary>
        /// Removes a BAT 2nd loop foreign TS from the collection.
        /// </summary>
        /// <param name="ts">TS to remove.</param>
        /// <returns>True if successful; False if the TS was not found.</returns>
        public Boolean Remove(DvbTsSelType ts)
        {
            // The key is the bare TS id. Where the store compares through AreEqual, this key goes
            // down the non-entry branch of Bat2ndLoopForeignTs.AreEqual.
            Boolean retVal = m_Bat2ndLoops.RemoveItem(ts);
            GC.KeepAlive(this);
            return retVal;
        } // End of: Remove()
              
        /// <summary>
        /// Removes a BAT 2nd loop for a foreign TS from the collection.
        /// </summary>
        /// <param name="idx">Index of TS to remove.</param>
        public void RemoveAt(Int32 idx)
        {
            m_Bat2ndLoops.RemoveItemAt(idx);
        } // End of: RemoveAt()

        /// <summary>
        /// Gets a BAT 2nd loop based on the TS id.
        /// </summary>
        /// <param name="ts">Key for the search.</param>
        /// <returns>The BAT 2nd loop.</returns>
        public Bat2ndLoopForeignTs Get(DvbTsSelType ts)
        {
            // Looks up by TS id in the same way as Remove, and casts to the concrete entry type.
            Bat2ndLoopForeignTs retVal = (Bat2ndLoopForeignTs)m_Bat2ndLoops.GetItem(ts);
            GC.KeepAlive(this);
            return retVal;
        } // End of: Get()
    } // End of: class Bat2ndLoopForeignTsCollection


    /// <summary>Collection of BAT 2nd loop for native TSs.</summary>
    public class Bat2ndLoopNativeTsCollection : MarshalByRefObject
    {
        /// <summary>The BAT 2nd loops of native TSs.</summary>
        private ItemCollection m_Bat2ndLoops;

        /// <summary>Constructor.</summary>
        public Bat2ndLoopNativeTsCollection()
        {
            // Holds only Bat2ndLoopNativeTs entries, added through Add and Set below and keyed by
            // TsSel.
            m_Bat2ndLoops = new ItemCollection();
        }

        /// <summary>Getter for current number of items.</summary>
        public Int32 Count
        {
            get
            {
                Int32 retVal = m_Bat2ndLoops.NumItems;
                GC.KeepAlive(this);
                return retVal;
            }
        }

        /// <summary>Indexer property for the collection.</summary>
        /// <param name="idx">Index of item to be returned.</param>
        public Bat2ndLoopNativeTs this[Int32 idx]
        {
            get
            {
                Bat2ndLoopNativeTs retVal = (Bat2ndLoopNativeTs) m_Bat2ndLoops.GetItemAt(idx);
                GC.KeepAlive(this);
                return retVal;
            }
        }

        /// <summary>Clears the collection.</summary>
        public void Clear()
        {
            m_Bat2ndLoops.ClearItems();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Adds a BAT 2nd loop for a native TS to the collection.
        /// </summary>
        /// <param name="tsSel">TS selection type.</param>
        /// <returns>The created BAT 2nd loop if successful.
        /// <c>null</c> otherwise.
        /// </returns>
        public Bat2ndLoopNativeTs Add(TsSelType tsSel)
        {
            // Only the TS selection is needed here. Services and descriptors are filled in later
            // on the returned entry.
            Bat2ndLoopNativeTs retVal = new Bat2ndLoopNativeTs(tsSel);

            // Same refusal rule as the foreign collection: a false from AddItem yields null, and
            // the built entry is thrown away.
            if (m_Bat2ndLoops.AddItem(retVal, addOverWrite: false))
            {
                GC.KeepAlive(this);
                return retVal;
            }
            else
            {
                return null;
            }
        } // End of: Add()

        /// <summary>
        /// Replaces or adds a BAT 2nd loop for a native TS to the collection.
        /// </summary>
        /// <param name="tsSel">TS selection type.</param>
        /// <returns>The created BAT 2nd loop.</returns>
        public Bat2ndLoopNativeTs Set(TsSelType tsSel)
        {
            Bat2ndLoopNativeTs retVal = new Bat2ndLoopNativeTs(tsSel);

            // Always returns the newly built entry, whose Svcs and Descrs are empty regardless of
            // what a displaced entry held.
            m_Bat2ndLoops.AddItem(retVal, addOverWrite: true);
            GC.KeepAlive(this);
            return retVal;
        } // End of: Set()

        /// <summary>
        /// Removes a BAT 2nd loop for a native TS from the collection.
        /// </summary>
        /// <param name="tsSel">TS selection to remove.</param>
        /// <returns>True if successful; False if the TS was not found.</returns>
        public Boolean Remove(TsSelType tsSel)
        {
            // The bare TsSelType key reaches the else branch of Bat2ndLoopNativeTs.AreEqual when
            // the store compares through it.
            Boolean retVal = m_Bat2ndLoops.RemoveItem(tsSel);
            GC.KeepAlive(this);
            return retVal;
        } // End of: Remove()

        /// <summary>
        /// Removes a BAT 2nd loop for a native TS from the collection.
        /// </summary>
        /// <param name="idx">Index of TS to remove.</param>
        public void RemoveAt(Int32 idx)
        {
            m_Bat2ndLoops.RemoveItemAt(idx);
        } // End of: RemoveAt()

        /// <summary>
        /// Gets a BAT 2nd loop for a native TS based on a selection key.
        /// </summary>
        /// <param name="tsSel">Key for the search.</param>
        /// <returns>The BAT 2nd loop.</returns>
        public Bat2ndLoopNativeTs Get(TsSelType tsSel)
        {
            // Key lookup by TS selection, with the cast going to the concrete native entry type.
            Bat2ndLoopNativeTs retVal = (Bat2ndLoopNativeTs)m_Bat2ndLoops.GetItem(tsSel);
            GC.KeepAlive(this);
            return retVal;
        } // End of: Get()
    } // End of: class Bat2ndLoopNativeTsCollection

    /// <summary>From-scratch assembly type.</summary>
    [Serializable()]
    public struct BatFromScratchType : BatSubtableAssemblyType
    {
        /// <summary>
        /// Member holding the bouquet id.
        /// </summary>
        private BouquetIdType m_BouquetId;

        /// <summary>Getter/setter for bouquet identifier (i.e. bouquet-id).</summary>
        public BouquetIdType BouquetId
        {
            get { return m_BouquetId; }
            set { m_BouquetId = value; }
        }

        /// <summary>Constructor.</summary>
        /// <param name="bouquetId">Bouquet identifier (A.k.a. bouquet-id)</param>
        public BatFromScratchType(BouquetIdType bouquetId)
        {
            // The struct's only field, assigned as a struct constructor requires.
            BouquetIdType tmpBouquetId = bouquetId;

            m_BouquetId = tmpBouquetId;
        }
    }; // End of: class BatFromScratchType()


    /// <summary>From-scratch assembly type.</summary>
    public class BatFromScratch : MarshalByRefObject, BatSubtableAssembly
    {
        /// <summary>Getter with the bouquet-id.</summary>
        public BouquetIdType BouquetId
        {
            get { return m_BouquetId; }
            // Private setter: the bouquet id is fixed, so a different bouquet needs another
            // assembly from BatAsmCollection.
            private set { m_BouquetId = value; }
        }

        /// <summary>Getter for the BAT 1st loop descriptors.</summary>
        public DescrCollection Bat1stLoop
        {
            get { return m_Bat1stLoop; }
            // Descriptors for the first loop of the BAT. They are added to this collection in
            // place because the setter is private.
            private set { m_Bat1stLoop = value; }
        }

        /// <summary>Getter for the BAT 2nd loop for foreign TSs (BAT loops).</summary>
        public Bat2ndLoopForeignTsCollection Bat2ndLoopForeignTss
        {
            // Second-loop entries for TSs named by a DVB TS id, each with its own service list.
            get { return m_Bat2ndLoopForeignTss; }
            private set { m_Bat2ndLoopForeignTss = value; }
        }

        /// <summary>Getter for the BAT 2nd loop for native TSs (BAT loops).</summary>
        public Bat2ndLoopNativeTsCollection Bat2ndLoopNativeTss
        {
            // Second-loop entries for TSs named by a TS selection, each with a service selection
            // collection.
            get { return m_Bat2ndLoopNativeTss; }
            private set { m_Bat2ndLoopNativeTss = value; }
        }

        private BouquetIdType m_BouquetId;
        private DescrCollection m_Bat1stLoop;
        private Bat2ndLoopForeignTsCollection m_Bat2ndLoopForeignTss;
        private Bat2ndLoopNativeTsCollection m_Bat2ndLoopNativeTss;

        internal BatFromScratch(BouquetIdType bouquetId)
        {
            // Init members
            BouquetId = bouquetId;
            // All three containers start empty and their references cannot be replaced, so a
            // BatFromScratch is filled by adding to them in place. Descriptors go to Bat1stLoop,
            // foreign TS entries to Bat2ndLoopForeignTss and native TS entries to
            // Bat2ndLoopNativeTss.
            Bat1stLoop = new DescrCollection();
            Bat2ndLoopForeignTss = new Bat2ndLoopForeignTsCollection();
            Bat2ndLoopNativeTss = new Bat2ndLoopNativeTsCollection();
        }

        /// <summary>True iff item is the key this assembly was made from, or an assembly made from the same key</summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool AreEqual(object item)
        {
            if (item is BatFromScratchType)
                return BouquetId.Equals(((BatFromScratchType)item).BouquetId);
            if (item is BatFromScratch)
                return BouquetId.Equals(((BatFromScratch)item).BouquetId);
            return false;
        }
    }; // End of: class BatFromScratch


    /// <summary>A collection of BAT assemblies.</summary>
    public class BatAsmCollection : MarshalByRefObject, SubtableAsmCollection
    {
        /// <summary>The BAT assemblies.</summary>
        private ItemCollection m_BatAssembly;

        /// <summary>Constructor.</summary>
        public BatAsmCollection()
        {
            // Receives only BatFromScratch objects, yet the indexer and Get cast to the
            // BatSubtableAssembly interface, so callers must cast down themselves to reach the
            // loops.
            m_BatAssembly = new ItemCollection();
        }

        /// <summary>Getter for current number of items.</summary>
        public Int32 Count
        {
            get
            {
                Int32 retVal = m_BatAssembly.NumItems;
                GC.KeepAlive(this);
                return retVal;
            }
        }

        /// <summary>Indexer property for the collection.</summary>
        /// <param name="idx">Index of item to be returned.</param>
        public BatSubtableAssembly this[Int32 idx]
        {
            get
            {
                BatSubtableAssembly retVal = (BatSubtableAssembly) m_BatAssembly.GetItemAt(idx);
                GC.KeepAlive(this);
                return retVal;
            }
        }

        /// <summary>
        /// Clears the collection.
        /// </summary>
        public void Clear()
        {
            m_BatAssembly.ClearItems();
            GC.KeepAlive(this);
        }


        /// <summary>
        /// Adds an assembly based on scratch to the collection.
        /// </summary>
        /// <param name="batAsm">BAT assembly to add.</param>
        public BatFromScratch Add(BatFromScratchType batAsm)
        {
            // The key struct supplies only the bouquet id. The object gets all its loops from its
            // own constructor.
            BatFromScratch result = new BatFromScratch(batAsm.BouquetId);

            // No overwrite: a false from AddItem means the new BatFromScratch is dropped and null
            // is returned.
            if (m_BatAssembly.AddItem(result, addOverWrite: false))
            {
                GC.KeepAlive(this);
                return result;
            }
            else
            {
                return null;
            }
        } // End of: Add()

        /// <summary>
        /// Replaces or adds an assembly base on a scratch to the collection.
        /// </summary>
        /// <param name="batAsm">BAT assembly to set.</param>
        public BatFromScratch Set(BatFromScratchType batAsm)
        {
            BatFromScratch result = new BatFromScratch(batAsm.BouquetId);

            // Overwrite is on and the result is ignored. The returned assembly has empty first and
            // second loops, since nothing is carried over from an assembly it replaces.
            m_BatAssembly.AddItem(result, addOverWrite: true);
            GC.KeepAlive(this);
            return result;
        } // End of: Set()

        /// <summary>
        /// Gets a BAT assembly from the collection based on a bouquet id.
        /// </summary>
        /// <param name="batAsm">Key for the search.</param>
        /// <returns>The BAT assembly.</returns>
        public BatSubtableAssembly Get(BatSubtableAssemblyType batAsm)
        {
            // Looks up by the key struct, for example a BatFromScratchType with the wanted bouquet
            // id, not by the BatFromScratch that Add returned.
            BatSubtableAssembly retVal = (BatSubtableAssembly)m_BatAssembly.GetItem(batAsm);
            GC.KeepAlive(this);
            return retVal;
        } // End of: Get()

        /// <summary>
        /// Removes a BAT assembly from the collection.
        /// </summary>
        /// <param name="batAsm">BAT assembly to remove.</param>
        /// <returns>True if successful; False if the assembly was not found.</returns>
        public Boolean Remove(BatSubtableAssemblyType batAsm)
        {
            // Removal is by key struct as well, and the flag is passed through from RemoveItem.
            Boolean retVal = m_BatAssembly.RemoveItem(batAsm);
            GC.KeepAlive(this);
            return retVal;
        } // End of: Remove()
              
        /// <summary>
        /// Removes a BAT assembly from the collection.
        /// </summary>
        /// <param name="idx">Index of BAT assembly to remove.</param>
        public void RemoveAt(Int32 idx)
        {
            m_BatAssembly.RemoveItemAt(idx);
        } // End of: RemoveAt()

    }; // End of: class BatAsmCollection

} // End of: GarleRio.Mux.MuxConfigItf.Tables;
