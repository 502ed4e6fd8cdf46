using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using GarleRio.Mux.CommonTypes;
using TableDefinitions;

namespace TableAssembler
{

    /// <summary>
    /// This class is used to communicate problems with assembling a (logical) elementary stream (e.g. PAT, PMT 
    /// to the table-assembling function that resides outside the multiplexer code base.
    /// </summary>
    public class TableAssemblingException : ApplicationException
    {
        public TableAssemblingException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Cycle properties for one external table. All fields are public. This is the struct that is communicated to the
    /// "outside world", so do not change field names or types.
    /// </summary>
    public struct TableCyclePropertiesType
    {
        public TableIdType m_TableId;  // Table id
        public CycleRateType m_MinimumCycleRate; // Minimum cycle rate required
        public CycleRateType m_TargetCycleRate; // Target cycle rate intended
        public SectionDistanceType m_MinimumSectionDistance;  // Minimum section distance required
        public TablePriority m_Priority;  // Priority given to this table
        public VersionNrType m_VersionNr; // Version number given to this table.
        public VersionTimeType m_MinimumVersionTime; // Minimum time a version must exist.


        public TableCyclePropertiesType(TableIdType tableId, 
                                        CycleRateType minimumCycleRate,
                                        CycleRateType targetCycleRate,
                                        SectionDistanceType minimumSectionDistance,
                                        TablePriority priority,
                                        VersionNrType versionNr,
                                        VersionTimeType minimumVersionTime)
        {
            m_TableId = tableId;
            m_MinimumCycleRate = minimumCycleRate;
            m_TargetCycleRate = targetCycleRate;
            m_MinimumSectionDistance = minimumSectionDistance;
            m_Priority = priority;
            m_VersionNr = versionNr;
            m_MinimumVersionTime = minimumVersionTime;
        }
    }

    /// <summary>
    /// Parameters for one table part of the multiplex. Currently only contains size of table data.
    /// Kept as separate structure to allow extensions.
    /// </summary>
    public struct TableParamsType
    {
        public BitrateType m_MaxTableBitrate; // Computed. The maximum bitrate needed to meet cycle rates and section distances

        public TableParamsType(BitrateType MaxTableBitrate)
        {
            m_MaxTableBitrate = MaxTableBitrate;
        }
    };

    /// <summary>
    /// CTableVersion is a wrapper around a dictionary that maps a table key and subtable key to a version number. The
    /// table key represents a table with a (network id, table id, id extension, plp) key. The subtable key identifies 
    /// a subtable (network id, table id, title id extension, plp). The version number is only for version management.
    /// To store table data use the CTableUid class. Use SubTableKeyType in combination with modifier ToVersionMgmtKey().
    /// </summary>
    public class CTableVersion
    {
        //// Dictionary mapping table key and subtable key to version number
        private Dictionary<SubTableKeyType, int> m_gTableKeyToVersion;

        // Dictionary mapping table key and subtable key to generated sub table
        private Dictionary<SubTableKeyType, SectionHolderType[]> m_gTableKeyToSubTable;

        /// <summary>
        /// Default constructor. Initializes dictionaries to be empty.
        /// </summary>
        public CTableVersion()
        {
            // Initialize
            m_gTableKeyToVersion = new Dictionary<SubTableKeyType, int>();
            m_gTableKeyToSubTable = new Dictionary<SubTableKeyType, SectionHolderType[]>();
        }

