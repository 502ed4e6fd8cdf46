/*
 * Stand-in for the native engine's ITblEx00Wrapper (table extractor): SetTableExtractorDirect
 * gives an input's extractor the subtable keys to extract; each new or changed subtable is handed
 * to the sinks subscribed to that input's SubTableChanged event.
 */
using System;
using IUnknownWrapper;

namespace ITblEx00Wrapper
{
	public class CIControlTblEx00Rcw : IDisposable
	{
		private CSwMuxEngine m_gEngine;

		public CIControlTblEx00Rcw(CIUnknownRcw gIunkRcw)
		{
			m_gEngine = CSwMuxEngine.GetEngine();
		}

		public int SetTableExtractorDirect(int iTbExIdx, ITblEx00.SubTableKeyWildType[] gSubTableKeys, ITblEx00.TablePropertiesType[] gTableProperties)
		{
			lock (m_gEngine.m_Lock)
				m_gEngine.Extractor(iTbExIdx).SetKeys(gSubTableKeys);
			return 0;
		}

		public int Advice(CIEventTblEx00Net gEventNet, ref int iCookie)
		{
			lock (m_gEngine.m_Lock)
				return m_gEngine.Advice(gEventNet, ref iCookie);
		}

		public int SubscribeSubTableChanged(int iTbExIdx, int iCookie, ref uint uiSubscriptionID)
		{
			lock (m_gEngine.m_Lock)
				return m_gEngine.Subscribe(iCookie, "SubTableChanged", iTbExIdx, ref uiSubscriptionID);
		}

		public void Dispose()
		{
		}
	}

	public abstract class CIEventTblEx00Net : IDisposable
	{
		public virtual int EventSubTableChanged(uint uiSubscriptionID, ITblEx00.SubTableChangedType[] gTable)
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
