/*
 * The constructors and release of the input control and its event sink, the remaining typed
 * setters (funnelled through SetTsiParam like the others), the five-argument SetTsiParam that
 * hands the parameter string to the native interface, and the status and bitrate getters.
 */
using System;
using IUnknownWrapper;
using ITsIn00;
using TridWrapper;
namespace ITsIn00Wrapper
{
	public partial class CIControlTsIn00Rcw
	{
		public unsafe CIControlTsIn00Rcw(CIUnknownRcw gIunkRcw)
		{
			// Every call below depends on this pointer until ReleaseInterface clears it.
			m_pItf = NativeModule.QueryInterface<NativeInterface>(gIunkRcw);
		}
		private unsafe void ReleaseInterface()
		{
			// Clearing the pointer after the release stops a second call from releasing again.
			if (m_pItf != null)
			{
				NativeModule.Release(m_pItf);
				m_pItf = null;
			}
		}
		public unsafe int SetInputEnable(int iInTsIdx, bool bEnable, ValueType gUtcTime, CTrid gTrid)
		{
			NativeInterface* ptr = m_pItf;
			// The setter refuses to run when the pointer is null or the first 32-bit word it
			// points to is zero, and throws WrapperException before any string is built.
			if (ptr == null || *(int*)ptr == 0)
			{
				throw new WrapperException("IControlTsIn00 not available");
			}
			// true becomes "{1}" and false becomes "{0}".
			string parValue = "{" + (bEnable ? 1 : 0) + "}";
			// Keeps the wrapper alive through the check above; SetTsiParam keeps it alive again
			// around the native call itself.
			GC.KeepAlive(this);
			return SetTsiParam(iInTsIdx, "InputEnable", parValue, gUtcTime, gTrid);
		}
		public unsafe int SetTransparent(int iInTsIdx, bool bTransparent, ValueType gUtcTime, CTrid gTrid)
		{
			NativeInterface* ptr = m_pItf;
			if (ptr == null || *(int*)ptr == 0)
			{
				throw new WrapperException("IControlTsIn00 not available");
			}
			string parValue = "{" + (bTransparent ? 1 : 0) + "}";
			GC.KeepAlive(this);
			return SetTsiParam(iInTsIdx, "Transparent", parValue, gUtcTime, gTrid);
		}
		public unsafe int SetMaxProdBitrate(int iInTsIdx, int iMaxProdBitrate, ValueType gUtcTime, CTrid gTrid)
		{
			NativeInterface* ptr = m_pItf;
			if (ptr == null || *(int*)ptr == 0)
			{
				throw new WrapperException("IControlTsIn00 not available");
			}
			// For example, 8000000 becomes "{8000000}".
			string parValue = "{" + iMaxProdBitrate + "}";
			GC.KeepAlive(this);
			return SetTsiParam(iInTsIdx, "MaxProdBitrate", parValue, gUtcTime, gTrid);
		}
		public unsafe int SetCtrlEnabledPids(int iInTsIdx, int[] gPids, ValueType gUtcTime, CTrid gTrid)
		{
			NativeInterface* ptr = m_pItf;
			if (ptr == null || *(int*)ptr == 0)
			{
				throw new WrapperException("IControlTsIn00 not available");
			}
			// A null array is treated as empty and gives "{}"; {32, 33} gives "{32,33}".
			string parValue = "{" + string.Join(",", gPids ?? new int[0]) + "}";
			GC.KeepAlive(this);
			return SetTsiParam(iInTsIdx, "CtrlEnabledPids", parValue, gUtcTime, gTrid);
		}
		public unsafe int SetTsiParam(int iInTsIdx, string gParName, string gParValue, ValueType gUtcTime, CTrid gTrid)
		{
			// The four setters above arrive here with a finished string, which goes to the native
			// SetTsiParam under its name; the result code is returned unchanged.
			int result = m_pItf->SetTsiParam(iInTsIdx, gParName, gParValue);
			GC.KeepAlive(this);
			return result;
		}
		public unsafe int GetInputStatus(int iInTsIdx, ref PacketSize PckSize, ref InvalidBytes NumInv, ref ClockDetect ClkDet, ref ClockLock AsiLock, ref RateStatus RateOk, ref SignalInvert AsiInv)
		{
			// The six status values are written back through the ref arguments.
			int result = m_pItf->GetInputStatus(iInTsIdx, ref PckSize, ref NumInv, ref ClkDet, ref AsiLock, ref RateOk, ref AsiInv);
			GC.KeepAlive(this);
			return result;
		}
		public unsafe int GetVrSptsStatus(int iInTsIdx, ref VrSptsStatus VrSptsStatus)
		{
			int result = m_pItf->GetVrSptsStatus(iInTsIdx, ref VrSptsStatus);
			GC.KeepAlive(this);
			return result;
		}
		public unsafe int GetInputBitrates(int iInTsIdx, ref int iTunerBitrate, ref int iNominalBitrate)
		{
			// Two rates come back in one call, the tuner rate and the nominal rate.
			int result = m_pItf->GetInputBitrates(iInTsIdx, ref iTunerBitrate, ref iNominalBitrate);
			GC.KeepAlive(this);
			return result;
		}
		public unsafe int GetAllPidBitrates(int iInTsIdx, ref BitrateInfoType[] gBitrateInfo)
		{
			int result = m_pItf->GetAllPidBitrates(iInTsIdx, ref gBitrateInfo);
			GC.KeepAlive(this);
			return result;
		}
	}
	public abstract partial class CIEventTsIn00Net
	{
		public unsafe CIEventTsIn00Net()
		{
			// Hands this object to the native side as a callback object, so native events can
			// reach it.
			m_pIEventTsIn00Ccw = NativeModule.CreateCcw<NativeEventSink>(this);
		}
		private unsafe void ReleaseEventSink()
		{
			// A null pointer means the sink was already released, so a repeat call does nothing.
			if (m_pIEventTsIn00Ccw != null)
			{
				NativeModule.ReleaseCcw(m_pIEventTsIn00Ccw);
				m_pIEventTsIn00Ccw = null;
			}
		}
	}
}
