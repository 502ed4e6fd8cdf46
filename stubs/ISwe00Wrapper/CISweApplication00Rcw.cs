/*
 * Stand-in for the native engine's ISwe00Wrapper (system application): Start reports the
 * operational state running to the subscribed event sinks and Stop reports stopped.
 */
using System;
using IUnknownWrapper;

namespace ISwe00Wrapper
{
	public class CISweApplication00Rcw : IDisposable
	{
		private CSwMuxEngine m_gEngine;

		public CISweApplication00Rcw(CIUnknownRcw gIunkRcw)
		{
			m_gEngine = CSwMuxEngine.GetEngine();
		}

		public int Advice(CIEventSwe00Net gEventNet, ref int iCookie)
		{
			lock (m_gEngine.m_Lock)
				return m_gEngine.Advice(gEventNet, ref iCookie);
		}

		public int SubscribeEventOperationalStateChanged(int iCookie, ref uint uiSubscriptionID, ref ISwe00.OperationalState eOperationalState)
		{
			lock (m_gEngine.m_Lock)
			{
				eOperationalState = m_gEngine.m_OperationalState;
				return m_gEngine.Subscribe(iCookie, "OperationalStateChanged", 0, ref uiSubscriptionID);
			}
		}

		public int Start()
		{
			lock (m_gEngine.m_Lock)
				m_gEngine.SetOperationalState(ISwe00.OperationalState.OperationalStateRunning);
			return 0;
		}

		public int Stop()
		{
			lock (m_gEngine.m_Lock)
				m_gEngine.SetOperationalState(ISwe00.OperationalState.OperationalStateStopped);
			return 0;
		}

		public void Dispose()
		{
		}
	}

	public abstract class CIEventSwe00Net : IDisposable
	{
		public virtual int EventOperationalStateChanged(int iCookie, uint uiSubscriptionID, ISwe00.OperationalState eOperationalState)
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