        /// <summary>
        /// Set the version for SubTableKey
        /// </summary>
        /// <param name="SubTableKey">Key that identifies the element to set the version for</param>
        /// <param name="iVersion">Version for SubTableKey</param>
        public void SetVersion(SubTableKeyType SubTableKey, int iVersion)
        {
            m_gTableKeyToVersion[SubTableKey] = iVersion;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Get the version for the given SubTableKey.
        /// </summary>
        /// <param name="SubTableKey">Key that identifies the element to get the version for</param>
        /// <returns>The version of SubTableKey, if it exists, -1 otherwise.</returns>
        public int GetVersion(SubTableKeyType SubTableKey)
        {
            int iVersion;
            if (m_gTableKeyToVersion.TryGetValue(SubTableKey, out iVersion))
            {
                GC.KeepAlive(this);
                return iVersion;
            }
            // SubTableKey not found, return invalid version number
            return -1;
        }

        /// <summary>
        /// Store a reference to a generated sub table.
        /// </summary>
        /// <param name="SubTableKey">Key that identifies the element to store the caching for</param>
        /// <param name="subTable">sub table to store</param>
        public void StoreSubTable(SubTableKeyType SubTableKey, SectionHolderType[] subTable)
        {
            m_gTableKeyToSubTable[SubTableKey] = subTable;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Retrieve the cached ref to subtable.
        /// </summary>
        /// <param name="SubTableKey">Key that identifies the element to retrieve the caching for</param>
        /// <returns>The caching of SubTableKey, if it exists, null otherwise.</returns>
        public SectionHolderType[] GetCachedSubTable(SubTableKeyType SubTableKey)
        {
            SectionHolderType[] subTable = null;
            if (m_gTableKeyToSubTable.TryGetValue(SubTableKey, out subTable))
            {
                GC.KeepAlive(this);
                return subTable;
            }
            // SubTableKey not found, return null ref
            return null;
        }

        /// <summary>
        /// Clear all cached tables.
        /// </summary>
        public void ClearCachedSubTables()
        {
            m_gTableKeyToSubTable.Clear();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Clear all cached tables not involved in the changes made by reassembly
        /// </summary>
        /// <param name="keys"></param>
        public void FilterCachedSubTables(SubTableKeyType[] keys)
        {
            // Filter the cache for all redefined tables retaining the rest cached
            var newDictionary = new Dictionary<SubTableKeyType, SectionHolderType[]>(m_gTableKeyToSubTable.Count);

            for (int i=0; i < keys.Length; ++i)
            {
                var data = GetCachedSubTable(keys[i]);
                if (data != null)
                    newDictionary[keys[i]] = data;
            }

            m_gTableKeyToSubTable.Clear();
            m_gTableKeyToSubTable = newDictionary;
        }

        /// <summary>
        /// Get the version for the given SubTableKey.
        /// </summary>
        /// <param name="SubTableKey">Key that identifies the element to get a new version for</param>
        /// <returns>The new version for SubTableKey</returns>
        public int GetNewVersion(SubTableKeyType SubTableKey)
        {
            int iVersion;
            if (!m_gTableKeyToVersion.TryGetValue(SubTableKey, out iVersion))
                iVersion = -1; // SubTableKey not found, return invalid version number
            ++iVersion;
            iVersion = iVersion & 0x1f;
            m_gTableKeyToVersion[SubTableKey] = iVersion;

            GC.KeepAlive(this);
            return iVersion;
        }

        /// <summary>
        /// Get the version for the given SubTableKey.
        /// </summary>
        /// <param name="SubTableKey">Key that identifies the element to undo the creation of the new version </param>
        /// <returns>The restores version for SubTableKey</returns>
        public int UndoNewVersion(SubTableKeyType SubTableKey)
        {
            int iVersion;
            if (!m_gTableKeyToVersion.TryGetValue(SubTableKey, out iVersion))
                iVersion = -1; // SubTableKey not found, return invalid version number
            --iVersion;
            iVersion = iVersion & 0x1f;
            m_gTableKeyToVersion[SubTableKey] = iVersion;

            GC.KeepAlive(this);
            return iVersion;
        }

        /// <summary>
        /// Compare two tables in terms of their value, not ref
        /// </summary>
        /// <param name="table1">table data</param>
        /// <param name="table2">table data</param>
        /// <param name="tableHoldsVersionNr">flag whether table holds a version</param>
        /// <returns>true if the tables contain the same values, false otherwise</returns>
        public bool CompareTables(SubTableHolderType[] table1, SubTableHolderType[] table2, bool tableHoldsVersionNr)
        {
            if (table1 == table2)
                return true; // same ref == same value

            // If both tables are null, than they are same
            // If only one table is null, then they are not the same
            if ((table1 == null) || (table2 == null))
                return false;
            // Check if tables have the same size
            int iTables = table1.Length;
            if (iTables != table2.Length)
                return false;

            bool bEqual = true;
            // Compare all subtables with each other
            for (int i = 0; (i < iTables) && (bEqual); ++i)
                bEqual = CompareSubTables(table1[i].m_gSectionHolders, table2[i].m_gSectionHolders, tableHoldsVersionNr);

            return bEqual;
        }

        /// <summary>
        /// Compare two subtables in terms of their value, not ref
        /// </summary>
        /// <param name="subTable1">table data</param>
        /// <param name="subTable2">table data</param>
        /// <param name="tableHoldsVersionNr">flag whether subTable holds a version</param>
        /// <returns>true if the tables contain the same values, false otherwise</returns>
        public bool CompareSubTables(SectionHolderType[] subTable1, SectionHolderType[] subTable2, bool tableHoldsVersionNr)
        {
            if (subTable1 == subTable2)
                return true; // same ref == same value

            // If both tables are null, than they are same
            // If only one table is null, then they are not the same
            if ((subTable1 == null) || (subTable2 == null))
                return false;
            // Check if sub tables have the same size
            int iSections = subTable1.Length;
            if (iSections != subTable2.Length)
                return false;

            bool bEqual = true;
            // Compare all sections with each other
            for (int i = 0; (i < iSections) && (bEqual); ++i)
                bEqual = CompareSections(subTable1[i].m_gSectionData, subTable2[i].m_gSectionData, tableHoldsVersionNr);

            return bEqual; // bEqual == 1 all data is the same
        }

        /// <summary>
        /// Compare two sections in terms of their value, not ref
        /// </summary>
        /// <param name="section1">section data</param>
        /// <param name="section2">section data</param>
        /// <param name="tableHoldsVersionNr">flag whether section holds a version</param>
        /// <returns>true if the sections contain the same value, false otherwise</returns>
        public bool CompareSections(Byte[] section1, Byte[] section2, bool tableHoldsVersionNr)
        {
            if (section1 == section2)
                return true; // same ref == same value

            // If both tables are null, than they are same
            // If only one table is null, then they are not the same
            if ((section1 == null) || (section2 == null))
                return false;
            // Check if sections have the same size
            int iSize = section1.Length;
            if (iSize != section2.Length)
                return false;

            bool bEqual = true;

            // Compare section header bytes up to the version byte
            int i = 0;
            for (; (i < 5) && (i < iSize) && (bEqual); ++i)
                bEqual = (section1[i] == section2[i]);

            // Compare the version byte, ignoring the version number itself if the table holds one
            for (; (i < 6) && (i < iSize) && (bEqual); ++i)
            {
                if (tableHoldsVersionNr)
                    bEqual = (((section1[i] ^ section2[i]) & 0xc1) == 0);
                else
                    bEqual = (section1[i] == section2[i]);
            }

            // Compare rest of section binary data
            for (; (i < iSize) && (bEqual); ++i)
                bEqual = (section1[i] == section2[i]);

            return bEqual;
        }


    }; // CTableVersion


    /// <summary>
    /// CTableUid is a wrapper around a dictionary that maps a table key to a UniversalId. The
    /// (internal) key represents a table with a (network id, table id, title id extension, plp) key. 
    /// The UID is used to identify a certain rev/gen of that table.
    /// </summary>
    public class CTableUid
    {
        //// Dictionary mapping table key and subtable key to UniversalId
        private Dictionary<SubTableKeyType, System.Guid> m_gTableKeyToUid;

        /// <summary>
        /// Default constructor. Initializes dictionary to be empty.
        /// </summary>
        public CTableUid()
        {
            m_gTableKeyToUid = new Dictionary<SubTableKeyType, Guid>();
        }

        /// <summary>
        /// Set the UID for SubTableKey
        /// </summary>
        /// <param name="SubTableKey">Key that identifies the element to set the version for</param>
        /// <param name="Uid">Version for SubTableKey</param>
        public void SetUid(SubTableKeyType SubTableKey, Guid Uid)
        {
            m_gTableKeyToUid[SubTableKey] = Uid;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Get the UID for the given SubTableKey.
        /// </summary>
        /// <param name="SubTableKey">Key that identifies the element to get the UID for</param>
        /// <returns>The UID of SubTableKey, if it exists, 0 otherwise.</returns>
        public System.Guid GetUid(SubTableKeyType SubTableKey)
        {
            Guid oUid = new System.Guid();
            if (m_gTableKeyToUid.TryGetValue(SubTableKey, out oUid))
            {
                GC.KeepAlive(this);
                return oUid;
            }
            // SubTableKey not found, return invalid uid number
            return System.Guid.Empty;
        }

    }; // CTableUid


    /// <summary>
    /// Structure to hold parameters of the table creation process of type TableExternallySuppliedType
    /// </summary>
    public struct ExternalTablePropertiesType
    {
        public TableIdType m_TableId; //Table id
        public PidType m_Pid; // PID on which to stream the table (or PID_Auto).
        public bool m_bVersionMgmt; // True if demux should filter on versions of sections
        public bool m_bAddCrc;// True if the DemuxIIIcore should add CRC to sections
        public FlagType m_SyntaxIndicator; // Value of syntax_indicator
        public FlagType m_PrivateIndicator; // Value of private_indicator

        // Constructor
        public ExternalTablePropertiesType(TableIdType TableId, PidType Pid, bool bVersionMgmt, bool bAddCrc,
                                FlagType SyntaxIndicator, FlagType PrivateIndicator)
        {
            // Set members to initial values
            m_TableId = TableId;
            m_Pid = Pid;
            m_bVersionMgmt = bVersionMgmt;
            m_bAddCrc = bAddCrc;
            m_SyntaxIndicator = SyntaxIndicator;
            m_PrivateIndicator = PrivateIndicator;
        }
    };
    public struct TableExternallySuppliedType : TableAsmAndGenType
    {
        public ExternalTablePropertiesType m_ExternalTableProperties;    // Properties
        public ValueType[] m_gRawTableData;// Raw table data with NPL content markers.

        // Constructor
        public TableExternallySuppliedType(ExternalTablePropertiesType ExternalTableProperties, ValueType[] gRawTableData)
        {
            // Set members to initial values
            m_ExternalTableProperties = ExternalTableProperties;
            m_gRawTableData = gRawTableData;
        }
    };

    /// <summary>
    /// Structure to hold parameters of type RawSectionDataType
    /// </summary>
    public struct RawSectionDataType
    {
        public byte[] m_gRawSectionData;    // Raw section data with NPL content markers.
        public MultiplexConfig.AttrResolutionType[] m_gAttribResolutions; // All attribute resolutions

        // Constructor
        public RawSectionDataType(byte[] gRawSectionData, MultiplexConfig.AttrResolutionType[] gAttribResolutions)
        {
            // Set members to initial values
            m_gRawSectionData = gRawSectionData;
            m_gAttribResolutions = gAttribResolutions;
        }
    };
}
// namespace TableAssembler
