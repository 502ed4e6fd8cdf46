/*
 * Stand-in for the device driver API (Dtapi): the capabilities block of a port and the scan of the
 * ports that can be used. No PCI or USB device is attached here, so the scan finds only network
 * ports: one for each IPv4 address of this machine's network interfaces.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Dtapi
{
	public struct DtCaps
	{
		public ulong m_Caps;
	}

	public struct DtHwFuncDesc
	{
		public int m_TypeNumber;	// device type number; 0 for a network interface of this machine
		public long m_Serial;		// the interface's physical address
		public int m_Category;		// PCI 0, USB 1, IP 3
		public int m_Port;			// 1-based, in the order of the interfaces
		public byte[] m_Ip;			// IPv4 address
		public DtCaps m_Flags;
	}

	public static class DtapiService
	{
		public static DtHwFuncDesc[] HwFuncScan()
		{
			List<DtHwFuncDesc> gHwFuncs = new List<DtHwFuncDesc>();
			NetworkInterface[] gInterfaces = NetworkInterface.GetAllNetworkInterfaces();
			for (int i = 0; i < gInterfaces.Length; i++)
			{
				byte[] gMac = gInterfaces[i].GetPhysicalAddress().GetAddressBytes();
				long liSerial = 0;
				foreach (byte b in gMac)
					liSerial = (liSerial << 8) | b;
				foreach (UnicastIPAddressInformation gAddress in gInterfaces[i].GetIPProperties().UnicastAddresses)
				{
					if (gAddress.Address.AddressFamily != AddressFamily.InterNetwork)
						continue;
					DtHwFuncDesc gHwFunc = new DtHwFuncDesc();
					gHwFunc.m_Serial = liSerial;
					gHwFunc.m_Category = 3;
					gHwFunc.m_Port = i + 1;
					gHwFunc.m_Ip = gAddress.Address.GetAddressBytes();
					gHwFuncs.Add(gHwFunc);
				}
			}
			return gHwFuncs.ToArray();
		}
	}
}
