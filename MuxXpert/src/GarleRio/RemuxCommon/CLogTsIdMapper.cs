using System;
using GarleRio.Mux.CommonTypes;
using RemuxConfigDataTypes;

namespace GarleRio.RemuxCommon
{
    /// <summary>
    /// Maps LogTsIds to corresponding relative port numbers for the IO-library
    /// </summary>
    public partial class CLogTsIdMapper
    {
        #region Member vars

        /// <summary>
        /// Lock object: synchronization lock used when accessing resources from several threads.
        /// </summary>
        private readonly object m_Lock;

        /// <summary>
        /// Mapping from topology input-port index to the corresponding LogTsIdDescr-structure.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, LogTsIdDescrType> m_gTopoInIdx2LogTsIdDescrMapping;
        
        /// <summary>
        /// Mapping from topology output-port index to the corresponding LogTsIdDescr-structure.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, LogTsIdDescrType> m_gTopoOutIdx2LogTsIdDescrMapping;
        
        /// <summary>
        /// Mapping from LogTsId to the corresponding topology port index.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, int> m_gLogTsId2TopoIdxMapping;

        // Topology index offsets (position of the resp. IOs in the topology) and number
        private int m_iTsInTopoIdxOffset;
        private int m_iNumTsIn;
        private int m_iTsFileInTopoIdxOffset;
        private int m_iNumTsFileIn;
        private int m_iTsOutTopoIdxOffset;
        private int m_iNumTsOut;

        #endregion

        #region Constructors and Destructors  

