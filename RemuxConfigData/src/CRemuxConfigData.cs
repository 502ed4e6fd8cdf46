using System;
using System.Collections.Generic;
using System.IO;
using Logger;
using GarleRio.Mux.CommonTypes;
using DescriptorUtils;
using TableAssembler;
using RemuxConfigDataTypes;
using RemuxConfigReader;

namespace RemuxConfigData
{
    /// <summary>
    /// CRemuxConfigData class. 
    /// Implements the RemuxConfigData interface
    /// </summary>
    public class CRemuxConfigData
    {
        // Private members
        private CLogging m_Logging;
        private readonly object m_Lock = new object();  //lock on CRemuxConfigData. Used to guarantee atomic access (read & write) to m_IoPorts, m_TsInConfig, m_TsOutConfig, m_VersionNr and m_ProcessedVersionNr
        private LogTsIdDescrType[] m_IoPorts;
        private Dictionary<LogTsIdType, TsOutConfigType> m_TsOutConfig;
        private Dictionary<LogTsIdType, TsInConfigType> m_TsInConfig;
        private CRemuxConfigReader m_ConfigReader;           // Read/write between file in XML and member variables. 
        private int m_VersionNr;
        private int m_ProcessedVersionNr;
        
        /// <summary>
        /// Version nr of config
        /// </summary>
        public int VersionNr
        {
            get { return m_VersionNr; }
            set { m_VersionNr = value; }
        }

        /// <summary>
        /// Has the last version been processed? Protected by m_Lock.
        /// </summary>
        public bool ProcessedLastVersion
        {
            get
            {
                lock (m_Lock)
                {
                    GC.KeepAlive(this);
                    return m_ProcessedVersionNr - m_VersionNr >= 0;
                }
            }
            set
            {
                lock (m_Lock)
                {
                    m_ProcessedVersionNr = value ? m_VersionNr : m_VersionNr - 1;
                }
            }
        }

        /// <summary>
        /// Version of the config (in monotone increasing order)
        /// </summary>
        public int ProcessedVersion
        {
            get { return m_ProcessedVersionNr; }
            set { m_ProcessedVersionNr = value; }
        }

        // Private constructors
        private CRemuxConfigData(LogHandlerType eventLogHandler, LogHandlerType debugLogHandler, int logLevel)
        {
            m_Logging              = new CLogging(eventLogHandler, debugLogHandler, logLevel);
            m_IoPorts              = new LogTsIdDescrType[0];
            m_TsOutConfig          = new Dictionary<LogTsIdType, TsOutConfigType>(0);
            m_TsInConfig           = new Dictionary<LogTsIdType, TsInConfigType>(0);
            m_ConfigReader         = CRemuxConfigReader.GetRemuxConfigReader(eventLogHandler, debugLogHandler, logLevel);
            VersionNr              = 0;
            ProcessedLastVersion   = false;
        }

        private CRemuxConfigData()
        {
            m_Logging              = new CLogging();
            m_IoPorts              = new LogTsIdDescrType[0];
            m_TsOutConfig          = new Dictionary<LogTsIdType, TsOutConfigType>(0);
            m_TsInConfig           = new Dictionary<LogTsIdType, TsInConfigType>(0);
            m_ConfigReader         = CRemuxConfigReader.GetRemuxConfigReader();
            VersionNr              = 0;
            ProcessedLastVersion   = false;
        }

        /// <summary>
        /// Shared (interop instance) of remux config data created via management plugin and used by .NET plugins later on
        /// </summary>
        private static CRemuxConfigData m_SharedRemuxConfigData = null;


        /// <summary>
        /// Get the shared instance, creating it on first use
        /// </summary>
        public static CRemuxConfigData GetSharedRemuxConfigData(LogHandlerType eventLogHandler, LogHandlerType debugLogHandler, int logLevel)
        {
            if (m_SharedRemuxConfigData == null)
            {
                m_SharedRemuxConfigData = new CRemuxConfigData(eventLogHandler, debugLogHandler, logLevel);
            }

            return m_SharedRemuxConfigData;
        }

