/*
 * Reads Log_TS_ID mapping entries out of a parsed remux XML configuration and turns each one into
 * a LogTsIdDescrType holding a log TS id, an I/O port and a description name.
 * GetLogTsIdIoPortMappings walks the mapping elements, and GetIoPort resolves each port by
 * descending through InPort or OutPort, then the interface element such as ASI or DVBT, then an
 * adapter element. Every lookup takes the first matching child element in a fixed order of checks.
 * Unknown elements and null nodes raise ConfigReaderException. A single static logger is shared
 * across the class, so one of the constructors must run before SetLogLevel is called.
 */
using GarleRio.Mux.CommonTypes;
using Logger;
using RemuxConfigDataTypes;
using System;
using System.Xml;

namespace RemuxConfigReader
{
    /// <summary>
    /// Provides methods to read remux-config.xml
    /// </summary>
    internal partial class CXmlLogTsIds
    {
        #region Private Fields

        // DTA-107S2 adapter type
        private const int dta107S2 = 1000000107;

        /// <summary>
        /// Static, so every instance and every static method shares one logger. Each constructor
        /// call replaces it, and the most recently built instance decides the logging setup for all
        /// callers.
        /// </summary>
        static CLogging m_gLogging;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the shared logger with the given event and debug handlers and log level. It
        /// overwrites whatever logger an earlier instance installed.
        /// </summary>
        public CXmlLogTsIds(LogHandlerType gEventLogHandler,
                            LogHandlerType gDebugLogHandler,
                            int iLogLevel)
        {
            // Assigning to the static field makes this logger apply to the whole class, not only
            // to this instance.
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        /// <summary>
        /// Installs a logger built by the parameterless CLogging constructor, again replacing any
        /// logger set by an earlier instance.
        /// </summary>
        public CXmlLogTsIds()
        {
            m_gLogging = new CLogging();
        }

        #endregion

        /// <summary>
        /// Changes the level on the shared logger. It needs an instance to have been constructed
        /// first, because the field is only assigned in the constructors.
        /// </summary>
        public static void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
        }

