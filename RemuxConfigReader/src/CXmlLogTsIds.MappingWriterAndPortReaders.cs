/*
 * Writes the mapping from logical TS ids to I/O ports into the configuration XML, and turns port
 * elements back into port objects. SetLogTsIdIoPortMappings builds a three-level tree for each
 * mapping: the mapping, then an InPort or OutPort element, then either a File element or an
 * interface element holding an adapter element. On the reading side, every non-file Get*Port
 * method passes straight to GetModInPort. GetModInPort takes adapter details from GetAdapter and
 * uses the adapter type to pick a NIC, network or hardware port object. GetFileInPort builds a
 * file-player port from a PlayerNr attribute.
 */
using GarleRio.Mux.CommonTypes;
using RemuxConfigDataTypes;
using System;
using System.Xml;

namespace RemuxConfigReader
{
    internal partial class CXmlLogTsIds
    {
        /// <summary>
        /// Store the Log_TS_ID to IO port mapping in remux-config.xml
        /// </summary>
        /// <param name="xmlDoc">XML document</param>
        /// <param name="parentNode">XML Node Representing the 'system' element</param>
        /// <param name="ioMappings">List of LogTsIdDescrType</param>
        public static void SetLogTsIdIoPortMappings(XmlDocument xmlDoc, XmlNode parentNode, LogTsIdDescrType[] ioMappings)
        {
            // If either argument is null, nothing is written, not even the container element.
            if (parentNode == null || ioMappings == null)
            {
                return;
            }

            string comment = " *#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*# LogTsIdIoPortMappings #*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#* ";
            // The container comes from GetOrCreateXmlElem rather than CreateXmlChildElem, and each
            // array entry adds one LogTsIdIoPortMapping child to it, in array order.
            XmlElement gNode = ConfigUtils.GetOrCreateXmlElem(xmlDoc, parentNode, "LogTsIdIoPortMappings", comment);
            for (int i = 0; i < ioMappings.Length; i++)
            {
                XmlElement mapping = ConfigUtils.CreateXmlChildElem(xmlDoc, gNode, "LogTsIdIoPortMapping", "");
                CXmlAttributes.SetLogTsIdAttr(mapping, ioMappings[i].LogTsId);
                // The descriptor name is optional: a null name leaves the attribute off while the
                // LogTsId is always written.
                if (ioMappings[i].DescrName != null)
                {
                    CXmlAttributes.SetDescrNameAttr(mapping, ioMappings[i].DescrName);
                }

                IoPortType ioPort = ioMappings[i].IoPort;
                // The element name shows the port direction: IsInput gives InPort, otherwise
                // OutPort. Everything below is nested inside it.
                XmlElement port = ConfigUtils.CreateXmlChildElem(xmlDoc, mapping, ioPort.IsInput ? "InPort" : "OutPort", "");
                // File ports have no interface or adapter level, so continue skips them and the
                // result is just port > File with the player number.
                if (ioPort is TsFilePortType)
                {
                    XmlElement file = ConfigUtils.CreateXmlChildElem(xmlDoc, port, "File", "");
                    CXmlAttributes.SetPlayerNrAttr(file, ((TsFilePortType)ioPort).PlayerNr);
                    continue;
                }

                // Every other port gets an interface element named by GetItfName and then an
                // adapter element chosen by concrete type. A port that matches none of the three
                // types ends with an empty interface element.
                XmlElement itf = ConfigUtils.CreateXmlChildElem(xmlDoc, port, GetItfName(ioPort.IoItf), "");
                if (ioPort is TsHwPortType)
                {
                    TsHwPortType hwPort = (TsHwPortType)ioPort;
                    // Hardware and network adapters are both named through GetDvcName. A hardware
                    // adapter stores the relative device number and port, while a network adapter
                    // stores the IP address and port.
                    XmlElement adapter = ConfigUtils.CreateXmlChildElem(xmlDoc, itf, GetDvcName(hwPort.AdapterType, hwPort.IoItf), "");
                    CXmlAttributes.SetRelDvcNrAttr(adapter, hwPort.RelDvcNr);
                    CXmlAttributes.SetPortNrAttr(adapter, hwPort.PortNr);
                }
                else if (ioPort is TsNwPortType)
                {
                    TsNwPortType nwPort = (TsNwPortType)ioPort;
                    XmlElement adapter = ConfigUtils.CreateXmlChildElem(xmlDoc, itf, GetDvcName(nwPort.AdapterType, nwPort.IoItf), "");
                    CXmlAttributes.SetIpAddress(adapter, nwPort.IpAddress);
                    CXmlAttributes.SetPortNrAttr(adapter, nwPort.PortNr);
                }
                else if (ioPort is TsNicPortType)
                {
                    // A network interface uses the fixed element name NIC and stores only its IP
                    // address, with no port number.
                    XmlElement adapter = ConfigUtils.CreateXmlChildElem(xmlDoc, itf, "NIC", "");
                    CXmlAttributes.SetIpAddress(adapter, ((TsNicPortType)ioPort).IpAddress);
                }
            }
        }

