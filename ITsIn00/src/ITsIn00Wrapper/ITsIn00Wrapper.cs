/*
 * Wraps a native transport-stream input control interface and a native event sink for managed
 * callers. Each typed Set method first checks the native interface pointer. It then packs its
 * arguments into a brace-wrapped, comma-separated decimal string and forwards it under a fixed
 * parameter name to the five-argument SetTsiParam overload, which every typed setter funnels
 * through. Shorter overloads fill the optional UTC time and CTrid with null. Both classes release
 * their native object from Dispose or from the finalizer, and GC.KeepAlive calls keep each object
 * reachable while its raw pointer is in use.
 */
using System;
using System.Runtime.ExceptionServices;
using IUnknownWrapper;
using ITsIn00;
using TridWrapper;
namespace ITsIn00Wrapper
{
	public partial class CIControlTsIn00Rcw : IDisposable
	{
		/// <summary>
		/// Raw pointer to the native control interface; every typed setter refuses to run when it
		/// is null or its first 32-bit word is zero.
		/// </summary>
		private unsafe NativeInterface* m_pItf;
		/// <summary>
		/// Runs only if Dispose was never called, since Dispose suppresses finalization; it
		/// releases the native interface through the same path.
		/// </summary>
		~CIControlTsIn00Rcw()
		{
			DestroyInterface();
		}
		private void DestroyInterface()
		{
			ReleaseInterface();
		}
		/// <summary>
		/// The short overloads all follow this pattern: missing UTC time and CTrid are passed as
		/// null to the longest overload.
		/// </summary>
		public int SetInputEnable(int iInTsIdx, bool bEnable)
		{
			return SetInputEnable(iInTsIdx, bEnable, (ValueType)null, (CTrid)null);
		}
		public int SetInputEnable(int iInTsIdx, bool bEnable, ValueType gUtcTime)
		{
			return SetInputEnable(iInTsIdx, bEnable, gUtcTime, (CTrid)null);
		}
		public int SetTransparent(int iInTsIdx, bool bTransparent)
		{
			return SetTransparent(iInTsIdx, bTransparent, (ValueType)null, (CTrid)null);
		}
		public int SetTransparent(int iInTsIdx, bool bTransparent, ValueType gUtcTime)
		{
			return SetTransparent(iInTsIdx, bTransparent, gUtcTime, (CTrid)null);
		}
		public int SetMaxProdBitrate(int iInTsIdx, int iMaxProdBitrate)
		{
			return SetMaxProdBitrate(iInTsIdx, iMaxProdBitrate, (ValueType)null, (CTrid)null);
		}
		public int SetMaxProdBitrate(int iInTsIdx, int iMaxProdBitrate, ValueType gUtcTime)
		{
			return SetMaxProdBitrate(iInTsIdx, iMaxProdBitrate, gUtcTime, (CTrid)null);
		}
		public int SetTsMode(int iInTsIdx, TsInpMode TsMode)
		{
			return SetTsMode(iInTsIdx, TsMode, (ValueType)null, (CTrid)null);
		}
		public int SetTsMode(int iInTsIdx, TsInpMode TsMode, ValueType gUtcTime)
		{
			return SetTsMode(iInTsIdx, TsMode, gUtcTime, (CTrid)null);
		}
		/// <summary>
		/// Sends the enum's integer value as the only field, so VarRateSPTS becomes "{1}" under the
		/// name TsMode.
		/// </summary>
		public unsafe int SetTsMode(int iInTsIdx, TsInpMode TsMode, ValueType gUtcTime, CTrid gTrid)
		{
			NativeInterface* ptr = m_pItf;
			// Checked before any string is built, so an unavailable interface throws
			// WrapperException instead of reaching SetTsiParam; the same guard opens every typed
			// setter.
			if (ptr == null || *(int*)ptr == 0)
			{
				throw new WrapperException("IControlTsIn00 not available");
			}
			int mode = (int)TsMode;
			string parValue = "{" + mode + "}";
			// Keeps this wrapper reachable up to here so its finalizer cannot release m_pItf while
			// the call is being prepared.
			GC.KeepAlive(this);
			return SetTsiParam(iInTsIdx, "TsMode", parValue, gUtcTime, gTrid);
		}
		/// <summary>
		/// Generic entry point that the typed setters end in; the name and value strings are passed
		/// through as given.
		/// </summary>
		public int SetTsiParam(int iInTsIdx, string gParName, string gParValue)
		{
			return SetTsiParam(iInTsIdx, gParName, gParValue, (ValueType)null, (CTrid)null);
		}
		public int SetTsiParam(int iInTsIdx, string gParName, string gParValue, ValueType gUtcTime)
		{
			return SetTsiParam(iInTsIdx, gParName, gParValue, gUtcTime, (CTrid)null);
		}
		public int SetIpPars(int iInTsIdx, byte Ip0, byte Ip1, byte Ip2, byte Ip3, uint Port, byte SrcFltIp0, byte SrcFltIp1, byte SrcFltIp2, byte SrcFltIp3, uint SrcFltPort, int NumTpPerIp, IpProtocol Protocol, IpFecMode FecMode, int Flags)
		{
			return SetIpPars(iInTsIdx, Ip0, Ip1, Ip2, Ip3, Port, SrcFltIp0, SrcFltIp1, SrcFltIp2, SrcFltIp3, SrcFltPort, NumTpPerIp, Protocol, FecMode, Flags, (ValueType)null, (CTrid)null);
		}
		public int SetIpPars(int iInTsIdx, byte Ip0, byte Ip1, byte Ip2, byte Ip3, uint Port, byte SrcFltIp0, byte SrcFltIp1, byte SrcFltIp2, byte SrcFltIp3, uint SrcFltPort, int NumTpPerIp, IpProtocol Protocol, IpFecMode FecMode, int Flags, ValueType gUtcTime)
		{
			return SetIpPars(iInTsIdx, Ip0, Ip1, Ip2, Ip3, Port, SrcFltIp0, SrcFltIp1, SrcFltIp2, SrcFltIp3, SrcFltPort, NumTpPerIp, Protocol, FecMode, Flags, gUtcTime, (CTrid)null);
		}
		public unsafe int SetIpPars(int iInTsIdx, byte Ip0, byte Ip1, byte Ip2, byte Ip3, uint Port, byte SrcFltIp0, byte SrcFltIp1, byte SrcFltIp2, byte SrcFltIp3, uint SrcFltPort, int NumTpPerIp, IpProtocol Protocol, IpFecMode FecMode, int Flags, ValueType gUtcTime, CTrid gTrid)
		{
			NativeInterface* ptr = m_pItf;
			if (ptr == null || *(int*)ptr == 0)
			{
				throw new WrapperException("IControlTsIn00 not available");
			}
			int fecMode = (int)FecMode;
			// Auto and Unknown share the value 2, so both are sent as 2 and cannot be told apart
			// in the string.
			int protocol = (int)Protocol;
			string parValue = "{" + Ip0 + "," + Ip1 + "," + Ip2 + "," + Ip3 + "," + Port + "," + SrcFltIp0 + "," + SrcFltIp1 + "," + SrcFltIp2 + "," + SrcFltIp3 + "," + SrcFltPort + "," + NumTpPerIp + "," + protocol + "," + fecMode + "," + Flags + "}";
			GC.KeepAlive(this);
			return SetTsiParam(iInTsIdx, "IpPars", parValue, gUtcTime, gTrid);
		}
		public int SetDemodControl(int iInTsIdx, ModType Modulation, int iParXtra0, int iParXtra1, int iParXtra2)
		{
			return SetDemodControl(iInTsIdx, Modulation, iParXtra0, iParXtra1, iParXtra2, (ValueType)null, (CTrid)null);
		}
		public int SetDemodControl(int iInTsIdx, ModType Modulation, int iParXtra0, int iParXtra1, int iParXtra2, ValueType gUtcTime)
		{
			return SetDemodControl(iInTsIdx, Modulation, iParXtra0, iParXtra1, iParXtra2, gUtcTime, (CTrid)null);
		}
		public unsafe int SetDemodControl(int iInTsIdx, ModType Modulation, int iParXtra0, int iParXtra1, int iParXtra2, ValueType gUtcTime, CTrid gTrid)
		{
			NativeInterface* ptr = m_pItf;
			if (ptr == null || *(int*)ptr == 0)
			{
				throw new WrapperException("IControlTsIn00 not available");
			}
			int modulation = (int)Modulation;
			// Modulation code first, then the three extra values unchanged: QAM64 with 1, 2, 3
			// gives "{6,1,2,3}".
			string parValue = "{" + modulation + "," + iParXtra0 + "," + iParXtra1 + "," + iParXtra2 + "}";
			GC.KeepAlive(this);
			return SetTsiParam(iInTsIdx, "DemodControl", parValue, gUtcTime, gTrid);
		}
		public int SetPlpSelection(int iInTsIdx, int iPlpId)
		{
			return SetPlpSelection(iInTsIdx, iPlpId, (ValueType)null, (CTrid)null);
		}
		public int SetPlpSelection(int iInTsIdx, int iPlpId, ValueType gUtcTime)
		{
			return SetPlpSelection(iInTsIdx, iPlpId, gUtcTime, (CTrid)null);
		}
		public unsafe int SetPlpSelection(int iInTsIdx, int iPlpId, ValueType gUtcTime, CTrid gTrid)
		{
			NativeInterface* ptr = m_pItf;
			if (ptr == null || *(int*)ptr == 0)
			{
				throw new WrapperException("IControlTsIn00 not available");
			}
			string parValue = "{" + iPlpId + "}";
			GC.KeepAlive(this);
			return SetTsiParam(iInTsIdx, "PlpSel", parValue, gUtcTime, gTrid);
		}
		public int SetTunerFrequency(int iInTsIdx, long liFreq)
		{
			return SetTunerFrequency(iInTsIdx, liFreq, (ValueType)null, (CTrid)null);
		}
		public int SetTunerFrequency(int iInTsIdx, long liFreq, ValueType gUtcTime)
		{
			return SetTunerFrequency(iInTsIdx, liFreq, gUtcTime, (CTrid)null);
		}
		public unsafe int SetTunerFrequency(int iInTsIdx, long liFreq, ValueType gUtcTime, CTrid gTrid)
		{
			NativeInterface* ptr = m_pItf;
			if (ptr == null || *(int*)ptr == 0)
			{
				throw new WrapperException("IControlTsIn00 not available");
			}
			// The long is written in full decimal, so values beyond the int range pass through
			// untruncated; no unit conversion happens here.
			string parValue = "{" + liFreq + "}";
			GC.KeepAlive(this);
			return SetTsiParam(iInTsIdx, "TunerFrequency", parValue, gUtcTime, gTrid);
		}
		public int SetAntPower(int iInTsIdx, bool bAntPower)
		{
			return SetAntPower(iInTsIdx, bAntPower, (ValueType)null, (CTrid)null);
		}
		public int SetAntPower(int iInTsIdx, bool bAntPower, ValueType gUtcTime)
		{
			return SetAntPower(iInTsIdx, bAntPower, gUtcTime, (CTrid)null);
		}
		public unsafe int SetAntPower(int iInTsIdx, bool bAntPower, ValueType gUtcTime, CTrid gTrid)
		{
			NativeInterface* ptr = m_pItf;
			if (ptr == null || *(int*)ptr == 0)
			{
				throw new WrapperException("IControlTsIn00 not available");
			}
			// Booleans are sent as 1 or 0, so true gives "{1}".
			int antPower = (bAntPower ? 1 : 0);
			string parValue = "{" + antPower + "}";
			GC.KeepAlive(this);
			return SetTsiParam(iInTsIdx, "AntPower", parValue, gUtcTime, gTrid);
		}
		public int SetLnbSetting(int iInTsIdx, bool bLnbEnable, bool bLnbToneEnable, LnbVoltage LnbVoltage)
		{
			return SetLnbSetting(iInTsIdx, bLnbEnable, bLnbToneEnable, LnbVoltage, (ValueType)null, (CTrid)null);
		}
		public int SetLnbSetting(int iInTsIdx, bool bLnbEnable, bool bLnbToneEnable, LnbVoltage LnbVoltage, ValueType gUtcTime)
		{
			return SetLnbSetting(iInTsIdx, bLnbEnable, bLnbToneEnable, LnbVoltage, gUtcTime, (CTrid)null);
		}
		public unsafe int SetLnbSetting(int iInTsIdx, bool bLnbEnable, bool bLnbToneEnable, LnbVoltage LnbVoltage, ValueType gUtcTime, CTrid gTrid)
		{
			NativeInterface* ptr = m_pItf;
			if (ptr == null || *(int*)ptr == 0)
			{
				throw new WrapperException("IControlTsIn00 not available");
			}
			int voltage = (int)LnbVoltage;
			int toneEnable = (bLnbToneEnable ? 1 : 0);
			int lnbEnable = (bLnbEnable ? 1 : 0);
			// Order is enable, tone, voltage: LNB enabled, tone off, LNB_18V gives "{1,0,1}".
			string parValue = "{" + lnbEnable + "," + toneEnable + "," + voltage + "}";
			GC.KeepAlive(this);
			return SetTsiParam(iInTsIdx, "LnbSetting", parValue, gUtcTime, gTrid);
		}
		public int SetCtrlEnabledPids(int iInTsIdx, int[] gPids)
		{
			return SetCtrlEnabledPids(iInTsIdx, gPids, (ValueType)null, (CTrid)null);
		}
		public int SetCtrlEnabledPids(int iInTsIdx, int[] gPids, ValueType gUtcTime)
		{
			return SetCtrlEnabledPids(iInTsIdx, gPids, gUtcTime, (CTrid)null);
		}
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			ReleaseInterface();
		}
		public void Dispose()
		{
			Dispose(true);
			// Stops the finalizer from releasing the interface a second time after an explicit
			// Dispose.
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
	public abstract partial class CIEventTsIn00Net : IDisposable
	{
		/// <summary>
		/// Native event sink pointer, released by both Dispose and the finalizer.
		/// </summary>
		private unsafe NativeEventSink* m_pIEventTsIn00Ccw;
		~CIEventTsIn00Net()
		{
			DestroyEventSink();
		}
		private void DestroyEventSink()
		{
			ReleaseEventSink();
		}
		/// <summary>
		/// Hands out the sink pointer as an IntPtr without taking any reference of its own; the
		/// pointer refers to the same sink that Dispose and the finalizer release.
		/// </summary>
		public unsafe IntPtr GetIEventTsIn00Ccw()
		{
			IntPtr result = new IntPtr(m_pIEventTsIn00Ccw);
			GC.KeepAlive(this);
			return result;
		}
		public unsafe void ReleaseSubscriptions()
		{
			// KeepAlive after the call keeps this object, and so its sink, from being finalized
			// while the native call runs.
			NativeModule.ReleaseSubscriptions(m_pIEventTsIn00Ccw);
			GC.KeepAlive(this);
		}
		/// <summary>
		/// Overridable handlers; the base versions ignore their arguments and return 0. Each status
		/// enum here reserves -1 for NotSupported.
		/// </summary>
		public virtual int EventInputStatus(uint uiSubscriptionID, PacketSize PckSize, InvalidBytes NumInv, ClockDetect ClkDet, ClockLock AsiLock, RateStatus RateOk, SignalInvert AsiInv)
		{
			return 0;
		}
		public virtual int EventInputPacketsDropped(uint uiSubscriptionID)
		{
			return 0;
		}
		public virtual int EventInputBitrateStatus(uint uiSubscriptionID, int iBitrate, bool bIsHigher)
		{
			return 0;
		}
		public virtual int EventInputDataLost(uint uiSubscriptionID)
		{
			return 0;
		}
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			ReleaseEventSink();
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