        /// <summary>
        /// Retrieve Log_TS_ID to Input Port mapping from remux-config.xml file
        /// </summary>
        /// <param name="parentNode">XML Node Representing the 'system' element</param>
        /// <returns>List of LogTsIdDescrType or null (or empty) if information not present in XML file</returns>
        public static LogTsIdDescrType[] GetLogTsIdIoPortMappings(XmlNode parentNode)
        {
            // A missing 'system' node means there is no configuration, so null is returned and
            // nothing is thrown.
            if (parentNode == null)
            {
                return null;
            }

            // Locate LogTsIdIoPortMappings
            XmlNode gNode = parentNode.SelectSingleNode("LogTsIdIoPortMappings");
            // An absent LogTsIdIoPortMappings container is treated like a missing parent: the
            // result is null, not an empty array.
            if (gNode == null)
            {
                return null;
            }

            // A relative name selects only direct children of the container. If the container
            // exists but holds no mapping elements, the method returns an empty array, which is
            // different from the null cases above.
            XmlNodeList nodeList = gNode.SelectNodes("LogTsIdIoPortMapping");
            // The array is sized to the node count up front, so entry i always corresponds to the
            // i-th mapping element in document order.
            LogTsIdDescrType[] logTsIdDescrs = new LogTsIdDescrType[nodeList.Count];
            for (int i = 0; i < nodeList.Count; i++)
            {
                // The id, the port and the name are each read from the same mapping element. A
                // malformed port makes GetIoPort throw, and that aborts the whole call without
                // returning a partial array.
                LogTsIdType logTsId = CXmlAttributes.GetLogTsIdAttr(nodeList[i]);
                // GetIoPort expects exactly one InPort or OutPort child under the mapping element
                // and throws if neither exists.
                IoPortType ioPort = GetIoPort(nodeList[i]);
                string descrName = CXmlAttributes.GetDescrNameAttr(nodeList[i]);
                // Each descriptor bundles the three values read above, so one LogTsIdDescrType is
                // produced per mapping element.
                logTsIdDescrs[i] = new LogTsIdDescrType(logTsId, ioPort, descrName);
            }

            return logTsIdDescrs;
        }

        
        /// <summary>
        /// Returns a string representation of the specified IoItfType; e.g. 'ASI', 'DVBC, 'DVBT', etc.
        /// </summary>
        private static string GetItfName(IoItfType ioItf)
        {

            string itfName;
            // Input and output variants of the same standard share one name. For example, both
            // DvbcIn and DvbcOut yield "DVBC" and both TsIpIn and TsIpOut yield "IP".
            switch (ioItf)
            {
                case IoItfType.AsiIn:
                    itfName = "ASI";
                    break;
                case IoItfType.AsiOut:
                    itfName = "ASI";
                    break;
                case IoItfType.AtscIn:
                    itfName = "ATSC";
                    break;
                case IoItfType.AtscOut:
                    itfName = "ATSC";
                    break;
                case IoItfType.SpiOut:
                    itfName = "SPI";
                    break;
                case IoItfType.DmbthOut:
                    itfName = "DMBTH";
                    break;
                case IoItfType.DvbcIn:
                    itfName = "DVBC";
                    break;
                case IoItfType.DvbcOut:
                    itfName = "DVBC";
                    break;
                case IoItfType.QambIn:
                    itfName = "QAMB";
                    break;
                case IoItfType.QambOut:
                    itfName = "QAMB";
                    break;
                case IoItfType.QamcIn:
                    itfName = "QAMC";
                    break;
                case IoItfType.QamcOut:
                    itfName = "QAMC";
                    break;
                case IoItfType.Dvbc2In:
                    itfName = "DVBC2";
                    break;
                case IoItfType.Dvbc2Out:
                    itfName = "DVBC2";
                    break;
                case IoItfType.DvbhOut:
                    itfName = "DVBH";
                    break;
                case IoItfType.DvbsIn:
                    itfName = "DVBS";
                    break;
                case IoItfType.DvbsOut:
                    itfName = "DVBS";
                    break;
                case IoItfType.Dvbs2In:
                    itfName = "DVBS2";
                    break;
                case IoItfType.Dvbs2Out:
                    itfName = "DVBS2";
                    break;
                case IoItfType.Dvbs2XOut:
                    itfName = "DVBS2X";
                    break;
                case IoItfType.DvbtIn:
                    itfName = "DVBT";
                    break;
                case IoItfType.DvbtOut:
                    itfName = "DVBT";
                    break;
                case IoItfType.Dvbt2In:
                    itfName = "DVBT2";
                    break;
                case IoItfType.Dvbt2Out:
                    itfName = "DVBT2";
                    break;
                // IP interfaces map to "IP" whatever their direction, just as the modulation
                // interfaces do.
                case IoItfType.TsIpOut:
                    itfName = "IP";
                    break;
                case IoItfType.TsIpIn:
                    itfName = "IP";
                    break;
                case IoItfType.IsdbsOut:
                    itfName = "ISDBS";
                    break;
                case IoItfType.IsdbtOut:
                    itfName = "ISDBT";
                    break;                                        
                case IoItfType.AdtbtOut:
                    itfName = "ADTBT";
                    break;
                case IoItfType.AvEncIn:
                    itfName = "AVENC";
                    break;
                // Any interface value without a case above is rejected with a
                // ConfigReaderException instead of returning a default name.
                default:
                    throw new ConfigReaderException("GetItfName() Invalid type");
            }

            return itfName;
        }

