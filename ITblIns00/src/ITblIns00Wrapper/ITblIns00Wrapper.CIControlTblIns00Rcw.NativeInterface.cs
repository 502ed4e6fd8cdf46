/*
 * Wraps the native table-inserter control. It obtains the native interface from an IUnknown
 * wrapper, passes each index-based call on to it, and returns the native result code unchanged.
 * Events take two steps: Advice registers a sink and yields a cookie, then each Subscribe call
 * names one event by a fixed string. m_pItf is shared by every call until ReleaseInterface clears
 * it.
 */
using System;
using IUnknownWrapper;
using TridWrapper;

namespace ITblIns00Wrapper;
public partial class CIControlTblIns00Rcw
{
	public unsafe CIControlTblIns00Rcw(CIUnknownRcw gIunkRcw)
	{
		// The pointer stays in m_pItf for all later calls until ReleaseInterface clears it.
		m_pItf = NativeModule.QueryInterface<IControlTblIns00Native>(gIunkRcw);
	}

	~CIControlTblIns00Rcw()
	{
		Destruct();
	}

	private unsafe void ReleaseInterface()
	{
		// Clearing the pointer after the release means a second call finds null and releases
		// nothing.
		if (m_pItf != null)
		{
			NativeModule.Release(m_pItf);
			m_pItf = null;
		}
	}

	public unsafe int Cycle(int iTbInsIdx, ITblIns00.SubTableKeyType[] gSubTableKey, ITblIns00.CyclePropertiesType[] gCycleProperties, int iTimeUpdateOffset, ValueType gUtcTime, CTrid gTrid)
	{
		int result = m_pItf->Cycle(iTbInsIdx, gSubTableKey, gCycleProperties, iTimeUpdateOffset);
		// Keeps the wrapper reachable until the native call returns, so its finalizer cannot
		// release m_pItf during the call.
		GC.KeepAlive(this);
		return result;
	}

	public unsafe int SetPsiSiMaxBitrate(int iTbInsIdx, int iMaxBitrate, ValueType gUtcTime, CTrid gTrid)
	{
		int result = m_pItf->SetPsiSiMaxBitrate(iTbInsIdx, iMaxBitrate);
		GC.KeepAlive(this);
		return result;
	}

	public unsafe int SetTblInsParam(int iTblInsIdx, string gParName, string gParValue, ValueType gUtcTime, CTrid gTrid)
	{
		int result = m_pItf->SetTblInsParam(iTblInsIdx, gParName, gParValue);
		GC.KeepAlive(this);
		return result;
	}

	// Hands the inserter the latest sections of one subtable.
	public unsafe int SetSubTable(int iTbInsIdx, ITblIns00.SubTableKeyType gSubTableKey, ITblIns00.SectionHolderType[] gSectionHolders)
	{
		int result = m_pItf->SetSubTable(iTbInsIdx, gSubTableKey, gSectionHolders);
		GC.KeepAlive(this);
		return result;
	}

	// The PSI/SI rate of the subtables that the inserter cycles.
	public unsafe int GetPsiSiBitrate(int iTbInsIdx, ref int iPsiSiBitrate)
	{
		int result = m_pItf->GetPsiSiBitrate(iTbInsIdx, ref iPsiSiBitrate);
		GC.KeepAlive(this);
		return result;
	}

	public unsafe int Advice(CIEventTblIns00Net gEventNet, ref int iCookie)
	{
		// The sink's callback pointer is cast back to its native type, and the cookie comes back
		// through iCookie.
		int result = m_pItf->Advice((CIEventTblIns00Ccw*)gEventNet.GetIEventTblIns00Ccw(), ref iCookie);
		GC.KeepAlive(this);
		return result;
	}

	/// <summary>
	/// iCookie is the value Advice wrote for the sink; the fixed string picks the event, and the
	/// new ID comes back through uiSubscriptionID.
	/// </summary>
	public unsafe int SubscribeTargetCyclingStatus(int iTbInsIdx, int iCookie, ref uint uiSubscriptionID)
	{
		int result = m_pItf->Subscribe(iTbInsIdx, iCookie, "TargetCyclingStatus", ref uiSubscriptionID);
		GC.KeepAlive(this);
		return result;
	}

	public unsafe int SubscribeSubTableDroppingStatus(int iTbInsIdx, int iCookie, ref uint uiSubscriptionID)
	{
		int result = m_pItf->Subscribe(iTbInsIdx, iCookie, "SubTableDroppingStatus", ref uiSubscriptionID);
		GC.KeepAlive(this);
		return result;
	}
}
