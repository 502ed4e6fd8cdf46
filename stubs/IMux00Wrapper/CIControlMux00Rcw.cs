/*
 * Stand-in for the native engine's IMux00Wrapper (multiplexer): keeps the PID remove levels it is
 * given; its output bitrate is the bitrate set on the TS output of the same index; its PID bitrates
 * are those of what its inputs play through the PID mapper of the same index and of its table
 * inserter's PIDs; it discards nothing, multiplexes no PID of its own and never overflows.
 */
using System;
using IUnknownWrapper;

namespace IMux00Wrapper
{
	public class CIControlMux00Rcw : IDisposable
	{
		private CSwMuxEngine m_gEngine;

		public CIControlMux00Rcw(CIUnknownRcw gIunkRcw)
		{
			m_gEngine = CSwMuxEngine.GetEngine();
		}

		public int Advice(CIEventMux00Net gEventNet, ref int iCookie)
		{
			lock (m_gEngine.m_Lock)
				return m_gEngine.Advice(gEventNet, ref iCookie);
		}

		public int SubscribeMuxOverflow(int iMuxIdx, int iCookie, ref uint uiSubscriptionID, ref bool bOverflow)
		{
			bOverflow = false;
			lock (m_gEngine.m_Lock)
				return m_gEngine.Subscribe(iCookie, "MuxOverflow", iMuxIdx, ref uiSubscriptionID);
		}

		public int SubscribeRemovablePidDeletionStatus(int iMuxIdx, int iCookie, ref uint uiSubscriptionID, ref bool bPidDeletionStatus)
		{
			bPidDeletionStatus = false;
			lock (m_gEngine.m_Lock)
				return m_gEngine.Subscribe(iCookie, "RemovablePidDeletionStatus", iMuxIdx, ref uiSubscriptionID);
		}

		public int RearmMuxOverflow(int iCookie, uint uiSubscriptionID, ref bool bOverflow)
		{
			bOverflow = false;
			return 0;
		}

		public int RearmRemovablePidDeletionStatus(int iCookie, uint uiSubscriptionID, ref bool bPidDeletionStatus)
		{
			bPidDeletionStatus = false;
			return 0;
		}

		public int GetOutputBitrates(int iMuxIdx, ref int iDiscardedBitrate, ref int iOutputBitrate, ref int iOutputNSMPesBitrate)
		{
			lock (m_gEngine.m_Lock)
				iOutputBitrate = m_gEngine.TsOut(iMuxIdx).m_iBitrate;
			iDiscardedBitrate = 0;
			iOutputNSMPesBitrate = 0;
			return 0;
		}

		public int GetAllPidBitrates(int iMuxIdx, ref IMux00.BitrateInfoType[] gBitrateInfo)
		{
			lock (m_gEngine.m_Lock)
				gBitrateInfo = m_gEngine.PidBitrates(iMuxIdx);
			return 0;
		}

		public int SetPidRemoveLevel(int iMuxIdx, IMux00.RemoveLevelType[] gRemoveLevels)
		{
			lock (m_gEngine.m_Lock)
				m_gEngine.SetRemoveLevels(iMuxIdx, gRemoveLevels);
			return 0;
		}

		public void Dispose()
		{
		}
	}

	public abstract class CIEventMux00Net : IDisposable
	{
		public virtual int EventMuxOverflow(uint uiSubscriptionID, bool bOverflow)
		{
			return 0;
		}

		public virtual int EventMuxRemovablePidDeletionStatus(uint uiSubscriptionID, bool bPidDeletionStatus)
		{
			return 0;
		}

		protected virtual void Dispose(bool disposing)
		{
			CSwMuxEngine gEngine = CSwMuxEngine.GetEngine();
			lock (gEngine.m_Lock)
				gEngine.Unadvise(this);
		}

		public void Dispose()
		{
			Dispose(true);
		}
	}
}