        /// <summary>
        /// Returns a string representation of the specified adapter type e.g. 'DTA145', 'DTU215', etc.
        /// </summary>
        private static string GetDvcName(int adapterType, IoItfType ioItf)
        {
            // The adapter family is chosen by numeric range, and the number itself is appended to
            // the prefix. For example, 145 gives "DTA145", 2145 gives "DTA2145" and 215 gives
            // "DTU215".
            if (adapterType >= 100 && adapterType < 200)
            {
                // Only the pairing of type 107 with a DVB-S2 output interface gets the distinct
                // "DTA107S2" name. Type 107 with any other interface falls through to "DTA107".
                if ((adapterType == 107) && (ioItf == IoItfType.Dvbs2Out))
                {
                    return "DTA107S2";
                }
                else
                {
                    return "DTA" + adapterType.ToString();
                }
            }
            else if (adapterType >= 2000 && adapterType < 2200)
            {
                // The 2000–2199 range uses the same "DTA" prefix as the 100–199 range. For
                // example, 2111 yields "DTA2111".
                return "DTA" + adapterType.ToString();
            }
            else if (adapterType >= 3100 && adapterType < 3200)
            {
                // Types from 3100 to 3199 get the "DTE" prefix, so 3137 yields "DTE3137".
                return "DTE" + adapterType.ToString();
            }
            else if (adapterType == 840)
            {
                // The NIC value 840 returns a fixed name with no number appended. It is checked by
                // equality because it falls outside every range tested here.
                return "NIC";
            }
            else if (adapterType >= 200 && adapterType < 400)
            {
                // Types from 200 to 399 get the "DTU" prefix, so 315 yields "DTU315".
                return "DTU" + adapterType.ToString();
            }
            else
            {
                // Every value outside the listed ranges and 840 is rejected, including 0, negative
                // numbers and values of 400 and above other than 840, 2000–2199 and 3100–3199.
                throw new ConfigReaderException("GetDvcName() Invalid adapter type");
            }
        }

        /// <summary>
        /// Selects the In- or OutPort node and invokes the corresponding GetInPort or GetOutPort method.
        /// </summary>
        private static IoPortType GetIoPort(XmlNode gNode)
        {
            // A null mapping node is reported as an error here, while GetLogTsIdIoPortMappings
            // never passes one because it indexes existing nodes.
            if (gNode != null)
            {
                // InPort is checked first, so a mapping element that holds both InPort and OutPort
                // is read as an input port and its OutPort is ignored.
                if (gNode.SelectSingleNode("InPort") != null)
                {
                    return GetInPort(gNode.SelectSingleNode("InPort"));
                }
                else if (gNode.SelectSingleNode("OutPort") != null)
                {
                    return GetOutPort(gNode.SelectSingleNode("OutPort"));
                }
                else
                {
                    // A mapping element with neither port child cannot be described, so reading
                    // stops with an exception.
                    throw new ConfigReaderException("GetIoPort() Invalid Port Type");
                }
            }
            else
            {
                // A null node raises ConfigReaderException instead of returning a default port.
                throw new ConfigReaderException("GetIoPort() Null Node");
            }
        }

        /// <summary>
        /// Selects the appropriate (sub)node which indicates input port type i.e. 'ASI', 'DVBC', etc..
        /// </summary>
        private static IoPortType GetInPort(XmlNode gNode)
        {
            if (gNode != null)
            {
                // Interface elements are tried in a fixed order and the first one present wins.
                // Element names are matched exactly, so a DVBC2 child never satisfies the DVBC
                // test.
                if (gNode.SelectSingleNode("ASI") != null)
                {
                    return GetAsiInPort(gNode.SelectSingleNode("ASI"), IoItfType.AsiIn);
                }
                else if (gNode.SelectSingleNode("ATSC") != null)
                {
                    return GetModInPort(gNode.SelectSingleNode("ATSC"), IoItfType.AtscIn);
                }
                else if (gNode.SelectSingleNode("AVENC") != null)
                {
                    return GetAvEncInPort(gNode.SelectSingleNode("AVENC"), IoItfType.AvEncIn);
                }
                else if (gNode.SelectSingleNode("DVBC") != null)
                {
                    return GetModInPort(gNode.SelectSingleNode("DVBC"), IoItfType.DvbcIn);
                }
                else if (gNode.SelectSingleNode("DVBC2") != null)
                {
                    return GetModInPort(gNode.SelectSingleNode("DVBC2"), IoItfType.Dvbc2In);
                }
                else if (gNode.SelectSingleNode("DVBS") != null)
                {
                    return GetModInPort(gNode.SelectSingleNode("DVBS"), IoItfType.DvbsIn);
                }
                else if (gNode.SelectSingleNode("DVBS2") != null)
                {
                    return GetModInPort(gNode.SelectSingleNode("DVBS2"), IoItfType.Dvbs2In);
                }
                else if (gNode.SelectSingleNode("DVBT") != null)
                {
                    return GetModInPort(gNode.SelectSingleNode("DVBT"), IoItfType.DvbtIn);
                }
                else if (gNode.SelectSingleNode("DVBT2") != null)
                {
                    return GetModInPort(gNode.SelectSingleNode("DVBT2"), IoItfType.Dvbt2In);
                }
                else if (gNode.SelectSingleNode("QAMB") != null)
                {
                    return GetModInPort(gNode.SelectSingleNode("QAMB"), IoItfType.QambIn);
                }
                else if (gNode.SelectSingleNode("QAMC") != null)
                {
                    return GetModInPort(gNode.SelectSingleNode("QAMC"), IoItfType.QamcIn);
                }
                else if (gNode.SelectSingleNode("SPI") != null)
                {
                    // SPI inputs are handed to their own reader with IoItfType.SpiIn.
                    return GetSpiInPort(gNode.SelectSingleNode("SPI"), IoItfType.SpiIn);
                }
                else if (gNode.SelectSingleNode("IP") != null)
                {
                    // IP inputs go to GetIpInPort.
                    return GetIpInPort(gNode.SelectSingleNode("IP"), IoItfType.TsIpIn);
                }
                else if (gNode.SelectSingleNode("File") != null)
                {
                    // File inputs use TsFileIn and their own reader.
                    return GetFileInPort(gNode.SelectSingleNode("File"), IoItfType.TsFileIn);
                }
                else
                {
                    // An InPort whose children match none of the interface names above is
                    // rejected.
                    throw new ConfigReaderException("GetInPort() Invalid Input Port Type");
                }
            }
            else
            {
                throw new ConfigReaderException("GetInPort() Null Node");
            }
        }