        public static CRemuxConfigData GetSharedRemuxConfigData()
        {
            if (m_SharedRemuxConfigData == null)
            {
                m_SharedRemuxConfigData = new CRemuxConfigData();
            }

            return m_SharedRemuxConfigData;
        }

        public static CRemuxConfigData CreateNewRemuxConfigData(LogHandlerType eventLogHandler, LogHandlerType debugLogHandler, int logLevel)
        {
            return new CRemuxConfigData(eventLogHandler, debugLogHandler, logLevel);
        }

        public static CRemuxConfigData CreateNewRemuxConfigData()
        {
            return new CRemuxConfigData();
        }

        /// <summary>
        /// Set log level of this instance of the CRemuxConfigData class (interop instance specific)
        /// </summary>
        /// <param name="logLevel">New log level</param>
        public void SetLogLevel(int logLevel)
        {
            m_Logging.SetLogLevel(logLevel);
            CRemuxConfigReader.SetLogLevel(logLevel);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Load (checked) config file and copy its contents to this object 
        /// </summary>       
        public void Init(Stream configStream)
        {
            Exception ex = null;
            bool custom = false;
            if (this == m_SharedRemuxConfigData)
            {
                throw new ConfigDataException("Operation not allowed on shared Config");
            }
            // Check if stream is initialized
            if (configStream == null)
            {
                throw new ConfigDataException("File not found");
            }
            //
            try
            {
                // Init config
                CRemuxConfigReader.Init(configStream);
                // Init TsIn and TsOut config
                m_TsOutConfig = new Dictionary<LogTsIdType, TsOutConfigType>(0);
                m_TsInConfig = new Dictionary<LogTsIdType, TsInConfigType>(0);
                // Get LogTsId mapping
                LogTsIdDescrType[] ioPorts = CRemuxConfigReader.GetLogTsIdIoPortMappings();
                // Store LogTsIdIoPortMapping
                m_IoPorts = ioPorts;
                // Read configuration from all output ports (if there are any)
                if (ioPorts != null)
                {
                    for (int i = 0; i < m_IoPorts.Length; i++)
                    {
                        // Skip input TsIn's
                        if (!m_IoPorts[i].IoPort.IsOutput)
                            continue;

                        // Get TsId
                        LogTsIdType logTsId = m_IoPorts[i].LogTsId;
                        // Create TsOutConfigType
                        TsOutConfigType tsOutConfig = new TsOutConfigType();
                        // Get DVB parameters
                        tsOutConfig.m_NwId = new NwIdType();
                        tsOutConfig.m_OnwId = new NwIdType();
                        tsOutConfig.m_TsId = new TsIdType();
                        CRemuxConfigReader.GetDvbAttrByLogTsId(logTsId, ref tsOutConfig.m_NwId, ref tsOutConfig.m_OnwId, ref tsOutConfig.m_TsId);
                        // Get TS output timeing adjustment
                        TimeSpan tsOffset = CRemuxConfigReader.GetTsTimeOffset(logTsId);
                        tsOutConfig.m_TsTimeOffset = tsOffset;
                        // Get TS output parameters    
                        tsOutConfig.m_TsOutParams = CRemuxConfigReader.GetTsOutPars(logTsId);
                        // Get explicit reserved pids
                        tsOutConfig.m_ReservedPids = CRemuxConfigReader.GetReservedPids(logTsId);
                        // Get TS composition (satellite, cable, terrestrial)
                        tsOutConfig.m_TsComposition = CRemuxConfigReader.GetTsComposition(logTsId);
                        // Get Keep_Orig_Pid
                        tsOutConfig.m_KeepOrigPid = CRemuxConfigReader.GetKeepOrigPid(logTsId);
                        // Get TS adaptation 
                        tsOutConfig.m_TsAdaptation = CRemuxConfigReader.GetTsAdaptation(logTsId);
                        // Get TS output table parameters
                        tsOutConfig.m_TsTableParams = CRemuxConfigReader.GetTsTableParams(logTsId);
                        // Get table parameters
                        tsOutConfig.m_CustomTable = new bool[256];
                        tsOutConfig.m_TableAsmAndGenInstr = new TableAsmAndGenType[256];
                        tsOutConfig.m_TableCycleProps = new ValueType[256];
                        tsOutConfig.m_TableDescrSorting = new DescrSortOrderType[256][];
                        for (int j = 0; j < 256; j++)
                        {
                            var tableId = new TableIdType(j);
                            tsOutConfig.m_TableAsmAndGenInstr[j] = CRemuxConfigReader.GetTsTableAsmAndGeneration(logTsId, tableId, ref custom);
                            tsOutConfig.m_TableCycleProps[j] = CRemuxConfigReader.GetTsTableCycleProperties(logTsId, tableId, ref custom);
                            tsOutConfig.m_TableDescrSorting[j] = CRemuxConfigReader.GetTsTableDescrSorting(logTsId, tableId, ref custom);
                            tsOutConfig.m_CustomTable[j] = custom;
                        }
                        // Set TS out config dictionary
                        m_TsOutConfig[logTsId] = tsOutConfig;
                    }
                }

                //
                // TS Input module
                //
                // Read configuration from all input ports (if there are any)
                if (ioPorts != null)
                {
                    for (int i = 0; i < m_IoPorts.Length; i++)
                    {
                        // Skip output TS's
                        if (!m_IoPorts[i].IoPort.IsInput)
                            continue;

                        // Get TsId
                        LogTsIdType logTsId = m_IoPorts[i].LogTsId;
                        // Create TsInConfigType
                        TsInConfigType tsInConfig = new TsInConfigType();
                        // Get TS input parameters    
                        tsInConfig.m_TsInParams = CRemuxConfigReader.GetTsInPars(logTsId);
                        // Get TS input timeing adjustment
                        TimeSpan tsOffset = CRemuxConfigReader.GetTsTimeOffset(logTsId);
                        tsInConfig.m_TsTimeOffset = tsOffset;
                        // Get TS time correction settings
                        tsInConfig.m_TsTimeCorrection = CRemuxConfigReader.GetTsTimeCorrection(logTsId);
                        //
                        // Get table parameters
                        tsInConfig.m_TableProps = new ValueType[256];
                        for (int j = 0; j < 256; j++)
                        {
                            TableIdType tableId = new TableIdType(j);
                            tsInConfig.m_TableProps[j] = CRemuxConfigReader.GetTsTableProperties(logTsId, tableId);
                        }
                        // Set TS in config dictionary
                        m_TsInConfig[logTsId] = tsInConfig;
                    }
                }
            }
            catch (Exception e)
            {
                ex = e;
                throw new ConfigDataException(ex.Message);
            }

            // Needed to ensure instance is alive when calling into DLL
            GC.KeepAlive(this);
        }

        /// <summary>
        /// A wrapper for the Init method. 
        /// </summary>      
        public void Load(string filename)
        {
            if (filename != null && !filename.Equals("") && File.Exists(filename))
            {
                // Open a filestream instance for the configfile, closed again once it is read
                using (FileStream fileStream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    //Call the Init function
                    Init(fileStream);
                }
            }
            else
            {
                throw new ConfigDataException("File not found");
            }
        }

        /// <summary>
        /// Save config to file in XML 
        /// </summary>
        public void Save(string filename)
        {
            //
            // Initialize
            //
            var ex = default(Exception);
            if (this == m_SharedRemuxConfigData)
            {
                throw new ConfigDataException("Operation not allowed on shared Config");
            }

            //
            // Save config
            //
            // New config
            CRemuxConfigReader.New();
            //
            try
            {
                // Store LogTsIdInfo
                CRemuxConfigReader.SetLogTsIdIoPortMappings(m_IoPorts);

                //
                // TS Input module
                //
                // Set configuration for all input TsIn's
                for (int i = 0; i < m_IoPorts.Length; i++)
                {
                    // Skip output TS's
                    if (!m_IoPorts[i].IoPort.IsInput)
                        continue;

                    // Get LogTsId
                    LogTsIdType logTsId = m_IoPorts[i].LogTsId;
                    // Get TS input config
                    TsInConfigType tsInConfig = m_TsInConfig[logTsId];
                    // Save TS input parameters    
                    CRemuxConfigReader.SetTsInPars(logTsId, tsInConfig.m_TsInParams);
                    // Save TS input timeing adjustment
                    CRemuxConfigReader.SetTsInputTimeOffset(logTsId, tsInConfig.m_TsTimeOffset);
                    // Save TS time correction settings
                    CRemuxConfigReader.SetTsTimeCorrection(logTsId, tsInConfig.m_TsTimeCorrection);
                    // Save table parameters
                    for (int tableId = 0; tableId < 256; tableId++)
                    {
                        if (tsInConfig.m_TableProps == null)
                        {
                            break;
                        }

                        if (tsInConfig.m_TableProps[tableId] != null)
                        {
                            TableIdType table_id = new TableIdType(tableId);
                            CRemuxConfigReader.SetTsTableProperties(logTsId, table_id, tsInConfig.m_TableProps[tableId]);
                        }
                    }
                }

                //
                // TS Output modules
                //
                // Set configuration for all output TsOut's
                for (int i = 0; i < m_IoPorts.Length; i++)
                {
                    // Skip input TS's
                    if (!m_IoPorts[i].IoPort.IsOutput)
                        continue;

                    // Get IoItf
                    IoItfType ioItf = m_IoPorts[i].IoPort.IoItf;
                    // Get LogTsId
                    LogTsIdType logTsId = m_IoPorts[i].LogTsId;
                    // Get TS output config
                    TsOutConfigType tsOutConfig = m_TsOutConfig[logTsId];
                    // Set DVB parameters
                    CRemuxConfigReader.SetDvbAttrByLogTsId(logTsId, tsOutConfig.m_NwId, tsOutConfig.m_OnwId, tsOutConfig.m_TsId);
                    // Set TS output parameters    
                    CRemuxConfigReader.SetTsOutPars(logTsId, ioItf, tsOutConfig.m_TsOutParams);
                    // Set TS output timeing adjustment
                    CRemuxConfigReader.SetTsOutputTimeOffset(logTsId, tsOutConfig.m_TsTimeOffset);
                    // Set TS composition (satellite, cable, terrestrial)
                    CRemuxConfigReader.SetTsComposition(logTsId, tsOutConfig.m_TsComposition);
                    // Set Keep_Orig_Pid
                    CRemuxConfigReader.SetKeepOrigPid(logTsId, tsOutConfig.m_KeepOrigPid);
                    // Set TS adaptation
                    CRemuxConfigReader.SetTsAdaptation(logTsId, tsOutConfig.m_TsAdaptation);
                    // Save TS output table parameters
                    CRemuxConfigReader.SetTsTableParams(logTsId, tsOutConfig.m_TsTableParams);
                    // Save table parameters
                    for (int tableId = 0; tableId < 256; tableId++)
                    {
                        // Set custom table
                        var customTable = tsOutConfig.m_CustomTable[tableId];
                        // Set assembly and generation instructions
                        var tableAsmAndGen = tsOutConfig.m_TableAsmAndGenInstr;
                        if (tableAsmAndGen[tableId] != null)
                        {
                            CRemuxConfigReader.SetTsTableAsmAndGeneration(logTsId, new TableIdType(tableId), customTable, tableAsmAndGen[tableId]);
                        }
                        // Set table cycle properties
                        var tableCycleProps = tsOutConfig.m_TableCycleProps;
                        if (tableCycleProps[tableId] != null)
                        {
                            CRemuxConfigReader.SetTsTableCycleProperties(logTsId, new TableIdType(tableId), customTable, tableCycleProps[tableId]);
                        }
                        // Set table descriptor sorting
                        var tableDescrSort = tsOutConfig.m_TableDescrSorting;
                        if (tableDescrSort[tableId] != null)
                        {
                            CRemuxConfigReader.SetTsTableDescrSorting(logTsId, new TableIdType(tableId), customTable, tableDescrSort[tableId]);
                        }
                    }
                    // Set reserved PIDs
                    CRemuxConfigReader.SetReservedPids(logTsId, tsOutConfig.m_ReservedPids);
                }
                // Save config
                CRemuxConfigReader.Save(filename);
            }
            catch (Exception e)
            {
                ex = e;
                throw new ConfigDataException(ex.Message);
            }

            // Needed to ensure instance is alive when calling into DLL
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Sets the configuration and increments the version number of it. 
        /// </summary>
        /// <param name="ioPorts">Io port / logical TS mapping config</param>
        /// <param name="tsOutConfig">Dictionary with all TS output configurations</param>
        /// <param name="tsInConfig">Dictionary with all TS input configurations</param>
        public int SetConfig(LogTsIdDescrType[] ioPorts, Dictionary<LogTsIdType, TsOutConfigType> tsOutConfig, Dictionary<LogTsIdType, TsInConfigType> tsInConfig)
        {
            lock (m_Lock)
            {
                m_IoPorts = ioPorts;
                m_TsOutConfig = tsOutConfig;
                m_TsInConfig = tsInConfig;
                // Bump version number. Lock needed for atomicity of read and add.
                int newVersionNr = m_VersionNr + 1;
                VersionNr = newVersionNr;
                return newVersionNr;
            }
        }

        /// <summary>
        /// Gets the configuration and its version number. 
        /// </summary>
        /// <param name="ioPorts">Io port / logical TS mapping config</param>
        /// <param name="tsOutConfig">Dictionary with all TS output configurations</param>
        /// <param name="tsInConfig">Dictionary with all TS input configurations</param>
        public int GetConfig(ref LogTsIdDescrType[] ioPorts, ref Dictionary<LogTsIdType, TsOutConfigType> tsOutConfig, ref Dictionary<LogTsIdType, TsInConfigType> tsInConfig)
        {
            lock (m_Lock)
            {
                ioPorts = m_IoPorts;
                tsOutConfig = m_TsOutConfig;
                tsInConfig = m_TsInConfig;
                return VersionNr;
            }
        }

        /// <summary>
        /// Get IoPort to logTsId mapping
        /// </summary>
        public LogTsIdDescrType[] GetLogTsIdIoPortMappings()
        {
            return m_IoPorts;
        }

        /// <summary>
        /// Get TS composition
        /// </summary>
        public ValueType GetTsComposition(LogTsIdType logTsId)
        {
            if (this == m_SharedRemuxConfigData)
            {
                throw new ConfigDataException("Operation not allowed on shared Config");
            }

            var result = m_TsOutConfig[logTsId];

            // Needed to ensure instance is alive when calling into DLL
            GC.KeepAlive(this);

            return result.m_TsComposition;
        }

        /// <summary>
        /// Get DVB parameters (NetworkId, OriginalNetworkId, TransportStreamId)
        /// </summary>
        /// <param name="logTsId">The logical TS; Input</param>
        /// <param name="nwId">The network id; Output</param>
        /// <param name="onwId">The original network id; Output</param>
        /// <param name="tsId">The transport stream id; Output</param>     
        public void GetDvbAttrByLogTsId(LogTsIdType logTsId, ref NwIdType nwId, ref NwIdType onwId, ref TsIdType tsId)
        {
            // Initialize
            if (this == m_SharedRemuxConfigData)
            {
                throw new ConfigDataException("Operation not allowed on shared Config");
            }
            nwId = m_TsOutConfig[logTsId].m_NwId;
            onwId = m_TsOutConfig[logTsId].m_OnwId;
            tsId = m_TsOutConfig[logTsId].m_TsId;
            // Needed to ensure instance is alive when calling into DLL
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Get TS adaptation 
        /// </summary>
        public ValueType GetTsAdaptation(LogTsIdType logTsId)
        {
            if (this == m_SharedRemuxConfigData)
            {
                throw new ConfigDataException("Operation not allowed on shared Config");
            }
            var result = m_TsOutConfig[logTsId];

            // Needed to ensure instance is alive when calling into DLL
            GC.KeepAlive(this);

            return result.m_TsAdaptation;
        }

        /// <summary>
        /// Get KeepOrigPid
        /// </summary>
        public bool GetKeepOrigPid(LogTsIdType logTsId)
        {
            if (this == m_SharedRemuxConfigData)
            {
                throw new ConfigDataException("Operation not allowed on shared Config");
            }
            var result = m_TsOutConfig[logTsId];

            // Needed to ensure instance is alive when calling into DLL
            GC.KeepAlive(this);

            return result.m_KeepOrigPid;
        }

        /// <summary>
        /// Check whether this TS has a customised table. 
        /// </summary>
        /// <param name="logTsId">The logical TS; Input</param>
        /// <param name="tableId">The table id; Input</param>
        public bool IsCustomTable(LogTsIdType logTsId, TableIdType tableId)
        {        
            if (this == m_SharedRemuxConfigData)
            {
                throw new ConfigDataException("Operation not allowed on shared Config");
            }
            // Get TS config
            TsOutConfigType TsOutConfig = m_TsOutConfig[logTsId];
            // Get custom table flag
            bool custom = TsOutConfig.m_CustomTable[tableId.m_TableId];
            // Needed to ensure instance is alive when calling into DLL
            GC.KeepAlive(this);

            return custom;	
        }

        /// <summary>
        /// Get TS table assembly and generation instructions
        /// </summary>
        /// <param name="logTsId">The logical TS; Input</param>
        /// <param name="tableId">The table id; Input</param>
        public TableAsmAndGenType GetTsTableAsmAndGeneration(LogTsIdType logTsId, TableIdType tableId)
        {
            if (this == m_SharedRemuxConfigData)
            {
                throw new ConfigDataException("Operation not allowed on shared Config");
            }

            // Get TS config
            TsOutConfigType tsOutConfig = m_TsOutConfig[logTsId];
            // Get assembly and generation instructions
            TableAsmAndGenType tableAsmAndGen = tsOutConfig.m_TableAsmAndGenInstr[tableId.m_TableId];

            // Needed to ensure instance is alive when calling into DLL
            GC.KeepAlive(this);

            return tableAsmAndGen;
        }

        /// <summary>
        /// Get TS table cycle properties
        /// </summary>
        /// <param name="logTsId">The logical TS; Input</param>
        /// <param name="tableId">The table id; Input</param>
        public ValueType GetTsTableCycleProperties(LogTsIdType logTsId, TableIdType tableId)
        {
            if (this == m_SharedRemuxConfigData)
            {
                throw new ConfigDataException("Operation not allowed on shared Config");
            }

            // Get TS config
            TsOutConfigType tsOutConfig = m_TsOutConfig[logTsId];
            // Get generation properties
            ValueType tableCycleProp = tsOutConfig.m_TableCycleProps[tableId.m_TableId];

            // Needed to ensure instance is alive when calling into DLL
            GC.KeepAlive(this);

            return tableCycleProp;
        }

        /// <summary>
        /// Get TS table descriptor sorting
        /// </summary>
        /// <param name="logTsId">The logical TS; Input</param>
        /// <param name="tableId">The table id; Input</param>
        public DescrSortOrderType[] GetTsTableDescrSorting(LogTsIdType logTsId, TableIdType tableId)
        {
            if (this == m_SharedRemuxConfigData)
            {
                throw new ConfigDataException("Operation not allowed on shared Config");
            }

            // Get TS config
            TsOutConfigType tsOutConfig = m_TsOutConfig[logTsId];
            // Get table sort order
            DescrSortOrderType[] tableDescrSort = tsOutConfig.m_TableDescrSorting[tableId.m_TableId];

            // Needed to ensure instance is alive when calling into DLL
            GC.KeepAlive(this);

            return tableDescrSort;
        }

        /// <summary>
        /// Get TS table parameters
        /// </summary>
        public ValueType GetTsTableParams(LogTsIdType logTsId)
        {
            if (this == m_SharedRemuxConfigData)
            {
                throw new ConfigDataException("Operation not allowed on shared Config");
            }
            var result = m_TsOutConfig[logTsId];

            // Needed to ensure instance is alive when calling into DLL
            GC.KeepAlive(this);

            return result.m_TsTableParams;
        }

        /// <summary>
        /// Get TS output parameters
        /// </summary>
        /// <param name="logTsId">The logical TS; Input</param>
        /// <returns>TS out params</returns>
        public TsOutParsType GetTsOutPars(LogTsIdType logTsId)
        {
            if (this == m_SharedRemuxConfigData)
            {
                throw new ConfigDataException("Operation not allowed on shared Config");
            }
            var result = m_TsOutConfig[logTsId];

            // Needed to ensure instance is alive when calling into DLL
            GC.KeepAlive(this);

            return result.m_TsOutParams;
        }

        /// <summary>
        /// Get TS input parameters
        /// </summary>
        /// <param name="logTsId">The logical TS; Input</param>
        /// <returns>TS in params</returns>
        public TsInParsType GetTsInPars(LogTsIdType logTsId)
        {
            if (this == m_SharedRemuxConfigData)
            {
                throw new ConfigDataException("Operation not allowed on shared Config");
            }
            var result = m_TsInConfig[logTsId];

            // Needed to ensure instance is alive when calling into DLL
            GC.KeepAlive(this);

            return result.m_TsInParams;
        }

        /// <summary>
        /// Get reserved Pids
        /// </summary>
        /// <param name="logTsId">The logical TS; Input</param>    
        /// <returns>reserved pids</returns>
        public PidType[] GetReservedPids(LogTsIdType logTsId)
        {
            if (this == m_SharedRemuxConfigData)
            {
                throw new ConfigDataException("Operation not allowed on shared Config");
            }
            var result = m_TsOutConfig[logTsId];

            // Needed to ensure instance is alive when calling into DLL
            GC.KeepAlive(this);

            return result.m_ReservedPids;
        }

        /// <summary>
        /// Returns the offset with respect to the 27 Mhz PCR reference clock
        /// </summary>
        /// <param name="logTsId">The logical TS; Input</param>
        public TimeSpan GetTsTimeOffset(LogTsIdType logTsId)
        {
            if (this == m_SharedRemuxConfigData)
            {
                throw new ConfigDataException("Operation not allowed on shared Config");
            }

            // Initialize 
            TimeSpan result;
            //
            // Get TS config
            TsOutConfigType outConfig = new TsOutConfigType();
            TsInConfigType inConfig = new TsInConfigType();
            // Return result based on whether logTsId is an input or an output
            if (m_TsOutConfig.TryGetValue(logTsId, out outConfig) == true)
            {
                result = outConfig.m_TsTimeOffset;
            }
            else if (m_TsInConfig.TryGetValue(logTsId, out inConfig) == true)
            {
                result =  inConfig.m_TsTimeOffset;
            }
            else
            {
                result = new TimeSpan(0);
            }

            // Needed to ensure instance is alive when calling into DLL
            GC.KeepAlive(this);

            return result;
        }

        /// <summary>
        /// Get TS time correction settings
        /// </summary>
        /// <param name="logTsId">The logical TS; Input</param>
        /// <returns>TS time correction</returns>
        public TsTimeCorrectionType GetTsTimeCorrection(LogTsIdType logTsId)
        {
            if (this == m_SharedRemuxConfigData)
            {
                throw new ConfigDataException("Operation not allowed on shared Config");
            }
            var result = m_TsInConfig[logTsId];

            // Needed to ensure instance is alive when calling into DLL
            GC.KeepAlive(this);

            return result.m_TsTimeCorrection;
        }

        /// <summary>
        /// Get custom (service)table properties
        /// </summary>
        /// <param name="logTsId">The logical TS; Input</param>
        /// <param name="tableId">The table id; Input</param>
        /// <returns>custom Table properties</returns>
        public ValueType GetTsTableExProperties(LogTsIdType logTsId, TableIdType tableId)
        {
            if (this == m_SharedRemuxConfigData)
            {
                throw new ConfigDataException("Operation not allowed on shared Config");
            }
            TsInConfigType val = m_TsInConfig[logTsId];

            if (val.m_TableProps == null)
            {
                GC.KeepAlive(this);
                return null;
            }
            var result = m_TsInConfig[logTsId];

            ValueType props = result.m_TableProps[tableId.m_TableId];

            // Needed to ensure instance is alive when calling into DLL
            GC.KeepAlive(this);

            return props;
        }
    }
}