        /// <summary>
        /// Reads the port of an adapter: a device port, a network device port or a network interface.
        /// </summary>
        private static IoPortType GetModInPort(XmlNode gNode, IoItfType ioItf)
        {
            // These defaults go straight into the port object for any value GetAdapter leaves
            // unchanged. An adapterType still at -1 fails every test below and ends as a hardware
            // port.
            XmlNode adapterNode = null;
            int adapterType = -1;
            int relDvcNr = -1;
            IpAddressType ipAddress = IpAddressType.Undefined;
            int portNr = -1;
            GetAdapter(gNode, ref adapterNode, ref adapterType, ref relDvcNr, ref ipAddress, ref portNr);

            // The remap runs before the classification. Because 107 matches neither 840 nor the
            // 3100 range, the result is a hardware port with type 107.
            if (adapterType == dta107S2)
            {
                adapterType = 107;
            }
            if (adapterType == 840)
            {
                return new TsNicPortType(ipAddress, ioItf);
            }
            // The range is half-open: 3100 and 3199 give a network port with IP and port number,
            // while 3200 falls through to a hardware port.
            if (adapterType >= 3100 && adapterType < 3200)
            {
                return new TsNwPortType(adapterType, ipAddress, portNr, ioItf);
            }
            return new TsHwPortType(adapterType, relDvcNr, portNr, ioItf);
        }

        /// <summary>
        /// Each reader below for Mod, ASI, SPI, IP and AV-encoder ports gives the same result as
        /// GetModInPort. The interface type comes only from the ioItf argument the caller passes.
        /// </summary>
        private static IoPortType GetModOutPort(XmlNode gNode, IoItfType ioItf)
        {
            return GetModInPort(gNode, ioItf);
        }

        private static IoPortType GetAsiInPort(XmlNode gNode, IoItfType ioItf)
        {
            return GetModInPort(gNode, ioItf);
        }

        private static IoPortType GetAsiOutPort(XmlNode gNode, IoItfType ioItf)
        {
            return GetModInPort(gNode, ioItf);
        }

        private static IoPortType GetSpiInPort(XmlNode gNode, IoItfType ioItf)
        {
            return GetModInPort(gNode, ioItf);
        }

        private static IoPortType GetSpiOutPort(XmlNode gNode, IoItfType ioItf)
        {
            return GetModInPort(gNode, ioItf);
        }

        private static IoPortType GetIpInPort(XmlNode gNode, IoItfType ioItf)
        {
            return GetModInPort(gNode, ioItf);
        }

        private static IoPortType GetIpOutPort(XmlNode gNode, IoItfType ioItf)
        {
            return GetModInPort(gNode, ioItf);
        }

        private static IoPortType GetAvEncInPort(XmlNode gNode, IoItfType ioItf)
        {
            return GetModInPort(gNode, ioItf);
        }

        /// <summary>
        /// Reads the file player port
        /// </summary>
        private static IoPortType GetFileInPort(XmlNode gNode, IoItfType ioItf)
        {
            // The attribute is read from gNode itself, and the writer puts PlayerNr on the File
            // element, so the caller must pass that element.
            return new TsFilePortType(CXmlAttributes.GetPlayerNrAttr(gNode), ioItf);
        }
    }
}
