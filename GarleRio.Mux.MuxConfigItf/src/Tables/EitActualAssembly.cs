/*
 * Describes how EIT/Actual Pf subtables are produced. A subtable can be taken from an EIT/Other of
 * another TS and placed under a given DVB TS selection, composed for selected services, or built
 * from scratch with an explicit event list. Each way has a serializable key struct and a matching
 * MarshalByRefObject class with an internal constructor. EitPfActualAsmCollection turns a key into
 * its class, stores it in an ItemCollection, and finds or removes it again by key. The collection
 * also carries two settings for the whole collection, Pf event filtering and the default subtable,
 * and Clear resets both to their constructor defaults.
 */
using System;
using System.Xml.Serialization;
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>EIT/Actual::FromEitOther assembly type.</summary>
    [Serializable()]
    public struct EitActualFromEitOtherType : EitActualSubtableAssemblyType
    {
        /// <summary>
        /// Two selections: the TS whose EIT/Other is the source, and the TS that will carry the
        /// resulting EIT/Actual subtable.
        /// </summary>
        private TsSelType m_EitOtherTsSel;
        private DvbTsSelType m_DvbTsSel;

        /// <summary>Getter/setter for the TS selection of the EIT/Other TS</summary>
        public TsSelType EitOtherTsSel
        {
            // Public getters and setters let the key be built field by field. The collection reads
            // both fields when it builds the assembly.
            get { return m_EitOtherTsSel; }
            set { m_EitOtherTsSel = value; }
        }

        /// <summary>Getter/setter for the TS selection of the TS containing the EIT/Actual subtable</summary>
        public DvbTsSelType DvbTsSel
        {
            get { return m_DvbTsSel; }
            set { m_DvbTsSel = value; }
        }

        /// <summary>Constructor.</summary>
        /// <param name="tsInSel">TS selection of the EIT/Other TS.</param>
        /// <param name="dvbTsSel">DVB TS selection of the TS containing the EIT/Actual subtable.</param>
        public EitActualFromEitOtherType(TsSelType tsInSel, DvbTsSelType dvbTsSel)
        {
            // A struct constructor must assign every field, so both are set here: tsInSel as the
            // EIT/Other source and dvbTsSel as the target TS.
            m_EitOtherTsSel = tsInSel;
            DvbTsSelType tmp = dvbTsSel;
            m_DvbTsSel = tmp;
        }
    } // End of: struct EitActualFromEitOtherType


    /// <summary>EIT/Actual::FromComposition assembly type.</summary>
    [Serializable()]
    public struct EitActualFromCompositionType : EitActualSubtableAssemblyType
    {
        private SvcSelType m_SvcSel;

        /// <summary>Getter/setter for the service(s) whos EIT/Actual will be composed</summary>
        public SvcSelType SvcSel
        {
            get { return m_SvcSel; }
            set { m_SvcSel = value; }
        }

        /// <summary>Constructor.</summary>
        /// <param name="svcSel">Service selection.</param>
        public EitActualFromCompositionType(SvcSelType svcSel)
        {
            // The only field, assigned as a struct constructor requires.
            m_SvcSel = svcSel;
        }
    } // End of: struct EitActualFromCompositionType


    /// <summary>EIT/Actual::FromScratch assembly type.</summary>
    [Serializable()]
    public struct EitActualFromScratchType : EitActualSubtableAssemblyType
    {
        /// <summary>
        /// Same shape as EitActualFromCompositionType. Which Add or Set overload runs, and so which
        /// class gets built, depends only on which struct type is passed.
        /// </summary>
        private SvcSelType m_SvcSel;

        /// <summary>Getter/setter for the services for which EIT will be created</summary>
        public SvcSelType SvcSel
        {
            get { return m_SvcSel; }
            set { m_SvcSel = value; }
        }

        /// <summary>Constructor.</summary>
        /// <param name="svcSel">Service selection.</param>
        public EitActualFromScratchType(SvcSelType svcSel)
        {
            m_SvcSel = svcSel;
        }
    } // End of: struct EitActualFromScratchType


    /// <summary>Comp/Native class.</summary>
    public class EitActualFromEitOther : MarshalByRefObject, EitActualSubtableAssembly
    {
        /// <summary>Getter with the TS selection for the EIT/Other TS</summary>
        public TsSelType EitOtherTsSel
        {
            get { return m_EitOtherTsSel; }
            // Private setters: both selections are fixed once the collection has built the object.
            private set { m_EitOtherTsSel = value; }
        }

        /// <summary>Getter with the TS selection for the TS containing the EIT/Actual subtable</summary>
        public DvbTsSelType DvbTsSel
        {
            get { return m_DvbTsSel; }
            private set { m_DvbTsSel = value; }
        }

        private TsSelType m_EitOtherTsSel;
        private DvbTsSelType m_DvbTsSel;

        /// <summary>
        /// Internal, so code outside this library obtains it only through
        /// EitPfActualAsmCollection.Add or Set with an EitActualFromEitOtherType.
        /// </summary>
        internal EitActualFromEitOther(TsSelType tsInSel, DvbTsSelType dvbTsSel)
        {
            EitOtherTsSel = tsInSel;
            DvbTsSel = dvbTsSel;
        }

        /// <summary>True iff item is the key this assembly was made from, or an assembly made from the same key</summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool AreEqual(object item)
        {
            if (item is EitActualFromEitOtherType)
                return EitOtherTsSel.Equals(((EitActualFromEitOtherType)item).EitOtherTsSel) && DvbTsSel.Equals(((EitActualFromEitOtherType)item).DvbTsSel);
            if (item is EitActualFromEitOther)
                return EitOtherTsSel.Equals(((EitActualFromEitOther)item).EitOtherTsSel) && DvbTsSel.Equals(((EitActualFromEitOther)item).DvbTsSel);
            return false;
        }
    } // End of: class EitActualFromEitOther


    /// <summary>From-composition class.</summary>
    public class EitActualFromComposition : MarshalByRefObject, EitActualSubtableAssembly
    {
        /// <summary>Getter with the service(s) whos EIT/Actual will be composed</summary>
        public SvcSelType SvcSel
        {
            get { return m_SvcSel; }
            private set { m_SvcSel = value; }
        }

        private SvcSelType m_SvcSel;

        /// <summary>
        /// Holds nothing but the service selection. Unlike the scratch class, it has no event list.
        /// </summary>
        internal EitActualFromComposition(SvcSelType svcSel)
        {
            SvcSel = svcSel;
        }

        /// <summary>True iff item is the key this assembly was made from, or an assembly made from the same key</summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool AreEqual(object item)
        {
            if (item is EitActualFromCompositionType)
                return SvcSel.Equals(((EitActualFromCompositionType)item).SvcSel);
            if (item is EitActualFromComposition)
                return SvcSel.Equals(((EitActualFromComposition)item).SvcSel);
            return false;
        }
    } // End of: class EitActualFromComposition


    /// <summary>From-scratch class.</summary>
    public class EitActualFromScratch : MarshalByRefObject, EitActualSubtableAssembly
    {
        /// <summary>Getter with the services for which EIT will be created</summary>
        public SvcSelType SvcSel
        {
            get { return m_SvcSel; }
            private set { m_SvcSel = value; }
        }

        /// <summary>Getter for the service event loops (i.e. SvcEventLoops)</summary>
        public EitEventCollection Events
        {
            // The events for the selected services. The private setter keeps the collection object
            // fixed.
            get { return m_Events; }
            private set { m_Events = value; }
        }

        // Private member variables
        private SvcSelType m_SvcSel;
        private EitEventCollection m_Events;

        internal EitActualFromScratch(SvcSelType svcSel)
        {
            SvcSel  = svcSel;
            // Events starts empty on every new assembly and its reference is fixed, so events are
            // put into this collection in place. A Set of the same key hands back a new assembly
            // with an empty list.
            Events = new EitEventCollection();
        }

        /// <summary>True iff item is the key this assembly was made from, or an assembly made from the same key</summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool AreEqual(object item)
        {
            if (item is EitActualFromScratchType)
                return SvcSel.Equals(((EitActualFromScratchType)item).SvcSel);
            if (item is EitActualFromScratch)
                return SvcSel.Equals(((EitActualFromScratch)item).SvcSel);
            return false;
        }
    } // End of class: EitActualFromScratch



    /// <summary>A collection of EIT/Pf/Act assemblies.</summary>
    public class EitPfActualAsmCollection : MarshalByRefObject, SubtableAsmCollection
    {

        /// <summary>Getter/setter for the filter to filter PF events</summary>
        public Boolean FilterPfEvents
        {
            // A setting for the whole collection, not tied to any one assembly. The setter is
            // public and unchecked.
            get { return m_FilterPfEvents; }
            set { m_FilterPfEvents = value; }
        }

        /// <summary>Getter/setter for the default EIT Subtable</summary>
        public DefaultEitSubtable DefaultSubtable
        {
            // Also a setting for the whole collection. It is kept apart from the stored assemblies
            // and is not affected by Add, Set or Remove.
            get { return m_DefaultSubtable; }
            set { m_DefaultSubtable = value; }
        }

        /// <summary>Constructor.</summary>
        public EitPfActualAsmCollection()
        {
            m_EitActualAssembly = new ItemCollection();
            // The defaults are Pf filtering on and an Empty default subtable, and Clear restores
            // exactly these values.
            FilterPfEvents = true;
            DefaultSubtable = DefaultEitSubtable.Empty;
        }


        /// <summary>Clears the collection.</summary>
        public void Clear()
        {
            // Clear does more than empty the store: it also resets both settings, so a
            // FilterPfEvents of false or a changed DefaultSubtable does not survive it.
            m_EitActualAssembly.ClearItems();
            FilterPfEvents = true;
            DefaultSubtable = DefaultEitSubtable.Empty;
        }


        /// <summary>Getter with current number of items.</summary>
        public Int32 Count
        {
            get
            {
                Int32 retVal = m_EitActualAssembly.NumItems;
                GC.KeepAlive(this);
                return retVal;
            }
        }


        /// <summary>Indexer property for the collection.</summary>
        /// <param name="idx">Index of item to be returned.</param>
        public EitActualSubtableAssembly this[Int32 idx]
        {
            get
            {
                // The cast holds because all three stored classes implement
                // EitActualSubtableAssembly, and only the Add and Set overloads here fill the
                // store.
                EitActualSubtableAssembly retVal = (EitActualSubtableAssembly) m_EitActualAssembly.GetItemAt(idx);
                GC.KeepAlive(this);
                return retVal;
            }
        }

        // Description Adds assembly based Comp/Native EIT/Act subtable
        /// <summary>Assembles an EIT/Actual subtable based on the Comp/Native pair values</summary>
        /// <param name="eitAsm">The type information of the EIT/Actual subtable</param>
        /// <returns>The created assembly if successful; otherwise null</returns>
        public EitActualFromEitOther Add(EitActualFromEitOtherType eitAsm)
        {
            // The EIT/Other source and the target DVB TS are both taken from the key.
            EitActualFromEitOther result = new EitActualFromEitOther(eitAsm.EitOtherTsSel, eitAsm.DvbTsSel);

            // No overwrite: if AddItem returns false, the new object is dropped and null comes
            // back.
            if (m_EitActualAssembly.AddItem(result, addOverWrite: false))
            {
                GC.KeepAlive(this);
                return result;
            }
            else
            {
                return null;
            }
        } // End of: Add()

        /// <summary>Adds assembly based on composition</summary>
        /// <param name="eitAsm">The services whose EIT/Actual subtable is to be composed</param>
        /// <returns>The created assembly if successful; otherwise null</returns>
        public EitActualFromComposition Add(EitActualFromCompositionType eitAsm)
        {
            EitActualFromComposition result = new EitActualFromComposition(eitAsm.SvcSel);

            // Same refusal rule: a false from AddItem gives null.
            if (m_EitActualAssembly.AddItem(result, addOverWrite: false))
            {
                GC.KeepAlive(this);
                return result;
            }
            else
            {
                return null;
            }
        } // End of: Add()

        /// <summary>Adds assembly based on scratch</summary>
        /// <param name="eitAsm">The services for which EIT events need to be created</param>
        /// <returns>The created assembly if successful; otherwise null</returns>
        public EitActualFromScratch Add(EitActualFromScratchType eitAsm)
        {
            // Only the service selection comes from the key. The event list is created empty by
            // the constructor.
            EitActualFromScratch result = new EitActualFromScratch(eitAsm.SvcSel);

            if (m_EitActualAssembly.AddItem(result, addOverWrite: false))
            {
                GC.KeepAlive(this);
                return result;
            }
            else
            {
                return null;
            }
        } // End of: Add()


        // Description Sets assembly based Comp/Native EIT/Act subtable
        /// <summary>
        /// Assembles an EIT/Actual subtable based on the Comp/Native pair values
        /// </summary>
        /// <param name="eitAsm">The type information of the EIT/Actual subtable</param>
        /// <returns>
        /// The created assembly
        /// </returns>
        public EitActualFromEitOther Set(EitActualFromEitOtherType eitAsm)
        {
            EitActualFromEitOther result = new EitActualFromEitOther(eitAsm.EitOtherTsSel, eitAsm.DvbTsSel);

            // Overwrite is on and AddItem's result is ignored, so the new object is always
            // returned. The other two Set overloads behave the same way.
            m_EitActualAssembly.AddItem(result, addOverWrite: true);
            GC.KeepAlive(this);
            return result;
        } // End of: Set()

        /// <summary>Sets assembly based on composition</summary>
        /// <param name="eitAsm">
        /// The services whose EIT/Actual subtable is to be composed</param>
        /// <returns>
        /// The created assembly
        /// </returns>
        public EitActualFromComposition Set(EitActualFromCompositionType eitAsm)
        {
            EitActualFromComposition result = new EitActualFromComposition(eitAsm.SvcSel);

            m_EitActualAssembly.AddItem(result, addOverWrite: true);
            GC.KeepAlive(this);
            return result;
        } // End of: Set()

        /// <summary>Sets assembly based on scratch</summary>
        /// <param name="eitAsm">
        /// The services for which EIT events need to be created</param>
        /// <returns>
        /// The created assembly
        /// </returns>
        public EitActualFromScratch Set(EitActualFromScratchType eitAsm)
        {
            EitActualFromScratch result = new EitActualFromScratch(eitAsm.SvcSel);

            // For the scratch kind, this means events placed on a displaced assembly are not in
            // the returned one, whose Events list is new and empty.
            m_EitActualAssembly.AddItem(result, addOverWrite: true);
            GC.KeepAlive(this);
            return result;
        } // End of: Set()


        // Description Gets assembly
        /// <summary>Gets an EIT Actual subtable assembly.</summary>
        /// <param name="eitAsm">The EIT Actual subtable assembly to fetch</param>
        /// <returns>Returns the Assembly, if found, otherwise null</returns>
        public EitActualSubtableAssembly Get(EitActualSubtableAssemblyType eitAsm)
        {
            // Looks up by key struct, so any of the three key structs can be passed. The result is
            // typed as the interface and must be cast down to reach members specific to each kind.
            EitActualSubtableAssembly retVal = (EitActualSubtableAssembly)m_EitActualAssembly.GetItem(eitAsm);
            GC.KeepAlive(this);
            return retVal;
        } // End of: Get()

        // Description Removes assembly
        /// <summary>Removes an EIT/Act subtable assembly.</summary>
        /// <param name="eitAsm">EIT/Act subtable assembly to remove</param>
        /// <returns>True if successful; False if assembly not found</returns>
        public Boolean Remove(EitActualSubtableAssemblyType eitAsm)
        {
            // Removal is by key struct as well, and the flag is passed through from RemoveItem.
            Boolean retVal = m_EitActualAssembly.RemoveItem(eitAsm);
            GC.KeepAlive(this);
            return retVal;
        } // End of: Remove()

        /// <summary>Removes an EIT/Act subtable assembly.</summary>
        /// <param name="idx">Index of subtable assembly to remove</param>
        public void RemoveAt(Int32 idx)
        {
            m_EitActualAssembly.RemoveItemAt(idx);
        } // End of: RemoveAt()


        // Private member variables
        /// <summary>A collection of EIT/Pf/Act assemblies.</summary>
        private ItemCollection m_EitActualAssembly;

        /// <summary>Switch on/off Pf filtering</summary>
        private Boolean m_FilterPfEvents;

        /// <summary>Default eit subtables</summary>
        private DefaultEitSubtable m_DefaultSubtable;
    }; // End of: class EitPfActualAsmCollection
} // End of: GarleRio.Mux.MuxConfigItf.Tables;