        /// <summary>
        /// Selects the appropriate (sub)node which indicates output port type i.e. 'ASI', 'DVBC', etc..
        /// </summary>
        private static IoPortType GetOutPort(XmlNode gNode)
        {
            if (gNode != null)
            {
                // ADTBT is the first output interface checked, so when several interface elements
                // are present it takes precedence over all the others.
                if (gNode.SelectSingleNode("ADTBT") != null)
                {
                    return GetModOutPort(gNode.SelectSingleNode("ADTBT"), IoItfType.AdtbtOut);
                }
                else if (gNode.SelectSingleNode("ASI") != null)
                {
                    return GetAsiOutPort(gNode.SelectSingleNode("ASI"), IoItfType.AsiOut);
                }
                else if (gNode.SelectSingleNode("ATSC") != null)
                {
                    return GetModOutPort(gNode.SelectSingleNode("ATSC"), IoItfType.AtscOut);
                }
                else if (gNode.SelectSingleNode("SPI") != null)
                {
                    return GetSpiOutPort(gNode.SelectSingleNode("SPI"), IoItfType.SpiOut);
                }
                else if (gNode.SelectSingleNode("IP") != null)
                {
                    return GetIpOutPort(gNode.SelectSingleNode("IP"), IoItfType.TsIpOut);
                }
                else if (gNode.SelectSingleNode("DVBC") != null)
                {
                    return GetModOutPort(gNode.SelectSingleNode("DVBC"), IoItfType.DvbcOut);
                }
                else if (gNode.SelectSingleNode("DVBC2") != null)
                {
                    return GetModOutPort(gNode.SelectSingleNode("DVBC2"), IoItfType.Dvbc2Out);
                }
                else if (gNode.SelectSingleNode("QAMB") != null)
                {
                    return GetModOutPort(gNode.SelectSingleNode("QAMB"), IoItfType.QambOut);
                }
                else if (gNode.SelectSingleNode("QAMC") != null)
                {
                    return GetModOutPort(gNode.SelectSingleNode("QAMC"), IoItfType.QamcOut);
                }
                else if (gNode.SelectSingleNode("DVBH") != null)
                {
                    return GetModOutPort(gNode.SelectSingleNode("DVBH"), IoItfType.DvbhOut);
                }
                else if (gNode.SelectSingleNode("DVBS") != null)
                {
                    return GetModOutPort(gNode.SelectSingleNode("DVBS"), IoItfType.DvbsOut);
                }
                else if (gNode.SelectSingleNode("DVBS2") != null)
                {
                    // DVBS2 and DVBS2X are separate element names with separate interface types,
                    // so the order of these two tests does not affect which one matches.
                    return GetModOutPort(gNode.SelectSingleNode("DVBS2"), IoItfType.Dvbs2Out);
                }
                else if (gNode.SelectSingleNode("DVBS2X") != null)
                {
                    // DVBS2X outputs are read by the same modulator reader as the other modulation
                    // standards.
                    return GetModOutPort(gNode.SelectSingleNode("DVBS2X"), IoItfType.Dvbs2XOut);
                }
                else if (gNode.SelectSingleNode("DMBTH") != null)
                {
                    return GetModOutPort(gNode.SelectSingleNode("DMBTH"), IoItfType.DmbthOut);
                }
                else if (gNode.SelectSingleNode("DVBT") != null)
                {
                    return GetModOutPort(gNode.SelectSingleNode("DVBT"), IoItfType.DvbtOut);
                }
                else if (gNode.SelectSingleNode("DVBT2") != null)
                {
                    return GetModOutPort(gNode.SelectSingleNode("DVBT2"), IoItfType.Dvbt2Out);
                }
                else if (gNode.SelectSingleNode("ISDBS") != null)
                {
                    return GetModOutPort(gNode.SelectSingleNode("ISDBS"), IoItfType.IsdbsOut);
                }
                else if (gNode.SelectSingleNode("ISDBT") != null)
                {
                    return GetModOutPort(gNode.SelectSingleNode("ISDBT"), IoItfType.IsdbtOut);
                }
                else
                {
                    // An OutPort whose children match none of the listed interface names raises an
                    // exception.
                    throw new ConfigReaderException("GetOutPort() Invalid Output Port Type");
                }
            }
            else
            {
                throw new ConfigReaderException("GetOutPort() Null Node");
            }
        }

