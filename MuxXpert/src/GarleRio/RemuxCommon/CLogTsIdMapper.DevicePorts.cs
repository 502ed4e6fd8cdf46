using System;
using System.Collections.Generic;
using GarleRio.Mux.CommonTypes;
using RemuxConfigDataTypes;

namespace GarleRio.RemuxCommon
{
    public partial class CLogTsIdMapper
    {
        #region Port helpers

        /// <summary>
        /// Scan the ports of the device driver.
        /// </summary>
        /// <param name="bNw">[In] Also take the ports of network devices</param>
        /// <returns>The ports found</returns>
        private unsafe CTsPort[] GetAvailableIoPorts(bool bNw)
        {
            List<CTsPort> availableIoPorts = new List<CTsPort>();
            Dictionary<int, List<long>> serialsPerType = new Dictionary<int, List<long>>();

            foreach (Dtapi.DtHwFuncDesc hwFunc in Dtapi.DtapiService.HwFuncScan())
            {
                CTsPort port = new CTsPort();
                port.m_iTypeNumber = hwFunc.m_TypeNumber;
                port.m_liSerial = hwFunc.m_Serial;
                port.m_iChanType = hwFunc.m_Category;
                port.m_iPortNr = hwFunc.m_Port;
                *port.m_iFlags = hwFunc.m_Flags;
                if (hwFunc.m_Ip != null)
                {
                    // Network port: found by its IP address; the ports of network devices
                    // only when asked for, those of this machine's interfaces (port 0) always
                    if (!bNw && hwFunc.m_Port != 0)
                    {
                        port.Dispose();
                        continue;
                    }
                    port.m_IpAddress = new IpAddressType(hwFunc.m_Ip[0], hwFunc.m_Ip[1], hwFunc.m_Ip[2], hwFunc.m_Ip[3]);
                    port.m_iRelDvcNr = -1;
                }
                else
                {
                    // Device port: numbered among the devices of its type
                    List<long> serials;
                    if (!serialsPerType.TryGetValue(hwFunc.m_TypeNumber, out serials))
                        serialsPerType[hwFunc.m_TypeNumber] = serials = new List<long>();
                    if (!serials.Contains(hwFunc.m_Serial))
                        serials.Add(hwFunc.m_Serial);
                    port.m_iRelDvcNr = serials.IndexOf(hwFunc.m_Serial);
                }
                availableIoPorts.Add(port);
            }
            return availableIoPorts.ToArray();
        }

        /// <summary>
        /// Check if the port has the capability that the interface type needs.
        /// </summary>
        private unsafe bool CheckItfType(CTsPort port, IoItfType itf)
        {
            return (port.m_iFlags->m_Caps & (1UL << IoItf2IoConfig(itf))) != 0;
        }

        /// <summary>
        /// Configure a device port for the interface type and direction.
        /// </summary>
        private void InitializePort(int typeNumber, int relDvcNr, int portNr, bool isInput, IoItfType itf)
        {
            int result = Dtapi.DtapiService.SetIoConfig(typeNumber, relDvcNr, null, portNr, isInput,
                                                        IoItf2IoConfig(itf));
            if (result != 0)
                throw new RemuxException("Port initialization failed, Type: " + typeNumber
                                         + " RelDvcNr: " + relDvcNr + " PortNr: " + portNr
                                         + " ErrorCode : " + result.ToString("X"));
        }

        /// <summary>
        /// Configure a network port for the interface type and direction.
        /// </summary>
        private void InitializePort(IpAddressType ipAddress, int portNr, bool isInput, IoItfType itf)
        {
            byte[] ip = new byte[] { ipAddress.IpAddr0, ipAddress.IpAddr1, ipAddress.IpAddr2, ipAddress.IpAddr3 };
            int result = Dtapi.DtapiService.SetIoConfig(0, -1, ip, portNr, isInput, IoItf2IoConfig(itf));
            if (result != 0)
                throw new RemuxException("Port initialization failed, IP: " + ipAddress
                                         + " PortNr: " + portNr + " ErrorCode : " + result.ToString("X"));
        }

        /// <summary>
        /// Read the location of a port from its description.
        /// </summary>
        /// <param name="logTsIdDescr">[In] Port description</param>
        /// <param name="type">[Out] Port type</param>
        /// <param name="typeNumber">[Out] Device type number</param>
        /// <param name="relDvcNr">[Out] Relative device number, -1 for a network port</param>
        /// <param name="ipAddress">[Out] IP address of a network port</param>
        /// <param name="portNr">[Out] Port number</param>
        private void GetPortInfo(LogTsIdDescrType logTsIdDescr, ref Type type, ref int typeNumber,
                                 ref int relDvcNr, ref IpAddressType ipAddress, ref int portNr)
        {
            IoPortType ioPort = logTsIdDescr.IoPort;
            type = ioPort.GetType();
            typeNumber = 0;
            relDvcNr = -1;
            ipAddress = default(IpAddressType);
            portNr = 0;
            if (ioPort is TsHwPortType)
            {
                TsHwPortType hwPort = (TsHwPortType)ioPort;
                typeNumber = hwPort.AdapterType;
                relDvcNr = hwPort.RelDvcNr;
                portNr = hwPort.PortNr;
            }
            else if (ioPort is TsNwPortType)
            {
                TsNwPortType nwPort = (TsNwPortType)ioPort;
                typeNumber = nwPort.AdapterType;
                ipAddress = nwPort.IpAddress;
                portNr = nwPort.PortNr;
            }
            else if (ioPort is TsNicPortType)
            {
                ipAddress = ((TsNicPortType)ioPort).IpAddress;
            }
            else if (ioPort is TsFilePortType)
            {
                portNr = ((TsFilePortType)ioPort).PlayerNr;
            }
        }

        #endregion
    }
}
