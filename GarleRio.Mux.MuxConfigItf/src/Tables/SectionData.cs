using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>Structure for holding MPEG section data </summary>
    [Serializable]
    public struct SectionDataType : CommonTypes.CollectionItemType
    {
        private byte[] m_SectionData;
        private Common.AttrResolutionType[] m_AttrResolutions;

        /// <summary>Get the array of section data bytes </summary>
        public byte[] SectionData
        {
            get { return m_SectionData; }
            private set { m_SectionData = value; }
        }

        /// <summary>Gets the array of attribute resolutions that belong to
        /// the section data; may be null</summary>
        public Common.AttrResolutionType[] AttrResolutions
        {
            get { return m_AttrResolutions; }
            private set { m_AttrResolutions = value; }
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sectionData">An array of section data, representing the section in wire format.</param>
        /// <param name="attrResolutions">An array of attribute resolution, can be null</param>
        public SectionDataType(byte[] sectionData, Common.AttrResolutionType[] attrResolutions)
        {
            m_SectionData = sectionData;
            m_AttrResolutions = attrResolutions;
        }

        public SectionDataType(byte[] sectionData)
        {
            m_SectionData = sectionData;
            m_AttrResolutions = null;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool AreEqual(object item)
        {
            // Equality check is not used for section... so just return false.
            return false;
        }
    }

    /// <summary>A Collection of MPEG sections </summary>
    public class SectionCollection : MarshalByRefObject
    {
        private Common.ItemCollection m_Sections;


        /// <summary>
        /// Construct an empty section collection
        /// </summary>
        public SectionCollection()
        {
            m_Sections = new Common.ItemCollection();
        }

        /// <summary>Return number of MPEG sections in the collection</summary>
        public int Count
        {
            get { int n = m_Sections.NumItems; GC.KeepAlive(this); return n; }
        }
        /// <summary>Return MPEG section at index position idx</summary>
        /// <param name="idx">position of the MPEG section to be returned</param>
        public SectionDataType this[int idx]
        {
            get
            {
                SectionDataType s = (SectionDataType)m_Sections.GetItemAt(idx);
               
                GC.KeepAlive(this);
                return s;
            }
        }

        /// <summary>Clear all sections</summary>
        public void Clear()
        {
            m_Sections.ClearItems();
            GC.KeepAlive(this);
        }

        /// <summary>Add an MPEG section for the subtable to the back of the collection</summary>
        /// <param name="section">MPEG section to be added</param>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Add(SectionDataType section)
        {
            bool p = m_Sections.AddItem(section, false);
            GC.KeepAlive(this);
            return p;
        }
 
        
        /// <summary>Remove the section at specific position</summary>
        public void RemoveAt(int idx)
        {
            m_Sections.RemoveItemAt(idx);
        }
    } // Section Collection

    /// <summary>
    /// \ingroup mpeg_table_grp
    /// Class holding sections comprising a PSI/SI MPEG subtable
    /// </summary>
    public class Subtable : MarshalByRefObject, CommonTypes.CollectionItemType
    {
        private SectionCollection m_Sections;

        /// <summary>Section collection of this subtable</summary>
        public SectionCollection Sections
        {
            get { return m_Sections; }
            private set { m_Sections = value; }
        }

        /// <summary>Create a new subtable without sections</summary>
        internal Subtable()
        {
            Sections = new SectionCollection();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AreEqual(object item)
        {
            return false;
        }
    } // Subtable 

    /// <summary> \ingroup mpeg_table_grp
    /// Class holding a collection of subtables </summary>
    public class SubtableCollection : MarshalByRefObject
    {

        private Common.ItemCollection m_Subtables;

        public SubtableCollection()
        {
            m_Subtables = new Common.ItemCollection();
        }

        /// <summary>Return number of subtables in the collection</summary>
        public int Count
        {
            get { int n = m_Subtables.NumItems;  GC.KeepAlive(this); return n; }
        }

        /// <summary>Return Subtable at index position idx</summary>
        /// <param name="idx">position of the subtable to be returned</param>
        public Subtable this[int idx]
        {
            get
            {
                Subtable q = (Subtable)m_Subtables.GetItemAt(idx);
                GC.KeepAlive(this);
                return q;
            }
        }

        /// <summary>Clear all subtables</summary>
        public void Clear()
        {
            m_Subtables.ClearItems();
            GC.KeepAlive(this);
        }

        /// <summary>Add a subtable for this table to the back of the subtable list</summary>
        public Subtable Add()
        {
            // Create a new subtable
            Subtable q = new Subtable();
            bool added = m_Subtables.AddItem(q, false);
            GC.KeepAlive(this);
            return added ? q : null;
        }

        /// <summary>Remove the subtable at specific position</summary>
        public void RemoveAt(int idx)
        {
            m_Subtables.RemoveItemAt(idx);
        }
    } // Subtable collection

    /// <summary> \ingroup mpeg_table_grp
    /// Class holding the PID, CRC and section syntax indicator values for an EXT table </summary>
    public class ExtTableData : MarshalByRefObject, CommonTypes.CollectionItemType
    {
        private SubtableCollection m_Subtables;
        private CommonTypes.PidType m_Pid;
        private bool m_ManageVersion;
        private bool m_AddCrc;
        private CommonTypes.FlagType m_SyntaxIndicator;
        private CommonTypes.FlagType m_PrivateIndicator;

        /// <summary>Subtable collection of this MPEG table</summary>
        public SubtableCollection Subtables
        {
            get { return m_Subtables; }
            private set { m_Subtables = value; }
        }

        /// <summary>Get or set the PID for the table</summary>
        public CommonTypes.PidType Pid
        {
            get { return m_Pid; }
            set { m_Pid = value; }
        }

        /// <summary>Get or set whether or not the multiplexer shall manage the version numbers</summary>
        public bool ManageVersion
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_ManageVersion; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_ManageVersion = value; }
        }

        /// <summary>Get or set whether or not the multiplexer shall add CRC to the sections of the table</summary>
        public bool AddCrc
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_AddCrc; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_AddCrc = value; }
        }

        /// <summary>Get or set the section indicator flag for the table sections</summary>
        public CommonTypes.FlagType SyntaxIndicator
        {
            get { return m_SyntaxIndicator; }
            set { m_SyntaxIndicator = value; }
        }

        /// <summary>Get or set the private indicator flag for the table sections</summary>
        public CommonTypes.FlagType PrivateIndicator
        {
            get { return m_PrivateIndicator; }
            set { m_PrivateIndicator = value; }
        }

        /// <summary>Create a new table data structure</summary>
         internal ExtTableData()
        {
            m_Subtables = new SubtableCollection();
            Pid = CommonTypes.PidType.Undefined;
            ManageVersion = false;
            AddCrc = false;
            SyntaxIndicator = new CommonTypes.FlagType(1);
            PrivateIndicator = new CommonTypes.FlagType(0);

            GC.KeepAlive(this);
        }

 
        /// <summary>Clear all subtables and reset the table settings</summary>
        public void Clear()
        {
            Subtables.Clear();
            Pid = CommonTypes.PidType.Undefined;
            ManageVersion = false;
            AddCrc = false;
            SyntaxIndicator = new CommonTypes.FlagType(1);
            PrivateIndicator = new CommonTypes.FlagType(0);

            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AreEqual(object item)
        {
            return false;
        }
    }   // Table data

    /// <summary>
    /// Class with one EXT table data object
    /// </summary>
    public class ExtTableDataHolder : MarshalByRefObject
    {
        private Common.ItemCollection m_ExtTableData;

        /// <summary>
        /// Parameterless constructor
        /// </summary>
        public ExtTableDataHolder()
        {
            m_ExtTableData = new Common.ItemCollection();
        }

        /// <summary>Return number of tables in the collection</summary>
        public int Count
        {
            get { int n = m_ExtTableData.NumItems; GC.KeepAlive(this); return n; }
        }


        /// <summary>Return table data object at index position idx</summary>
        /// <param name="idx">position of the table data object to be returned</param>
        public ExtTableData this[int idx]
        {
            get
            {

                ExtTableData q = (ExtTableData)m_ExtTableData.GetItemAt(idx);

                GC.KeepAlive(this);
                return q;
            }
        }

        /// <summary>Clear all table data objects</summary>
        public void Clear()
        {
            // Remove the table data object
            m_ExtTableData.ClearItems();

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Add a table data object for the extended table to the 
        /// table data collection; return null if the collection
        /// contains a table data object already
        /// </summary>
        public ExtTableData Add()
        {
            if (Count > 0)
                return null;

            // Create a new table data object
            ExtTableData q = new ExtTableData();
            
            bool added = m_ExtTableData.AddItem(q, false);
            GC.KeepAlive(this);
            return added ? q : null;
        }

        /// <summary>Set the table data object</summary>
        public ExtTableData Set()
        {
            ExtTableData q = new ExtTableData();
            m_ExtTableData.AddItem(q, true);
            GC.KeepAlive(this);
            return q;
        }

        /// <summary>Get the table data object</summary>
        public ExtTableData Get()
        {
            if (Count == 0)
                return null;

            ExtTableData q = (ExtTableData)m_ExtTableData.GetItemAt(0);
            GC.KeepAlive(this);
            return q;
        }

        /// <summary>Remove the table data object</summary>
        /// <returns>true if succeeded</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Remove()
        {
            if (Count == 0)
                return false;
            
            m_ExtTableData.RemoveItemAt(0);
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Remove a table data object at specific position
        /// </summary>
        public void RemoveAt(int idx)
        {
            m_ExtTableData.RemoveItemAt(idx);
        }
    }
}
