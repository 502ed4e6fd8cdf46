using System;
using System.Runtime.InteropServices;
using System.Xml.Schema;
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>
    /// For a table this object defines the sorting of descriptors of a given scope and private
    /// data specifier.
    /// </summary>
    [Serializable]
    public class DescrSortOrderType
    {
        #region Private data members

        // Arguments
        private DescrTagScope m_TagScope;
        private PrivDataSpecifierType m_PrivDataSpecifier;
        private DescrTagType[] m_Tags;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the tag scope (ISO-13818-1, or DVB)
        /// </summary>
        /// <value>Getting <c>DescrTagScope</c> instances</value>
        /// <remarks>The get-only property <c>TagScope</c> gets
        /// set at construction</remarks>
        public DescrTagScope TagScope
        {
            get { return m_TagScope; }
        }

        /// <summary>
        /// Gets or sets the specifier of the private data
        /// </summary>
        /// <value>Setting <c>PrivDataSpecifierType</c> instances</value>
        public PrivDataSpecifierType PrivDataSpecifier
        {
            get { return m_PrivDataSpecifier; }
            set { m_PrivDataSpecifier = value; }
        }

        /// <summary>
        /// Gets or sets the tags specifying the sort order
        /// </summary>
        /// <value>Setting <c>DescrTagType</c> arrays</value>
        public DescrTagType[] Tags
        {
            get { return m_Tags; }
            set { m_Tags = value; }
        }

        #endregion

        /// <summary>
        /// Construct a sort order definition.
        /// </summary>
        /// <param name="scope">Tag scope</param>
        /// <param name="pds">Private data specifier</param>
        /// <param name="tags">Sort order specified by the tags</param>
        public DescrSortOrderType(DescrTagScope scope,
                                  PrivDataSpecifierType pds,
                                  DescrTagType[] tags)
        {
            m_TagScope = scope;
            m_PrivDataSpecifier = pds;
            m_Tags = tags;
        }
    }

    /// <summary>
    /// An instance of this class defines the descriptor sorting information for a table
    /// </summary>
    public class TableDescrSorting : MarshalByRefObject
    {
        #region Private data members

        // Arguments
        private DescrSortOrderType[] m_SortOrder;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the descriptor sort order specification.
        /// </summary>
        /// <value>Setting <c>SortOrderSetting</c> instances</value>
        /// <remarks>If not explicitly set the <c>SortOrderSetting</c> is <c>null</c>, which effectively means
        /// no descriptors sorting is performed</remarks>.
        public DescrSortOrderType[] SortOrder
        {
            get { return m_SortOrder; }
            set { m_SortOrder = value; }
        }

        #endregion

        /// <summary>
        /// Construct default descriptor sort order, i.e. no descriptor sort order.
        /// </summary>
        internal TableDescrSorting()
        {
            SortOrder = null;
        }
    }

    /// <summary>
    /// An instance of this class defines the table cycle properties
    /// </summary>
    public class TableCycleProperties : MarshalByRefObject
    {
        #region Private data members

        // Arguments
        private CycleRateType m_MinimumCycleRate;
        private CycleRateType m_TargetCycleRate;
        private SectionDistanceType m_MinimumSectionDistance;
        private TablePriority m_Priority;
        private VersionNrType m_VersionNr;
        private VersionTimeType m_MinimumVersionTime;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the minimum cycle rate.
        /// The minimum cycle rate takes precedence over the <c>TargetCycleRate</c>, if any.
        /// </summary>
        /// <value>Setting <c>CycleRateType</c></value>
        /// <remarks>If the minimum cycle rate cannot be met, an TableSchedulerException
        /// is thrown. If not explicitly set, the minimum cycle rate is set to
        /// <c>CycleRateType.Undefined</c>.</remarks>
        public CycleRateType MinimumCycleRate
        {
            get { return m_MinimumCycleRate; }
            set { m_MinimumCycleRate = value; }
        }

        /// <summary>
        /// Gets or sets the target cycle rate.
        /// The target cycle rate has lower priority than the <c>MinimumCycleRate</c>, if
        /// any.
        /// </summary>
        /// <value>Setting <c>CycleRateType</c></value>
        /// <remarks>If the target cycle rate cannot be met due in lack of bitrate allocation,
        /// an <c>TableSchedulerException</c> is thrown when no minimum cycle rate has been
        /// set. If not explicitly set, the target cycle rate is set to
        /// <c>CycleRateType.Undefined</c>.</remarks>
        public CycleRateType TargetCycleRate
        {
            get { return m_TargetCycleRate; }
            set { m_TargetCycleRate = value; }
        }

        /// <summary>
        /// Gets or sets the minimum distance (in seconds) between emitted table sections.
        /// </summary>
        /// <value>Setting <c>SectionDistanceType</c></value>
        /// <remarks>If the minimum cycle rate cannot be met, an <c>TableSchedulerException</c> is
        /// thrown. If not explicitly set, the minimum section distance is set to
        /// <c>SectionDistanceType.Undefined</c>.</remarks>
        public SectionDistanceType MinimumSectionDistance
        {
            get { return m_MinimumSectionDistance; }
            set { m_MinimumSectionDistance = value; }
        }

        /// <summary>
        /// Gets or sets the table priority
        /// </summary>
        /// <value>Setting <c>TablePriority</c></value>
        public TablePriority Priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }

        /// <summary>
        /// Gets or sets the initial version number (if used) for this table.
        /// </summary>
        /// <value>Setting <c>VersionNrType</c></value>
        /// <remarks>If not explicitly set, the version number is set to
        /// <c>VersionNrType.Undefined</c></remarks>
        public VersionNrType VersionNr
        {
            get { return m_VersionNr; }
            set { m_VersionNr = value; }
        }

        /// <summary>
        /// Gets or sets the minimum time interval (in seconds) between two successive version 
        /// updates of a table.
        /// </summary>
        /// <value>Setting <c>VersionTimeType</c></value>
        /// <remarks>If not explictly set, the version time interval is set to
        /// <c>VersionTimeType.Undefined</c>.</remarks>
        public VersionTimeType MinimumVersionTime
        {
            get { return m_MinimumVersionTime; }
            set { m_MinimumVersionTime = value; }
        }

        #endregion

        /// <summary>
        /// Construct default table cycle properties.
        /// </summary>
        internal TableCycleProperties()
        {
            MinimumCycleRate = CycleRateType.Undefined;
            TargetCycleRate = CycleRateType.Undefined;
            MinimumSectionDistance = SectionDistanceType.Undefined;
            Priority = TablePriority.Normal;
            VersionNr = VersionNrType.Undefined;
            MinimumVersionTime = VersionTimeType.Undefined;
        }
    }

    /// <summary>
    /// A table definition defines the specific rules to create and send a single table.
    /// </summary>
    public class Table : MarshalByRefObject, CollectionItemType
    {
        #region Static data members

        public static TableIdType PatTableId = new TableIdType(0x00);
        public static TableIdType CatTableId = new TableIdType(0x01);
        public static TableIdType PmtTableId = new TableIdType(0x02);
        public static TableIdType NitActualTableId = new TableIdType(0x40);
        public static TableIdType NitOtherTableId = new TableIdType(0x41);
        public static TableIdType SdtActualTableId = new TableIdType(0x42);
        public static TableIdType SdtOtherTableId = new TableIdType(0x46);
        public static TableIdType BatTableId = new TableIdType(0x4A);
        public static TableIdType EitPfActualTableId = new TableIdType(0x4E);
        public static TableIdType EitPfOtherTableId = new TableIdType(0x4F);
        public static TableIdType EitSchedActualTableId = new TableIdType(0x50);
        public static TableIdType EitSchedOtherTableId = new TableIdType(0x60);
        public static TableIdType TdtTableId = new TableIdType(0x70);
        public static TableIdType TotTableId = new TableIdType(0x73);

        #endregion

        #region Private data members

        private TableIdType m_TableId;
        private bool m_CustomTable;
        private TableGenerationMode m_GenerationMode;
        private TableCycleProperties m_CycleProperties;
        private TableDescrSorting m_DescrSorting;
        private ExtTableDataHolder m_Data;
        private SubtableAsmCollection m_Assembly;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the table id
        /// </summary>
        /// <value>Setting <c>TableIdType</c></value>
        /// <remarks>Setting the table id does not effect the way the table
        /// will be assembled.</remarks>
        public TableIdType TableId
        {
            get { return m_TableId; }
            private set { m_TableId = value; }
        }

        /// <summary>
        /// Gets a flag indicating if this is a custom table.
        /// </summary>
        /// <value>Setting <c>bool</c></value>
        /// <remarks>Predefined tables are created with a call to Add or Set with
        /// the custom flag cleared. Custom tables are created with a call to Add or
        /// Set with the custom flag set. A call to Set may replace an existing table.</remarks>
        public bool CustomTable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_CustomTable; }
            [param: MarshalAs(UnmanagedType.U1)]
            private set { m_CustomTable = value; }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AreEqual(object item)
        {
            if(item == null)
                return false;
            
            if (item.GetType() == typeof(Tables.Table))
                return TableId == ((Tables.Table)item).TableId;
            else if (item.GetType() == typeof(GarleRio.Mux.CommonTypes.TableIdType))
                return m_TableId == (TableIdType)item;

            // Cant compare against other type 
            return false;
        }

        /// <summary>
        /// Gets or sets the table's generation mode
        /// </summary>
        /// <value>Setting <c>TableGeneratinMode</c></value>
        /// <remarks>An exception is raised when one tries to set a TableGenerationMode
        /// that is incompatible with the table type</remarks>
        public TableGenerationMode GenerationMode
        {
            get { return m_GenerationMode; }
            set
            {
                if(value == TableGenerationMode.Assembled &&
                   Assembly.GetType() == typeof(NullAsmCollection))
                {
                    throw (new MuxGeneralException("Invalid generation mode for this table"));
                }
                else if (   value == TableGenerationMode.FromComposition &&
                            TableId != PatTableId &&
                            TableId != CatTableId &&
                            TableId != PmtTableId &&
                            TableId != SdtActualTableId)
                    throw(new MuxGeneralException("Invalid generation mode for this table"));

                m_GenerationMode = value;
            }
        }

        /// <summary>
        /// Gets the cycle properties of a table.
        /// </summary>
        /// <value>Getting <c>TableCycleProperties</c> instances</value>
        public TableCycleProperties CycleProperties
        {
            get { return m_CycleProperties; }
            private set { m_CycleProperties = value; }
        }

        /// <summary>
        /// Gets the descriptor sorting information of a table.
        /// </summary>
        /// <value>Getting <c>TableDescrSorting</c> instances</value>
        public TableDescrSorting DescrSorting
        {
            get { return m_DescrSorting; }
            private set { m_DescrSorting = value; }
        }

        /// <summary>
        /// Gets a data holder for octetstrings of arbitrary size
        /// </summary>
        /// <value>Getting <c>ExtTableDataHolder</c> instances</value>
        public ExtTableDataHolder Data
        {
            get { return m_Data; }
            private set { m_Data = value;}
        }


        /// <summary>
        /// Gets the subtable assembly object for this table.
        /// </summary>
        /// <value>Getting <c>SubtableAsmCollection</c> instances</value>
        public SubtableAsmCollection Assembly
        {
            get { return m_Assembly; }
            private set { m_Assembly = value;}
        }

        #endregion

        internal Table(TableIdType tableId, [MarshalAs(UnmanagedType.U1)] bool custom)
        {
            TableId = tableId;
            CustomTable = custom;
            GenerationMode = TableGenerationMode.NotGenerated; // Default is Not generated
            CycleProperties = new TableCycleProperties();
            DescrSorting = new TableDescrSorting();
            if(CustomTable)
            {
                Assembly = new NullAsmCollection();
            }
            else if(m_TableId == Tables.Table.NitActualTableId)
            {
                Assembly = new NitActualAsmCollection();
            }
            else if (m_TableId == Tables.Table.NitOtherTableId)
            {
                Assembly = new NitOtherAsmCollection();
            }
            else if (m_TableId == Tables.Table.SdtActualTableId)
            {
                Assembly = new SdtActualAsmCollection();
            }
            else if (m_TableId == Tables.Table.SdtOtherTableId)
            {
                Assembly = new SdtOtherAsmCollection();
            }
            else if (m_TableId == Tables.Table.BatTableId)
            {
                Assembly = new BatAsmCollection();
            }
            else if (m_TableId == Tables.Table.EitPfActualTableId)
            {
                Assembly = new EitPfActualAsmCollection();
            }
            else if (m_TableId == Tables.Table.EitPfOtherTableId)
            {
                Assembly = new EitPfOtherAsmCollection();
            }
            else if (m_TableId == Tables.Table.EitSchedActualTableId)
            {
                Assembly = new EitSchedActualAsmCollection();
            }
            else if (m_TableId == Tables.Table.EitSchedOtherTableId)
            {
                Assembly = new EitSchedOtherAsmCollection();
            }
            else if (m_TableId == Tables.Table.TotTableId)
            {
                Assembly = new TotAsmCollection();
            }
            else if (m_TableId == Tables.Table.TdtTableId)
            {
                Assembly = new TdtAsmCollection();
            }
            else
            {
                // PAT/CAT/PMT are internaly controlled through tracking referencing items (NULL or
                // Default logic). No need for subtable assembly.
                // All other tables do not have a subtable definition, hence it defaults to
                // NullAsmCollection.
                Assembly = new NullAsmCollection();
            }

            Data = new ExtTableDataHolder();
        }
    }

    /// <summary>
    /// This class represents a <c>TableCollection</c> object.
    /// It defines which tables should be emitted.
    /// </summary>
    /// <remarks>
    /// A <c>TableCollection</c> object defines which tables should be emitted.
    /// It holds global information about table bandwidth (e.g. the maximum allowed table
    /// bitrate) and holds predefined and custom tables.
    /// It is empty upon creation and after a call to Clear(). It can
    /// be altered (add/remove/set) to suit the users requirements.
    /// The table collection can be retrieved from the <c>IMuxConfig</c> object.
    /// After all required settings are made the table collection may be set into the <c>IMuxConfig</c> object.
    /// No changes should be made to the table collection of the MUX object, instead,
    /// user should call GetTableCollection(), modify the table collection and call SetTableCollection().
    /// The name TableId shouldn't be mistaken for unique user table indices. Custom tables
    /// are numbered at user's discretion and may overlap with predefined tables of they
    /// so desire.
    /// </remarks>
    public class TableCollection : MarshalByRefObject
    {
        #region Private data members

        private BitrateType m_MaxTableBitrate;
        private ItemCollection m_Tables;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the bandwidth used for table (including sub tables) transmission.
        /// </summary>
        public BitrateType MaxTableBitrate
        {
            get { return m_MaxTableBitrate; }
            set { m_MaxTableBitrate = value; }
        }

        /// <summary>
        /// Constructor of <c>TableCollection</c> class
        /// </summary>
        public TableCollection()
                : base()
        {
            m_MaxTableBitrate = new BitrateType(20000000);
            m_Tables = new ItemCollection();
        }

        /// <summary>
        /// Gets the number of tables in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                int result = m_Tables.NumItems;
                GC.KeepAlive(this);
                return result;
            }

        }

        /// <summary>
        /// Gets a table from this TableCollection by specifying the index in the collection.
        /// </summary>
        /// <remarks>
        /// TableId's may be added in the collection in an non-contigues manner. Tables
        /// may also be removed from the collection. Although the TableId can be used
        /// to get an index into the collection, it does not nesessarily map directly to
        /// the numerical value of the TableId. Therefor we provide this indexer function.
        /// Note that these indices reflect the tables sorting order.
        /// </remarks>
        public Table this[int idx]
        {
            get
            {
                Table result = (Table)m_Tables.GetItemAt(idx);
                GC.KeepAlive(this);
                return result;
            }
        }

        #endregion

        /// <summary>
        /// Clears the table collection and opens a clean table collection
        /// </summary>
        public void Clear()
        {
            m_Tables.ClearItems();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Adds a table (containing predefined or custom vars) to the table collection.
        /// </summary>
        /// <param name="tableId">The id of the table to be added.</param>
        /// <param name="custom">Indicator for a custom table (true) or a predefined table (false)</param>
        /// <returns>The added <c>Table</c> object when adding was successful, <c>null</c> when the
        /// table was a already part of the collection.</returns>
        public Table Add(TableIdType tableId, [MarshalAs(UnmanagedType.U1)]bool custom)
        {
            Table table = new Table(tableId, custom);
            if (m_Tables.AddItem(table, false))
            {
                GC.KeepAlive(this);
                return table;
            }
            else
                return null;
        }

        /// <summary>
        /// Adds a predefined table to the table collection.
        /// </summary>
        /// <param name="tableId">The id of the table to be added.</param>
        /// <returns>The added <c>Table</c> object when adding was successful, <c>null</c> when the
        /// table was a already part of the collection.</returns>
        public Table Add(TableIdType tableId)
        {
            return Add(tableId, false);
        }

        /// <summary>
        /// Sets a predefined or custom table in the table collection. If a table if already present,
        /// it is replaced by the new table.
        /// </summary>
        /// <param name="tableId">The id of the table to be set.</param>
        /// <param name="custom">Indicator for a custom table (true) or a predefined table (false)</param>
        /// <returns>The newly added or retrieved, <c>Table</c> object.</returns>
        public Table Set(TableIdType tableId, [MarshalAs(UnmanagedType.U1)]bool custom)
        {
            Table table = new Table(tableId, custom);
            m_Tables.AddItem(table, true);
            GC.KeepAlive(this);
            return table;
        }

        /// <summary>
        /// Sets a predefined table in the table collection. If a table is already present,
        /// it is replaced by the new table.
        /// </summary>
        /// <param name="tableId">The id of the table to be set.</param>
        /// <returns>The newly added or retrieved, <c>Table</c> object.</returns>
        public Table Set(TableIdType tableId)
        {
            return Set(tableId, false);
        }

        /// <summary>
        /// Removes a table from the table collection.
        /// </summary>
        /// <param name="tableId">The id of the table to be removed.</param>
        /// <returns><c>true</c> if the removal was succesful, <c>false</c> if 
        /// the <c>TableBase</c> is not part of the table collection or is still being referenced by
        /// other objects in the MUX object.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Remove(TableIdType tableId)
        {
            bool result = m_Tables.RemoveItem(tableId);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Removes a table from the table collection at the specified index in the collection.
        /// </summary>
        /// <param name="idx">The index in the collection of the table to be removed.</param>
        public void RemoveAt(int idx)
        {
            m_Tables.RemoveItemAt(idx);
        }

        /// <summary>
        /// Gets a specific table from the table collection.
        /// </summary>
        /// <returns>The <c>Table</c> object corrosponding with the requested TableId.
        /// If requested table is not pressent in the table collection, <c>null</c> will be returned.</returns>
        public Table Get(TableIdType tableId)
        {
            Table result = (Table)m_Tables.GetItem(tableId);
            GC.KeepAlive(this);
            return result;
        }
    }
}