        /// <summary>
        /// Default constructor
        /// </summary>
        public CLogTsIdMapper()
        {
            m_Lock = new object();
            lock (m_Lock)
            {
                m_gTopoInIdx2LogTsIdDescrMapping = new System.Collections.Generic.Dictionary<int, LogTsIdDescrType>();
                m_gTopoOutIdx2LogTsIdDescrMapping = new System.Collections.Generic.Dictionary<int, LogTsIdDescrType>();
                m_gLogTsId2TopoIdxMapping = new System.Collections.Generic.Dictionary<int, int>();
                m_iTsInTopoIdxOffset = 0;
                m_iNumTsIn = 0;
                m_iTsFileInTopoIdxOffset = 0;
                m_iNumTsFileIn = 0;
                m_iTsOutTopoIdxOffset = 0;
                m_iNumTsOut = 0;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Set the LogTsId mapping.
        /// </summary>
        /// <param name="gLogTsIdPortMapping">Input parameter: the IO configuration </param>
        /// <remarks>
        /// The LogTsId mapping consists of an array of LogTsIdDescr.
        /// Each element describes the relation between a LogTsId and a port of an IO.
        /// </remarks>
        public void SetLogTsIdPortMapping(LogTsIdDescrType[] gLogTsIdPortMapping)
        {
            int iTopoInIdx, iTopoFileInIdx, iTopoOutIdx;
            lock (m_Lock)
            {
                // Start by clearing all info
                m_iTsInTopoIdxOffset = 0;
                m_iNumTsIn = 0;
                m_iTsFileInTopoIdxOffset = 0;
                m_iNumTsFileIn = 0;
                m_iTsOutTopoIdxOffset = 0;
                m_iNumTsOut = 0;
                m_gTopoInIdx2LogTsIdDescrMapping.Clear();
                m_gTopoOutIdx2LogTsIdDescrMapping.Clear();
                m_gLogTsId2TopoIdxMapping.Clear();
                
                try
                {
                    GetNumPortsFromMapping(gLogTsIdPortMapping, ref m_iNumTsIn, ref m_iNumTsFileIn,
                        ref m_iNumTsOut);

                    // Check if adapter ports are available
                    CheckPortAvailability(gLogTsIdPortMapping);

                    // Determine the set of registry settings which is used to configure 
                    // the IO-topology
                    string strTopologyName = "";
                    int iGraphDataMb = 0;
                    DetermineTopology(m_iNumTsIn, m_iNumTsFileIn, m_iNumTsOut, ref strTopologyName,
                        ref iGraphDataMb, ref m_iTsInTopoIdxOffset, ref m_iTsFileInTopoIdxOffset,
                        ref m_iTsOutTopoIdxOffset);
                    // Check if topology was found
                    if (strTopologyName.Equals(""))
                    {
                        throw new RemuxException("Unsupported combination of IoPorts,"
                                                 + " Number Inputs: " + m_iNumTsIn
                                                 + " Number File-players: " + m_iNumTsFileIn
                                                 + " Number Outputs: " + m_iNumTsOut);
                    }

                    // Fill port-offsets read when selecting Topology
                    iTopoInIdx = m_iTsInTopoIdxOffset;
                    iTopoFileInIdx = m_iTsFileInTopoIdxOffset;
                    iTopoOutIdx = m_iTsOutTopoIdxOffset;
                    for (int iIdx = 0; gLogTsIdPortMapping != null && iIdx < gLogTsIdPortMapping.Length; ++iIdx)
                    {
                        LogTsIdType logTsId = gLogTsIdPortMapping[iIdx].LogTsId;
                        var iResult = 0;
                        // Check if logTsId was already defined
                        if (m_gLogTsId2TopoIdxMapping.TryGetValue(logTsId.m_LogTsId, out iResult))
                            throw new RemuxException("LogTsId already defined");
                        // Fill mappings 
                        if ((gLogTsIdPortMapping[iIdx].IoPort.GetType() == typeof(TsFilePortType))
                            && gLogTsIdPortMapping[iIdx].IoPort.IsInput)
                        {
                            // Store index of LogTsId
                            m_gLogTsId2TopoIdxMapping[gLogTsIdPortMapping[iIdx].LogTsId.m_LogTsId] =
                                iTopoFileInIdx;
                            // Store LogTsIdDesr for topo input idx 
                            m_gTopoInIdx2LogTsIdDescrMapping[iTopoFileInIdx] =
                                gLogTsIdPortMapping[iIdx];

                            // Increment topo input idx
                            ++iTopoFileInIdx;
                        }
                        else if (gLogTsIdPortMapping[iIdx].IoPort.IsInput)
                        {
                            // Store index of LogTsId
                            m_gLogTsId2TopoIdxMapping[gLogTsIdPortMapping[iIdx].LogTsId.m_LogTsId] =
                                iTopoInIdx;
                            // Store LogTsIdDesr for topo input idx 
                            m_gTopoInIdx2LogTsIdDescrMapping[iTopoInIdx] =
                                gLogTsIdPortMapping[iIdx];

                            // Increment topo input idx
                            ++iTopoInIdx;
                        }
                        else if (gLogTsIdPortMapping[iIdx].IoPort.IsOutput)
                        {
                            // Store index of LogTsId   
                            m_gLogTsId2TopoIdxMapping[gLogTsIdPortMapping[iIdx].LogTsId.m_LogTsId] =
                                iTopoOutIdx;
                            // Store LogTsIdDesr for topo output idx
                            m_gTopoOutIdx2LogTsIdDescrMapping[iTopoOutIdx] =
                                gLogTsIdPortMapping[iIdx];

                            // Increment topo output idx
                            ++iTopoOutIdx;
                        }
                        else
                            throw new RemuxException("Invalid port type");
                    }

                    // Also set the registry info
                    SetRegistryInfo(m_iNumTsIn, m_iNumTsFileIn, m_iNumTsOut, strTopologyName,
                        iGraphDataMb);
                }
                catch (Exception ex)
                {
                    // Clear info so its consistent
                    m_iTsInTopoIdxOffset = 0;
                    m_iNumTsIn = 0;
                    m_iTsFileInTopoIdxOffset = 0;
                    m_iNumTsFileIn = 0;
                    m_iTsOutTopoIdxOffset = 0;
                    m_iNumTsOut = 0;
                    m_gTopoInIdx2LogTsIdDescrMapping.Clear();
                    m_gTopoOutIdx2LogTsIdDescrMapping.Clear();
                    m_gLogTsId2TopoIdxMapping.Clear();
                    throw new RemuxException(ex.Message);
                }
            }
        }
        
        /// <summary>
        /// Determine if the specified LogTsIdPort mapping has the same ports as the one set through
        /// SetLogTsIdPortMapping()
        /// </summary>
        /// <remarks>
        /// This function is used to avoid changing the topology when we reconfigure the remux
        /// but the ports do not change.
        /// </remarks>
        /// <param name="gLogTsIdPortMapping">Input: LogTsIDPortMapping </param>
        /// <param name="samePorts">Output: Whether they're the same </param>
        public void CompareLogTsIdPortMapping(LogTsIdDescrType[] gLogTsIdPortMapping, ref bool samePorts)
        {
            // Be conservative by default, assume nothing is the same
            samePorts = false;

            int iTopoInIdx, iTopoFileInIdx, iTopoOutIdx;

            System.Collections.Generic.Dictionary<int, LogTsIdDescrType> tsInIoMapping = new System.Collections.Generic.Dictionary<int, LogTsIdDescrType>();
            System.Collections.Generic.Dictionary<int, LogTsIdDescrType> tsOutIoMapping = new System.Collections.Generic.Dictionary<int, LogTsIdDescrType>();

            lock (m_Lock)
            try
            {
                // Fill a dict with the mapping of port-offsets read when selecting Topology
                iTopoInIdx = m_iTsInTopoIdxOffset;
                iTopoFileInIdx = m_iTsFileInTopoIdxOffset;
                iTopoOutIdx = m_iTsOutTopoIdxOffset;
                for (int iIdx = 0; gLogTsIdPortMapping != null && iIdx < gLogTsIdPortMapping.Length; ++iIdx)
                {
                    // Fill dicts of mappings 
                    if ((gLogTsIdPortMapping[iIdx].IoPort.GetType() == typeof(TsFilePortType))
                        && gLogTsIdPortMapping[iIdx].IoPort.IsInput)
                    {
                        // Store in dict for InIo
                        tsInIoMapping[iTopoFileInIdx] = gLogTsIdPortMapping[iIdx];

                        // Increment topo TsuFilePlayer input idx
                        ++iTopoFileInIdx;
                    }
                    else if (gLogTsIdPortMapping[iIdx].IoPort.IsInput)
                    {
                        // Store in mapping for TsIn
                        tsInIoMapping[iTopoInIdx] = gLogTsIdPortMapping[iIdx];

                        // Increment topo TsIn idx
                        ++iTopoInIdx;
                    }
                    else if (gLogTsIdPortMapping[iIdx].IoPort.IsOutput)
                    {
                        // Store for OutIo
                        tsOutIoMapping[iTopoOutIdx] = gLogTsIdPortMapping[iIdx];

                        // Increment topo output idx
                        ++iTopoOutIdx;
                    }
                    else
                        throw new RemuxException("Invalid port type");
                }

                // compare the dicts built from input with current config
                if (CompareIoPortMapping(tsInIoMapping, m_gTopoInIdx2LogTsIdDescrMapping)
                    && CompareIoPortMapping(tsOutIoMapping, m_gTopoOutIdx2LogTsIdDescrMapping))
                    samePorts = true;
            }
            catch (Exception)
            {
                samePorts = false;
            }
        }


        /// <summary>
        /// Compare two IO-config mappings
        /// </summary>
        private bool CompareIoPortMapping(System.Collections.Generic.Dictionary<int, LogTsIdDescrType> tsIdMapping1, 
            System.Collections.Generic.Dictionary<int, LogTsIdDescrType> tsIdMapping2)
        {
            // check if both have same size
            if (tsIdMapping1.Count != tsIdMapping2.Count)
                return false;

            // Inspect each logTsIdDescr and compare
            foreach(var idxPort1 in tsIdMapping1)
            {
                LogTsIdDescrType tsIdPort1 = idxPort1.Value;
                LogTsIdDescrType tsIdPort2;
                if (tsIdMapping2.TryGetValue(idxPort1.Key, out tsIdPort2))
                {
                    if (!CompareIoPort(tsIdPort1, tsIdPort2))
                        return false;
                }
                else
                    return false;
            }
            return true; // Successfully checked all elements    
        }

        private bool CompareIoPort(LogTsIdDescrType tsIdDescr1, LogTsIdDescrType tsIdDescr2)
        {
            // compare IO-port-type first
            if(tsIdDescr1.IoPort.IoItf != tsIdDescr2.IoPort.IoItf)
                return false;
         
            // Then the LOG_TSID
            if(tsIdDescr1.LogTsId != tsIdDescr2.LogTsId)
                return false;

            // Compare port info: port type, type number, relDvcNr, ipAddress, portNr
            Type t1, t2= null;
            t1 = null;
            int i1, i2, d1, d2, p1, p2;
            IpAddressType ip1, ip2 = default(IpAddressType);
            i1 = d1 = p1 = i2 = d2 = p2 = 0;
            ip1 = default(IpAddressType);
            // Get port info
            GetPortInfo(tsIdDescr1, ref t1, ref i1, ref d1, ref ip1, ref p1);
            GetPortInfo(tsIdDescr2, ref t2, ref i2, ref d2, ref ip2, ref p2);

            if ((t1 == t2) && (i1 == i2) && (d1 == d2)
                && (ip1 == ip2) && (p1 == p2))
                return true;  
            return false;
        }


        /// <summary>
        /// Determine if selected adapter type and ioConfig are supported and compute the
        /// corresponding number of input, file-input and output IO-ports for the ioConfig.
        /// </summary>
        /// <param name="gLogTsIdPortMapping">IO configuration settings.</param>
        /// <param name="numTsInPorts">[Out] Number of input IO-ports for the selected IOs.</param>
        /// <param name="numTsFileInPorts">[Out] Number of file input IO-ports for the selected IOs.</param>
        /// <param name="numTsOutPorts">[Out] Number of output IO-ports for the IO-config</param>
        private void GetNumPortsFromMapping(LogTsIdDescrType[] gLogTsIdPortMapping,
                                            ref int numTsInPorts, ref int numTsFileInPorts,
                                            ref int numTsOutPorts)
        {
            lock (m_Lock)
            {
                numTsInPorts = 0;
                numTsFileInPorts = 0;
                numTsOutPorts = 0;

                // Count the ports per type
                for (int iIdx = 0; gLogTsIdPortMapping != null && iIdx < gLogTsIdPortMapping.Length; ++iIdx)
                {
                    // All ports
                    if ((gLogTsIdPortMapping[iIdx].IoPort.GetType() == typeof(TsFilePortType))
                        && gLogTsIdPortMapping[iIdx].IoPort.IsInput)
                        ++numTsFileInPorts;
                    else if (gLogTsIdPortMapping[iIdx].IoPort.IsInput)
                        ++numTsInPorts;
                    else if (gLogTsIdPortMapping[iIdx].IoPort.IsOutput)
                        ++numTsOutPorts;
                    else
                        throw new RemuxException("Invalid port type");
                }
            }
        }

        /// <summary>
        /// Check if the specified port-config and io-cofig are supported.
        /// </summary>
        /// <param name="gLogTsIdPortMapping">Port configuration settings.</param>
        private void CheckPortAvailability(LogTsIdDescrType[] gLogTsIdPortMapping)
        {
            int iTypeNumber = 0, iRelDvcNr = 0, iPortNr = 0;
            IpAddressType ipAddress;
            Type type = null;
            int iIdx;
            IoPortType ioPort;
            bool bNw = false;
            
            // Determine if there are network ports
            iIdx = 0;
            if (gLogTsIdPortMapping != null)
            {
                while ((iIdx < gLogTsIdPortMapping.Length) && !bNw)
                {
                    bNw = (gLogTsIdPortMapping[iIdx].IoPort.GetType() == typeof(TsNwPortType));
                    ++iIdx;
                }
            }

            // Get the available ports  
            CTsPort[] availableIoPorts;
            availableIoPorts = GetAvailableIoPorts(bNw);

            if (gLogTsIdPortMapping == null)
                return;

            // Loop through TS_port mapping and try to allocate ports
            for (int iOffset = 0; iOffset < gLogTsIdPortMapping.Length; ++iOffset)
            {
                int numAllocatedPorts = 0;
                ipAddress = default(IpAddressType);
                type = null;
                GetPortInfo(gLogTsIdPortMapping[iOffset], ref type, ref iTypeNumber, ref iRelDvcNr,
                            ref ipAddress, ref iPortNr);
                ioPort = gLogTsIdPortMapping[iOffset].IoPort;

                // Select port; It is important to discern between network or local
                // has it is different how the port accesses the IO library
                if (type != typeof(TsFilePortType))
                {
                    if (type == typeof(TsHwPortType))
                    {
                        AllocatePort(availableIoPorts, iTypeNumber, iRelDvcNr, iPortNr, ioPort.IoItf,
                                    ref numAllocatedPorts);
                    }
                    else
                    {
                        AllocatePort(availableIoPorts, iTypeNumber, ipAddress, iPortNr, ioPort.IoItf,
                            ref numAllocatedPorts);
                    }

                    // Checked if port was found
                    if (numAllocatedPorts == 0)
                    {
                        if (iRelDvcNr >= 0)
                            throw new RemuxException("Port not found,"
                                                        + " Type: " + iTypeNumber
                                                        + " RelDvcNr: " + iRelDvcNr
                                                        + " PortNr: " + iPortNr
                                                        + " Interface: " + ioPort.IoItf);
                        else
                            throw new RemuxException("Port not found,"
                                                        + " Type: " + iTypeNumber
                                                        + " IP: " + ipAddress
                                                        + " PortNr: " + iPortNr
                                                        + " Interface: " + ioPort.IoItf);
                    }

                    // Check if port was already in use
                    if (numAllocatedPorts > 1
                        && ioPort.IoItf != IoItfType.TsIpIn
                        && ioPort.IoItf != IoItfType.TsIpOut)
                    {
                        throw new RemuxException("Port already in use,"
                                                 + " Type: " + iTypeNumber
                                                 + " RelDvcNr: " + iRelDvcNr
                                                 + " PortNr: " + iPortNr);
                    }

                    // Initialize the IO port
                    if (type == typeof(TsHwPortType))
                    {
                        InitializePort(iTypeNumber, iRelDvcNr, iPortNr, ioPort.IsInput,
                            ioPort.IoItf);
                    }
                    else if (type == typeof(TsNwPortType))
                    {
                        InitializePort(ipAddress, iPortNr, ioPort.IsInput, ioPort.IoItf);
                    }
                }
            }
        }

        /// <summary>
        /// Update the registry for reloading after reboot.
        /// </summary>
        /// <param name="numTsIn">Number of input ports</param>
        /// <param name="numTsFileIn">Number of file input ports </param>
        /// <param name="numTsOut">Number of output ports used</param>
        /// <param name="topologyName">Model of the selected topology</param>
        /// <param name="graphDataMB">Max size of graph data</param>
        private void SetRegistryInfo(int numTsIn, int numTsFileIn, int numTsOut,
                                     string topologyName, int graphDataMB)
        {
            // Reset registry information
            Module1.ClearIoLocations();

            // Update topology and port counts in registry
            Module1.SaveRemuxPlayerConfig(numTsIn, numTsFileIn, numTsOut, topologyName);

            int iIdx;

            // Fill registry with TS-input ports
            iIdx = 0;
            if (iIdx < numTsIn)
            {
                do
                {
                    Type type = null;
                    int iTypeNumber = 0, iRelDvcNr = 0, iPortNr = 0;
                    IpAddressType ipAddress = default(IpAddressType);
                    // Read port info
                    LogTsIdDescrType portDescr = m_gTopoInIdx2LogTsIdDescrMapping[iIdx];
                    GetPortInfo(portDescr, ref type, ref iTypeNumber, ref iRelDvcNr,
                        ref ipAddress, ref iPortNr);

                    // Store port info
                    Module1.SetTsInLocation(iIdx, type, iTypeNumber,
                        iRelDvcNr, ipAddress, iPortNr);

                    // Next port
                    ++iIdx;
                } while (iIdx < numTsIn);
            }

            // Fill registry with TS-output ports
            iIdx = 0;
            if (iIdx < numTsOut)
            {
                do
                {
                    Type type = null;
                    int iTypeNumber = 0, iRelDvcNr = 0, iPortNr = 0;
                    IpAddressType ipAddress = default(IpAddressType);
                    // Read port info
                    LogTsIdDescrType portDescr = m_gTopoOutIdx2LogTsIdDescrMapping[iIdx];
                    GetPortInfo(portDescr, ref type, ref iTypeNumber, ref iRelDvcNr,
                            ref ipAddress, ref iPortNr);

                    // Store port info
                    Module1.SetTsOutLocation(iIdx, type, iTypeNumber,
                        iRelDvcNr, ipAddress, iPortNr);

                    // Next port
                    ++iIdx;
                } while (iIdx < numTsOut);
            }

            // Write graph data size
            Module1.SetGraphDataMemory(graphDataMB);
        }


        /// <summary>
        /// Get the number of IOs for each type specified in the mapping.
        /// </summary>
        /// <param name="numTsIn">[Out] Number of TS input IOs </param>
        /// <param name="numTsFileIn">[Out] Number of TS file input IOs </param>
        /// <param name="numTsOut">[Out] Number of TS output IOs</param>
        public void GetConfig(ref int numTsIn, ref int numTsFileIn, ref int numTsOut)
        {
            numTsIn = m_iNumTsIn;
            numTsFileIn = m_iNumTsFileIn;
            numTsOut = m_iNumTsOut;
        }

        public int LogTsId2TopoIdx(LogTsIdType LogTsId)
        {
            lock (m_Lock)
            {
                int iTopoIdx = -1;
                if (!m_gLogTsId2TopoIdxMapping.TryGetValue(LogTsId.m_LogTsId, out iTopoIdx))
                    throw new RemuxException("Invalid LogTsId");
                return iTopoIdx;
            }
        }

        /// <summary>
        /// Compute topology index of an input-port
        /// </summary>
        /// <param name="iIdx">[In] Index of input port</param>
        /// <returns>Topology index </returns>
        public int InIdx2TopoInIdx(int iIdx)
        {
            return (m_iTsInTopoIdxOffset + iIdx);
        }
        /// <summary>
        /// Returns LogTsId from input port topology index.
        /// </summary>
        public LogTsIdType TopoInIdx2LogTsId(int iTopoIdx)
        {
            lock (m_Lock)
            {
                LogTsIdDescrType logTsIdDescr;
                if (!m_gTopoInIdx2LogTsIdDescrMapping.TryGetValue(iTopoIdx, out logTsIdDescr))
                    return LogTsIdType.Undefined;
                else
                    return logTsIdDescr.LogTsId;
            }
        }

        /// <summary>
        /// Return description name of an input port from its topology index.
        /// </summary>
        /// <param name="iTopoIdx">[In] Topology index of input port</param>
        /// <returns> Description name of port</returns>
        public string TopoInIdx2DescrName(int iTopoIdx)
        {
            lock (m_Lock)
            {
                LogTsIdDescrType logTsIdDescr;
                if (!m_gTopoInIdx2LogTsIdDescrMapping.TryGetValue(iTopoIdx, out logTsIdDescr))
                    return "";
                else
                    return logTsIdDescr.DescrName;
            }
        }
        /// <summary>
        /// Return interface type of an input port from its topology index.
        /// </summary>
        /// <param name="iTopoIdx">[In] Topology index of input port</param>
        /// <returns> Interface type of port</returns>
        public IoItfType TopoInIdx2IoItfType(int iTopoIdx)
        {
            lock (m_Lock)
            {
                LogTsIdDescrType logTsIdDescr;
                if (!m_gTopoInIdx2LogTsIdDescrMapping.TryGetValue(iTopoIdx, out logTsIdDescr))
                    return default(IoItfType);
                else
                    return logTsIdDescr.IoPort.IoItf;
            }
        }

        /// <summary>
        /// Compute topology index of an output-port
        /// </summary>
        /// <param name="iIdx">[In] Index of output port</param>
        /// <returns> Topology index </returns>
        public int OutIdx2TopoOutIdx(int iIdx)
        {
            return m_iTsOutTopoIdxOffset + iIdx;
        }

        /// <summary>
        /// Returns LogTsId from output port topology index.
        /// </summary>
        public LogTsIdType TopoOutIdx2LogTsId(int iTopoIdx)
        {
            lock (m_Lock)
            {
                LogTsIdDescrType logTsIdDescr;
                if (!m_gTopoOutIdx2LogTsIdDescrMapping.TryGetValue(iTopoIdx, out logTsIdDescr))
                    return LogTsIdType.Undefined;
                else
                    return logTsIdDescr.LogTsId;
            }
        }

        /// <summary>
        /// Return name of an output port from its topology index.
        /// </summary>
        /// <param name="iTopoIdx">[In] Topology index of output port</param>
        /// <returns> Name of port</returns>
        public string TopoOutIdx2DescrName(int iTopoIdx)
        {
            lock (m_Lock)
            {
                LogTsIdDescrType logTsIdDescr;
                if (!m_gTopoOutIdx2LogTsIdDescrMapping.TryGetValue(iTopoIdx, out logTsIdDescr))
                    return "";
                else
                    return logTsIdDescr.DescrName;
            }
        }
        /// <summary>
        /// Return interface type of an output port from its topology index.
        /// </summary>
        /// <param name="iTopoIdx">[In] Topology index of output port</param>
        /// <returns> Interface type of port</returns>
        public IoItfType TopoOutIdx2IoItfType(int iTopoIdx)
        {
            lock (m_Lock)
            {
                LogTsIdDescrType logTsIdDescr;
                if (!m_gTopoOutIdx2LogTsIdDescrMapping.TryGetValue(iTopoIdx, out logTsIdDescr))
                    return default(IoItfType);
                else
                    return logTsIdDescr.IoPort.IoItf;
            }
        }


        /// <summary>
        /// Compute topology index of an input-port
        /// </summary>
        /// <param name="iIdx">[In] Index of input port</param>
        /// <returns>Topology index </returns>
        public int FileInIdx2TopoInIdx(int iIdx)
        {
            return (m_iTsFileInTopoIdxOffset + iIdx);
        }

        /// <summary>
        /// Allocate ports in dictionary with specific adapter ID (tuner/modulator/demodulator).
        /// The in-mapping of port-info must already be translated to explicit adapter numbers!
        /// </summary>
        /// <param name="availableIoPorts">[In, Out]: On input: available ports,
        ///                                          on output: ports which have been allocated</param>
        /// <param name="adapterType">[In]: Type of adapter to search</param>
        /// <param name="relDvcNr">[In]: Device number</param>
        /// <param name="portNr">[In]: Port number</param>
        /// <param name="itf">Port interface</param>
        /// <param name="numAllocated">[Out]: Number of times the port is in use. </param>
        private void AllocatePort(CTsPort[] availableIoPorts, int adapterType, int relDvcNr,
                                  int portNr, IoItfType itf, ref int numAllocated)
        {
            numAllocated = 0;

            int iIdx = 0;
            int numPorts = availableIoPorts.Length;
            if (0 < numPorts)
            {
                CTsPort curPort;
                do
                {
                    // Get port info
                    curPort = availableIoPorts[iIdx];
                    if ((curPort.m_iTypeNumber == adapterType) && (curPort.m_iRelDvcNr == relDvcNr)
                        && (curPort.m_iPortNr == portNr))
                        break;
                    ++iIdx;
                } while (iIdx < numPorts);

                // Set output parameters
                if (iIdx < numPorts && CheckItfType(availableIoPorts[iIdx], itf))
                {
                    ++availableIoPorts[iIdx].m_iNumUsed;
                    numAllocated = availableIoPorts[iIdx].m_iNumUsed;
                }
            }
        }


        private void AllocatePort(CTsPort[] availableIoPorts, int adapterType,
                                  IpAddressType ipAddress, int portNr, IoItfType itf, ref int numAllocated)
        {
            numAllocated = 0;

            int iIdx = 0;
            int numPorts = availableIoPorts.Length;
            IpAddressType noIp = new IpAddressType((byte)0, (byte)0, (byte)0, (byte)0);
            if (0 < numPorts)
            {
                CTsPort curPort;
                do
                {
                    // Get port info
                    curPort = availableIoPorts[iIdx];
                    if ((curPort.m_iTypeNumber == adapterType)
                        && ((curPort.m_IpAddress == ipAddress)||( noIp == ipAddress))
                        && (availableIoPorts[iIdx].m_iPortNr == portNr))
                        break;
                    ++iIdx;
                } while (iIdx < numPorts);

                // Set output parameters
                if (iIdx < numPorts && CheckItfType(availableIoPorts[iIdx], itf))
                {
                    ++availableIoPorts[iIdx].m_iNumUsed;
                    numAllocated = availableIoPorts[iIdx].m_iNumUsed;
                }
            }
        }


        /// <summary>
        /// Convert an IoItfType to the corresponding ConfigType.
        /// </summary>
        /// <param name="itf">Input port interface type</param>
        /// <returns>ConfigType</returns>
        private int IoItf2IoConfig(IoItfType itf)
        {
            // Map input type to output type
            switch (itf)
            {
                case IoItfType.AsiIn:
                case IoItfType.AsiOut:
                case IoItfType.SpiIn:
                case IoItfType.SpiOut:
                    return 34;
                case IoItfType.Dvbc2In:
                case IoItfType.Dvbc2Out:
                case IoItfType.Dvbt2In:
                case IoItfType.Dvbt2Out:
                case IoItfType.Dvbs2In:
                case IoItfType.Dvbs2Out:
                case IoItfType.Dvbs2XOut:
                case IoItfType.QambIn:
                case IoItfType.QambOut:
                case IoItfType.QamcIn:
                case IoItfType.QamcOut:
                case IoItfType.IsdbtOut:
                case IoItfType.DvbtIn:
                case IoItfType.DvbtOut:
                case IoItfType.DvbhOut:
                case IoItfType.DvbsIn:
                case IoItfType.DvbsOut:
                case IoItfType.DvbcIn:
                case IoItfType.DvbcOut:
                case IoItfType.AtscIn:
                case IoItfType.AtscOut:
                case IoItfType.DmbthOut:
                case IoItfType.AdtbtOut:
                case IoItfType.IsdbsOut:
                    return 43;
                case IoItfType.TsIpIn:
                case IoItfType.TsIpOut:
                    return 42;
                default:
                    break;
            }
            throw new RemuxException("Internal error, interface type missing");
        }


        /// <summary>
        /// Select a TS-IO topology for a specific IO-port config
        /// </summary>
        /// <param name="numTsIn"> Number of inputs.</param>
        /// <param name="numTsFileIn">Number of file inputs</param>
        /// <param name="numTsOut">Number of outputs</param>
        /// <param name="topologyName">[Out]Determined Topology name</param>
        /// <param name="graphDataMemMB"> Maximal size of graph data</param>
        /// <param name="inIdxOffset"> Offset of the first input port in the selected topology</param>
        /// <param name="fileInIdxOffset">Offset of the first file input port in the selected topology</param>
        /// <param name="outIdxOffset">Offset of the first output port in the selected topology</param>
        private void DetermineTopology(int numTsIn, int numTsFileIn, int numTsOut,
                                       ref string topologyName, ref int graphDataMemMB,
                                       ref int inIdxOffset, ref int fileInIdxOffset,
                                       ref int outIdxOffset)
        {
            // Enough memory for all topologies
            graphDataMemMB = 180;

            #region Topologies where all inputs are RT-inputs

            // # Inputs <= 8
            if ((numTsIn <= 8) && (numTsFileIn == 0) && (numTsOut <= 4))
            {
                if (numTsOut == 1)
                {
                    topologyName = "ToRemuxPlayer8_0in1out00";
                    inIdxOffset = 0;
                    fileInIdxOffset = 8;
                    outIdxOffset = 0;
                }
                else if (numTsOut == 2)
                {
                    topologyName = "ToRemuxPlayer8_0in2out00";
                    inIdxOffset = 0;
                    fileInIdxOffset = 8;
                    outIdxOffset = 0;
                }
                else if (numTsOut <= 4)
                {
                    topologyName = "ToRemuxPlayer8_0in4out00";
                    inIdxOffset = 0;
                    fileInIdxOffset = 8;
                    outIdxOffset = 0;
                }
            }
            else if (numTsIn <= 4 && numTsFileIn <= 2 && numTsOut <= 4)
            {
                if (numTsOut == 1)
                {
                    topologyName = "ToRemuxPlayer4_2in1out00";
                    inIdxOffset = 0;
                    fileInIdxOffset = 4;
                    outIdxOffset = 0;
                }
                else if (numTsOut == 2)
                {
                    topologyName = "ToRemuxPlayer4_2in2out00";
                    inIdxOffset = 0;
                    fileInIdxOffset = 4;
                    outIdxOffset = 0;
                }
                else if (numTsOut <= 4)
                {
                    topologyName = "ToRemuxPlayer4_2in4out00";
                    inIdxOffset = 0;
                    fileInIdxOffset = 4;
                    outIdxOffset = 0;
                }
            }
            else if (numTsIn == 0 && numTsFileIn <= 4 && numTsOut <= 4)
            {
                topologyName = "ToRemuxPlayer4_4in4out00";
                inIdxOffset = 0;
                fileInIdxOffset = 4;
                outIdxOffset = 0;
            }

            #endregion

            #region Other topologies

            // All of 'em
            else if (numTsIn <= 16 && numTsFileIn <= 8 && numTsOut <= 4)
            {
                topologyName = "ToRemuxPlayer16_8in4out00";
                graphDataMemMB = 280;
                inIdxOffset = 0;
                fileInIdxOffset = 16;
                outIdxOffset = 0;
            }
            else if (numTsIn <= 8 && numTsFileIn <= 16 && numTsOut <= 4)
            {
                topologyName = "ToRemuxPlayer8_16in4out00";
                graphDataMemMB = 280;
                inIdxOffset = 0;
                fileInIdxOffset = 8;
                outIdxOffset = 0;
            }
            else if (numTsIn <= 16 && numTsFileIn <= 4 && numTsOut <= 8)
            {
                topologyName = "ToRemuxPlayer16_4in8out00";
                graphDataMemMB = 280;
                inIdxOffset = 0;
                fileInIdxOffset = 16;
                outIdxOffset = 0;
            }
            else
            {
                // Topologies with large amount of ouputs
                // # Inputs <= 4; no file inputs
                if (numTsIn <= 4 && numTsFileIn == 0 && numTsOut <= 64)
                {
                    if (numTsOut <= 32)
                    {
                        topologyName = "ToRemuxPlayer4_0in32out00";
                        graphDataMemMB = 280;
                        inIdxOffset = 0;
                        fileInIdxOffset = 0;
                        outIdxOffset = 0;
                    }
                    else if (numTsOut <= 48)
                    {
                        topologyName = "ToRemuxPlayer4_0in48out00";
                        graphDataMemMB = 280;
                        inIdxOffset = 0;
                        fileInIdxOffset = 0;
                        outIdxOffset = 0;
                    }
                    else if (numTsOut <= 64)
                    {
                        topologyName = "ToRemuxPlayer4_0in64out00";
                        graphDataMemMB = 280;
                        inIdxOffset = 0;
                        fileInIdxOffset = 0;
                        outIdxOffset = 0;
                    }
                }
                else if (numTsIn <= 8 && numTsFileIn <= 32 && numTsOut <= 2)
                {
                    topologyName = "ToRemuxPlayer8_32in2out00";
                    graphDataMemMB = 280;
                    inIdxOffset = 0;
                    fileInIdxOffset = 8;
                    outIdxOffset = 0;
                }
                else if (numTsIn <= 32 && numTsFileIn <= 16 && numTsOut <= 2)
                {
                    topologyName = "ToRemuxPlayer32_16in2out00";
                    graphDataMemMB = 280;
                    inIdxOffset = 0;
                    fileInIdxOffset = 32;
                    outIdxOffset = 0;
                }
                else if (numTsIn <= 24 && numTsFileIn == 0 && numTsOut <= 8)
                {
                    topologyName = "ToRemuxPlayer24_0in8out00";
                    graphDataMemMB = 280;
                    inIdxOffset = 0;
                    fileInIdxOffset = 0;
                    outIdxOffset = 0;
                }
                else if (numTsIn <= 48 && numTsFileIn <= 12 && numTsOut <= 1)
                {
                    topologyName = "ToRemuxPlayer48_12in1out00";
                    graphDataMemMB = 280;
                    inIdxOffset = 0;
                    fileInIdxOffset = 48;
                    outIdxOffset = 0;
                }
                else if (numTsIn <= 64 && numTsFileIn <= 8 && numTsOut <= 1)
                {
                    topologyName = "ToRemuxPlayer64_8in1out00";
                    graphDataMemMB = 280;
                    inIdxOffset = 0;
                    fileInIdxOffset = 64;
                    outIdxOffset = 0;
                }
                else
                {
                    // Failure do nothing
                    topologyName = "";
                    inIdxOffset = 0;
                    fileInIdxOffset = 0;
                    outIdxOffset = 0;
                }
            }
            #endregion
        }

        #endregion
    }

}
