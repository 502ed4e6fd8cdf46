/*
 * Stand-in for the device driver API (Dtapi): the capabilities block of a port and the scan of the
 * ports that can be used. No PCI or USB device is attached here, so the scan finds only network
 * ports: one for each IPv4 address of this machine's network interfaces, with the capability of
 * TS over IP (42). SetIoConfig keeps the direction and IO standard set on a port that the scan finds.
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
		public int m_Port;			// port of a device; 0 for a network interface of this machine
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
					gHwFunc.m_Ip = gAddress.Address.GetAddressBytes();
					gHwFunc.m_Flags.m_Caps = 1UL << 42;
					gHwFuncs.Add(gHwFunc);
				}
			}
			return gHwFuncs.ToArray();
		}

		private static Dictionary<string, int> m_gIoConfigs = new Dictionary<string, int>();

		// A network port is found by its IP address (0.0.0.0: any) and port number, a device port
		// by its type, relative device number and port number. Returns -1 when there is no such
		// port or it lacks the capability of the IO standard.
		public static int SetIoConfig(int iTypeNumber, int iRelDvcNr, byte[] gIp, int iPort, bool bInput, int iIoStd)
		{
			foreach (DtHwFuncDesc gHwFunc in HwFuncScan())
			{
				if (gIp == null || gHwFunc.m_Ip == null || gHwFunc.m_Port != iPort || (gHwFunc.m_Flags.m_Caps & (1UL << iIoStd)) == 0)
					continue;
				if (!(gIp[0] == 0 && gIp[1] == 0 && gIp[2] == 0 && gIp[3] == 0)
					&& !(gIp[0] == gHwFunc.m_Ip[0] && gIp[1] == gHwFunc.m_Ip[1] && gIp[2] == gHwFunc.m_Ip[2] && gIp[3] == gHwFunc.m_Ip[3]))
					continue;
				lock (m_gIoConfigs)
					m_gIoConfigs[string.Join(".", gIp) + ":" + iPort + (bInput ? " in" : " out")] = iIoStd;
				return 0;
			}
			return -1;
		}
	}
}
