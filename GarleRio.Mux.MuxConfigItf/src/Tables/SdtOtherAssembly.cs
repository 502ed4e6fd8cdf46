/*
 * Keeps the assemblies that say how each SDT/Other subtable is produced: copied from another
 * stream's SDT/Other, taken from an SDT/Actual, or built from scratch under a chosen TS id. A
 * caller describes the wanted assembly with a serializable key struct and passes it to
 * SdtOtherAsmCollection. The collection builds the matching MarshalByRefObject class, whose
 * constructor is internal, and stores it in an ItemCollection. Add returns null when the store
 * refuses the entry, while Set always stores with overwrite and returns the new object. Get and
 * Remove find an entry by key struct rather than by the object that was built.
 */
using System;
using System.Xml.Serialization;
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>SDT/Other::FromScratch assembly type.</summary>
    [Serializable()]
    public struct SdtOtherFromScratchType : SdtOtherSubtableAssemblyType
    {
        /// <summary>
        /// The struct's only state. The property below reads and writes it with no check, so a
        /// default-constructed struct holds whatever default DvbTsSelType has.
        /// </summary>
        private DvbTsSelType m_DvbTsId;

        /// <summary>Getter/setter for TS-id (A.k.a. transport-stream-id).</summary>
        public DvbTsSelType DvbTsId
        {
            get { return m_DvbTsId; }
            set { m_DvbTsId = value; }
        }


        /// <summary>Constructor.</summary>
        /// <param name="dvbTsId">DVB TS-Id selection (A.k.a. transport-stream-id).</param>
        public SdtOtherFromScratchType(DvbTsSelType dvbTsId)
        {
            // A struct constructor has to assign every field before it returns. m_DvbTsId is the
            // only field, so this single assignment meets that rule.
            DvbTsSelType tmp = dvbTsId;
            m_DvbTsId = tmp;
        }

    } // End of: struct SdtOtherFromScratchType().


    /// <summary>From-SdtActual class implementing SdtOtherSubtableAssembly.</summary>
    public class SdtOtherFromSdtActual : MarshalByRefObject, SdtOtherSubtableAssembly
    {
        /// <summary>Getter/setter for the SDT/Actual TS</summary>
        public TsSelType SdtActualTsSel
        {
            get { return m_SdtActualTsSel; }
            // Private setter: the SDT/Actual TS selection is fixed once the constructor has run,
            // so pointing at a different TS means building a new assembly through the collection.
            private set { m_SdtActualTsSel = value; }
        }

        private TsSelType m_SdtActualTsSel;

        /// <summary>
        /// Internal, so code outside this library gets instances only from
        /// SdtOtherAsmCollection.Add or Set, which pass in the SdtActualTsSel of the key struct.
        /// </summary>
        internal SdtOtherFromSdtActual(TsSelType tsSel)
        {
            SdtActualTsSel = tsSel;
        }

        /// <summary>True iff item is the key this assembly was made from, or an assembly made from the same key</summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool AreEqual(object item)
        {
            if (item is SdtOtherFromSdtActualType)
                return SdtActualTsSel.Equals(((SdtOtherFromSdtActualType)item).SdtActualTsSel);
            if (item is SdtOtherFromSdtActual)
                return SdtActualTsSel.Equals(((SdtOtherFromSdtActual)item).SdtActualTsSel);
            return false;
        }
    } // End of: class SdtOtherFromSdtActual

    
    /// <summary>
    /// From-SdtOther class implementing SdtOtherSubtableAssembly.
    /// </summary>
    public class SdtOtherFromSdtOther : MarshalByRefObject, SdtOtherSubtableAssembly
    {
/// <summary>Getter/setter for the SDT/Other TS</summary>
    public TsSelType SdtOtherTsSel
    {
        get { return m_SdtOtherTsSel; }
        private set { m_SdtOtherTsSel = value; }
    }

    /// <summary>Getter/setter for the "Table::TSFilter" applied to SDT/Other sub-table</summary>
    public TsFilter SdtOtherSubtableFilter
    {
        get { return m_SdtOtherSubtableFilter; }
        private set { m_SdtOtherSubtableFilter = value; }
    }

        private TsSelType m_SdtOtherTsSel;
        private TsFilter m_SdtOtherSubtableFilter;


        internal SdtOtherFromSdtOther(TsSelType tsSel)
        {
            // Goes through the private setters, so both values are fixed from here on.
            SdtOtherTsSel = tsSel;
            // Every new assembly gets its own default TsFilter. The property cannot be pointed at
            // another filter, so any change has to be made on this TsFilter object.
            SdtOtherSubtableFilter = new TsFilter();
        }

        /// <summary>True iff item is the key this assembly was made from, or an assembly made from the same key</summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool AreEqual(object item)
        {
            if (item is SdtOtherFromSdtOtherType)
                return SdtOtherTsSel.Equals(((SdtOtherFromSdtOtherType)item).SdtOtherTsSel);
            if (item is SdtOtherFromSdtOther)
                return SdtOtherTsSel.Equals(((SdtOtherFromSdtOther)item).SdtOtherTsSel);
            return false;
        }
    } // End of: class SdtOtherFromSdtOther




    /// <summary>From-scratch class implementing SdtOtherSubtableAssembly.</summary>
    public class SdtOtherFromScratch : MarshalByRefObject, SdtOtherSubtableAssembly
    {
        /// <summary>Getter/setter for TS-id (A.k.a. transport-stream-id).</summary>
        public DvbTsSelType DvbTsId
        {
            get { return m_DvbTsId; }
            private set { m_DvbTsId = value; }
        }

        /// <summary>Getter for the service-loops (i.e. SvcLoops)</summary>
        public SdtSvcLoopCollection SvcLoops
        {
            get { return m_SvcLoops; }
            private set { m_SvcLoops = value; }
        }

        private DvbTsSelType          m_DvbTsId;
        private SdtSvcLoopCollection      m_SvcLoops;

        internal SdtOtherFromScratch(DvbTsSelType dvbTsId)
        {
            // Init members
            DvbTsId       = dvbTsId;
            // SvcLoops starts empty and its reference is fixed, so service loops have to go into
            // this collection object. A later Set of the same key returns a new assembly with an
            // empty one.
            SvcLoops  = new SdtSvcLoopCollection();
        }

        /// <summary>True iff item is the key this assembly was made from, or an assembly made from the same key</summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool AreEqual(object item)
        {
            if (item is SdtOtherFromScratchType)
                return DvbTsId.Equals(((SdtOtherFromScratchType)item).DvbTsId);
            if (item is SdtOtherFromScratch)
                return DvbTsId.Equals(((SdtOtherFromScratch)item).DvbTsId);
            return false;
        }
    } // End of: class SdtOtherFromScratch


    /// <summary>A collection of SDT/Other subtable assemblies.</summary>
    public class SdtOtherAsmCollection : MarshalByRefObject, SubtableAsmCollection
    {
        /// <summary>Constructor.</summary>
        public SdtOtherAsmCollection()
        {
            // One store holds all three assembly kinds, and every member below forwards to it.
            m_SdtOtherAssembly = new ItemCollection();
        }

        
        /// <summary>Clears the collection.</summary>
        public void Clear()
        {
            m_SdtOtherAssembly.ClearItems();
            // GC.KeepAlive keeps this wrapper reachable until the forwarded call has returned, so
            // it is not collected or finalized partway through. The same call follows the other
            // store calls below.
            GC.KeepAlive(this);
        }


        /// <summary>Getter with current number of items.</summary>
        public Int32 Count
        {
            get
            {
                Int32 retVal = m_SdtOtherAssembly.NumItems;
                GC.KeepAlive(this);
                return retVal;
            }
        }


        /// <summary>Indexer property for the collection.</summary>
        /// <param name="idx">Index of item to be returned.</param>
        public SdtOtherSubtableAssembly this[Int32 idx]
        {
            get
            {
                // The cast to the interface holds because only the Add and Set overloads here put
                // items into the store, and all three classes implement SdtOtherSubtableAssembly.
                SdtOtherSubtableAssembly retVal = (SdtOtherSubtableAssembly) m_SdtOtherAssembly.GetItemAt(idx);
                GC.KeepAlive(this);
                return retVal;
            }
        }

        /// <summary>Add SDT/Other subtable assembly based on SDT/Other</summary>
        /// <param name="sdtAsm">The SDT/Other assembly details</param>
        /// <returns>The created SDT/Other subtable assembly</returns>
        public SdtOtherFromSdtOther Add(SdtOtherFromSdtOtherType sdtAsm)
        {
            SdtOtherFromSdtOther result = new SdtOtherFromSdtOther(sdtAsm.SdtOtherTsSel);

            // No overwrite: if AddItem returns false, the new object is dropped and null comes
            // back, so a caller has to check the result before using it.
            if (m_SdtOtherAssembly.AddItem(result, addOverWrite: false))
            {
                GC.KeepAlive(this);
                return result;
            }
            else
            {
                return null;
            }
        } // End of: Add()

        /// <summary>Add SDT/Other subtable assembly based on SDT/Actual</summary>
        /// <param name="sdtAsm">The SDT/Actual assembly details</param>
        /// <returns>The created SDT/Other subtable assembly</returns>
        public SdtOtherFromSdtActual Add(SdtOtherFromSdtActualType sdtAsm)
        {
            SdtOtherFromSdtActual result = new SdtOtherFromSdtActual(sdtAsm.SdtActualTsSel);

            if (m_SdtOtherAssembly.AddItem(result, addOverWrite: false))
            {
                GC.KeepAlive(this);
                return result;
            }
            else
            {
                return null;
            }
        } // End of: Add()

        /// <summary>Add SDT/Other subtable assembly based on scratch</summary>
        /// <param name="sdtAsm">The SDT/Other assembly details</param>
        /// <returns>The created SDT/Other subtable assembly</returns>
        public SdtOtherFromScratch Add(SdtOtherFromScratchType sdtAsm)
        {
            SdtOtherFromScratch result = new SdtOtherFromScratch(sdtAsm.DvbTsId);

            if (m_SdtOtherAssembly.AddItem(result, addOverWrite: false))
            {
                GC.KeepAlive(this);
                return result;
            }
            else
            {
                return null;
            }
        } // End of: Add()


        /// <summary>Set SDT/Other subtable assembly based on SDT/Other</summary>
        /// <param name="sdtAsm">The SDT/Other assembly details</param>
        /// <returns>The created SDT/Other subtable assembly</returns>
        public SdtOtherFromSdtOther Set(SdtOtherFromSdtOtherType sdtAsm)
        {
            SdtOtherFromSdtOther result = new SdtOtherFromSdtOther(sdtAsm.SdtOtherTsSel);

            // Overwrite is on and AddItem's result is not looked at, so Set always returns the
            // object it just built. That object copies nothing from any entry it displaces.
            m_SdtOtherAssembly.AddItem(result, addOverWrite: true);
            GC.KeepAlive(this);
            return result;
        } // End of: Set()

        /// <summary>Set SDT/Other subtable assembly based on SDT/Actual</summary>
        /// <param name="sdtAsm">The SDT/Actual assembly details</param>
        /// <returns>The created SDT/Other subtable assembly</returns>
        public SdtOtherFromSdtActual Set(SdtOtherFromSdtActualType sdtAsm)
        {
            SdtOtherFromSdtActual result = new SdtOtherFromSdtActual(sdtAsm.SdtActualTsSel);

            m_SdtOtherAssembly.AddItem(result, addOverWrite: true);
            GC.KeepAlive(this);
            return result;
        } // End of: Set()

        /// <summary>Set SDT/Other subtable assembly based on scratch</summary>
        /// <param name="sdtAsm">The SDT/Other assembly details</param>
        /// <returns>The created SDT/Other subtable assembly</returns>
        public SdtOtherFromScratch Set(SdtOtherFromScratchType sdtAsm)
        {
            SdtOtherFromScratch result = new SdtOtherFromScratch(sdtAsm.DvbTsId);

            m_SdtOtherAssembly.AddItem(result, addOverWrite: true);
            GC.KeepAlive(this);
            return result;
        } // End of: Set()


        /// <summary>Get SDT/Other subtable assembly</summary>
        /// <param name="sdtAsm">The SDT/Other assembly details</param>
        /// <returns>The found SDT/Other subtable assembly</returns>
        public SdtOtherSubtableAssembly Get(SdtOtherSubtableAssemblyType sdtAsm)
        {
            // Lookup passes the key struct itself to GetItem, so a caller does not need the object
            // that Add or Set returned in order to find it again.
            SdtOtherSubtableAssembly retVal = (SdtOtherSubtableAssembly) m_SdtOtherAssembly.GetItem(sdtAsm);
            GC.KeepAlive(this);
            return retVal;
        } // End of: Get()



        /// <summary>Removes SDT/Other subtable assembly.</summary>
        /// <param name="sdtAsm">Compare item for subtable assembly identification.</param>
        /// <returns>True if successful; False if element was not found.</returns>
        public Boolean Remove(SdtOtherSubtableAssemblyType sdtAsm)
        {
            // As with Get, removal is by key struct, and the returned flag comes straight from
            // RemoveItem.
            Boolean retVal = m_SdtOtherAssembly.RemoveItem(sdtAsm);
            GC.KeepAlive(this);
            return retVal;
        } // End of: Remove()


              
        /// <summary>Removes SDT/Other subtable assembly.</summary>
        /// <param name="idx">Index of element to be removed.</param>
        public void RemoveAt(Int32 idx)
        {
            m_SdtOtherAssembly.RemoveItemAt(idx);
        } // End of: RemoveAt()

        /// <summary>A collection of SDT/Other subtable assemblies.</summary>
        private ItemCollection m_SdtOtherAssembly;
    }; // End of: class SdtOtherAsmCollection
} // End of: GarleRio.Mux.MuxConfigItf.Tables;