        /// <summary>
        /// Extracts Adapter information from an XML node
        /// </summary>
        /// <param name="gNode">XML Node</param>
        /// <param name="adapterNode">Adapter Node</param>
        /// <param name="adapterType">Adapter Type</param>
        /// <param name="relDvcNr">Relative Device Number, for non-pci adapters relDvcNr == -1</param>
        /// <param name="ipAddress">IP Address as a string, for non-ip adapters the ipAddress == null</param>
        /// <param name="portNr">Port Number</param>
        private static void GetAdapter(XmlNode gNode, ref XmlNode adapterNode, ref int adapterType, ref int relDvcNr,  ref IpAddressType ipAddress, ref int portNr)
        {
            // Results come back through ref parameters. Only the values that apply to the adapter
            // kind found are written: DTA and DTU adapters set relDvcNr and portNr, DTE adapters
            // and NIC set ipAddress and portNr. Anything not written keeps the value the caller
            // passed in.
            if (gNode != null)
            {    
                // Resets the type and node before the search. Each condition in the chain
                // reassigns adapterNode, so after a complete miss it is null, and the check that
                // follows relies on that.
                adapterType = -1;
                adapterNode = null;

                // The first adapter element found in this order wins. A node holding both DTA100
                // and DTA2107 children is therefore read as type 100.
                if ((adapterNode = gNode.SelectSingleNode("DTA100")) != null)
                {
                    adapterType = 100;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA102")) != null)
                {
                    adapterType = 102;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA105")) != null)
                {
                    adapterType = 105;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA107")) != null)
                {
                    adapterType = 107;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA107S2")) != null)
                {
                    // DTA107S2 gets its own constant so that it is told apart from the DTA107
                    // element, which uses 107.
                    adapterType = dta107S2;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA110")) != null)
                {
                    adapterType = 110;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA111")) != null)
                {
                    adapterType = 111;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA112")) != null)
                {
                    adapterType = 112;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA115")) != null)
                {
                    adapterType = 115;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA116")) != null)
                {
                    adapterType = 116;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA117")) != null)
                {
                    adapterType = 117;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA120")) != null)
                {
                    adapterType = 120;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA122")) != null)
                {
                    adapterType = 122;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA124")) != null)
                {
                    adapterType = 124;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA140")) != null)
                {
                    adapterType = 140;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA145")) != null)
                {
                    adapterType = 145;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA160")) != null)
                {
                    adapterType = 160;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTU205")) != null)
                {
                    adapterType = 205;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTU215")) != null)
                {
                    adapterType = 215;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTU225")) != null)
                {
                    adapterType = 225;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTU245")) != null)
                {
                    adapterType = 245;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTU315")) != null)
                {
                    adapterType = 315;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2107")) != null)
                {
                    adapterType = 2107;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2111")) != null)
                {
                    adapterType = 2111;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2115")) != null)
                {
                    adapterType = 2115;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2116")) != null)
                {
                    adapterType = 2116;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2127")) != null)
                {
                    adapterType = 2127;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2131")) != null)
                {
                    adapterType = 2131;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2132")) != null)
                {
                    adapterType = 2132;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2135")) != null)
                {
                    adapterType = 2135;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2136")) != null)
                {
                    adapterType = 2136;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2137")) != null)
                {
                    adapterType = 2137;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2138")) != null)
                {
                    adapterType = 2138;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2139")) != null)
                {
                    adapterType = 2139;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2144")) != null)
                {
                    adapterType = 2144;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2145")) != null)
                {
                    adapterType = 2145;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2152")) != null)
                {
                    adapterType = 2152;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2154")) != null)
                {
                    adapterType = 2154;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2160")) != null)
                {
                    adapterType = 2160;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2162")) != null)
                {
                    adapterType = 2162;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2172")) != null)
                {
                    adapterType = 2172;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2174")) != null)
                {
                    adapterType = 2174;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2175")) != null)
                {
                    adapterType = 2175;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2178")) != null)
                {
                    adapterType = 2178;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2179")) != null)
                {
                    adapterType = 2179;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2180")) != null)
                {
                    adapterType = 2180;
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTA2182")) != null)
                {
                    adapterType = 2182;
                }

                // Any of the DTA or DTU elements above was matched, so the relative device number
                // and port number are taken from that element's attributes. The IP address stays
                // as the caller passed it.
                if (adapterNode != null)
                {
                    // Relative device number and port number are read from attributes on the
                    // adapter element itself, not from the interface node passed in.
                    relDvcNr = CXmlAttributes.GetRelDvcNrAttr(adapterNode);
                    portNr = CXmlAttributes.GetPortNrAttr(adapterNode);
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTE3100")) != null)
                {
                    // DTE adapters are identified by an IP address rather than a relative device
                    // number, so relDvcNr is left untouched on this path.
                    adapterType = 3100;
                    // The address is read from the DTE3100 element, as it is for the other DTE
                    // models below.
                    ipAddress = (CXmlAttributes.GetIpAddress(adapterNode));
                    portNr = CXmlAttributes.GetPortNrAttr(adapterNode);
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTE3120")) != null)
                {
                    adapterType = 3120;
                    ipAddress = (CXmlAttributes.GetIpAddress(adapterNode));
                    portNr = CXmlAttributes.GetPortNrAttr(adapterNode);
                }
                else if ((adapterNode = gNode.SelectSingleNode("DTE3137")) != null)
                {
                    adapterType = 3137;
                    ipAddress = (CXmlAttributes.GetIpAddress(adapterNode));
                    portNr = (CXmlAttributes.GetPortNrAttr(adapterNode));
                }
                else if ((adapterNode= gNode.SelectSingleNode("NIC")) != null)
                {
                    // 840 is the value that GetDvcName maps to "NIC".
                    adapterType = 840;
                    // NIC passes false as the extra argument to GetIpAddress, unlike the DTE
                    // branches, which use the single-argument overload.
                    ipAddress = (CXmlAttributes.GetIpAddress(adapterNode, false));
                    // A NIC has no port number attribute read here; the port is fixed at 1.
                    portNr = 1;
                }
                else
                {
                    // When no known adapter element is found, adapterType stays at -1 and
                    // adapterNode stays null before the exception leaves the method.
                    throw new ConfigReaderException("GetAdapter() Invalid Adapter Type");
                }
            }
            else
            {
                // A null node raises ConfigReaderException, and none of the ref parameters are
                // changed.
                throw new ConfigReaderException("GetAdapter() Null Node");
            }
        }
    }
}
