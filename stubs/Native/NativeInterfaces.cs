/*
 * Stand-in for the native side of the engine's ITsIn00, ITsOut00, ITsFileIn00 and ITblIns00
 * components, as the project's wrappers (ITblIns00, ITsFileIn00Wrapper, ITsIn00, ITsOut00) hold it
 * by raw pointer: each control interface is a block of unmanaged memory whose first word is its
 * reference count, and its calls go to the one in-process engine object; each event sink (Ccw)
 * holds a weak handle to its managed event object; NativeModule allocates and releases these blocks
 * and drops a sink's subscriptions.
 */
using System;
using System.Runtime.InteropServices;
using IUnknownWrapper;

public static unsafe class NativeModule
{
	internal static T* QueryInterface<T>(CIUnknownRcw gIunkRcw) where T : unmanaged
	{
		// The wrapped IUnknown is ignored here: each call allocates a new zeroed block whose first
		// word, the reference count, is set to 1. COM's QueryInterface instead asks the object
		// itself for the interface and adds a reference to it.
		T* pItf = (T*)Marshal.AllocHGlobal(sizeof(T));
		*pItf = default(T);
		*(int*)pItf = 1;
		return pItf;
	}

	internal static T* CreateCcw<T>(object gEventNet) where T : unmanaged
	{
		// The sink block holds only a weak handle and no reference count, so its event object can
		// be collected while the block still exists. A COM callable wrapper keeps its managed
		// object alive for as long as references to it remain.
		T* pCcw = (T*)Marshal.AllocHGlobal(sizeof(T));
		*(IntPtr*)pCcw = GCHandle.ToIntPtr(GCHandle.Alloc(gEventNet, GCHandleType.Weak));
		return pCcw;
	}

	internal static object CcwTarget(void* pCcw)
	{
		return GCHandle.FromIntPtr(*(IntPtr*)pCcw).Target;
	}

	internal static void Release(void* pItf)
	{
		// The block is freed at once and its count is never read or lowered, whereas a COM Release
		// frees the object only when its reference count falls to zero.
		Marshal.FreeHGlobal((IntPtr)pItf);
	}

	internal static void ReleaseCcw(void* pCcw)
	{
		ReleaseCcwSubscriptions(pCcw);
		GCHandle.FromIntPtr(*(IntPtr*)pCcw).Free();
		Marshal.FreeHGlobal((IntPtr)pCcw);
	}

	public static void ReleaseCcwSubscriptions(void* pCcw)
	{
		CSwMuxEngine gEngine = CSwMuxEngine.GetEngine();
		lock (gEngine.m_Lock)
			gEngine.Unadvise(CcwTarget(pCcw));
	}

	public static void ReleaseSubscriptions(void* pCcw)
	{
		ReleaseCcwSubscriptions(pCcw);
	}
}

public struct CIEventTblIns00Ccw { public IntPtr m_hEventNet; }
public struct CIEventTsFileIn00Ccw { public IntPtr m_hEventNet; }
public struct NativeEventSink { public IntPtr m_hEventNet; }

// ITsIn00 control interface
public struct NativeInterface
{
	public int m_iRefCount;

	public int SetTsiParam(int iInTsIdx, string gParName, string gParValue)
	{
		CSwMuxEngine gEngine = CSwMuxEngine.GetEngine();
		lock (gEngine.m_Lock)
			return gEngine.TsIn(iInTsIdx).SetParam(gParName, gParValue);
	}

	public int GetInputStatus(int iInTsIdx, ref ITsIn00.PacketSize PckSize, ref ITsIn00.InvalidBytes NumInv, ref ITsIn00.ClockDetect ClkDet,
							  ref ITsIn00.ClockLock AsiLock, ref ITsIn00.RateStatus RateOk, ref ITsIn00.SignalInvert AsiInv)
	{
		PckSize = ITsIn00.PacketSize.Invalid;
		NumInv = ITsIn00.InvalidBytes.None;
		ClkDet = ITsIn00.ClockDetect.NoClock;
		AsiLock = ITsIn00.ClockLock.NoLock;
		RateOk = ITsIn00.RateStatus.RateTooLow;
		AsiInv = ITsIn00.SignalInvert.Normal;
		return 0;
	}

	public int GetVrSptsStatus(int iInTsIdx, ref ITsIn00.VrSptsStatus VrSptsStatus)
	{
		VrSptsStatus = ITsIn00.VrSptsStatus.NoPcrsInTs;
		return 0;
	}

	public int GetInputBitrates(int iInTsIdx, ref int iTunerBitrate, ref int iNominalBitrate)
	{
		iTunerBitrate = 0;
		iNominalBitrate = 0;
		return 0;
	}

	public int GetAllPidBitrates(int iInTsIdx, ref ITsIn00.BitrateInfoType[] gBitrateInfo)
	{
		gBitrateInfo = new ITsIn00.BitrateInfoType[0];
		return 0;
	}
}

// ITsOut00 control interface
public struct CIControlTsOut00
{
	public int m_iRefCount;

	public int SetTsoParam(int iOutTsIdx, string gParName, string gParValue)
	{
		CSwMuxEngine gEngine = CSwMuxEngine.GetEngine();
		lock (gEngine.m_Lock)
			return gEngine.TsOut(iOutTsIdx).SetParam(gParName, gParValue);
	}

	public int GetTsRecordStatus(int iOutTsIdx, ref ITsOut00.RecordStatus eRecordStatus, ref long liFileSize, ref bool bRecording)
	{
		CSwMuxEngine gEngine = CSwMuxEngine.GetEngine();
		lock (gEngine.m_Lock)
			gEngine.TsOut(iOutTsIdx).GetRecordStatus(ref eRecordStatus, ref liFileSize, ref bRecording);
		return 0;
	}

	public int GetIpLinkStatus(int iOutTsIdx, ref ITsOut00.IpLinkStatus eIpLinkStatus)
	{
		eIpLinkStatus = ITsOut00.IpLinkStatus.LinkOk;
		return 0;
	}
}

// ITsFileIn00 control interface
public struct CxIControlTsFileIn00
{
	public int m_iRefCount;

	public int SetTfiParam(int iInTsIdx, string gParName, string gParValue)
	{
		CSwMuxEngine gEngine = CSwMuxEngine.GetEngine();
		lock (gEngine.m_Lock)
			return gEngine.TsIn(iInTsIdx).SetParam(gParName, gParValue);
	}

	public int SetPlayList(int iInTsIdx, ITsFileIn00.PlayListItemType[] gPlayListItems)
	{
		CSwMuxEngine gEngine = CSwMuxEngine.GetEngine();
		lock (gEngine.m_Lock)
			return PlayerChanged(gEngine, iInTsIdx, gEngine.Player(iInTsIdx).SetPlayList(gPlayListItems, gEngine.Extractor(iInTsIdx)));
	}

	public int SetFilePlayPosition(int iInTsIdx, int iFileIid, long liFileOffset)
	{
		CSwMuxEngine gEngine = CSwMuxEngine.GetEngine();
		lock (gEngine.m_Lock)
			return PlayerChanged(gEngine, iInTsIdx, gEngine.Player(iInTsIdx).SetPosition(iFileIid, liFileOffset, gEngine.Extractor(iInTsIdx)));
	}

	public int SetFilePlayPause(int iInTsIdx, bool bFilePlay)
	{
		CSwMuxEngine gEngine = CSwMuxEngine.GetEngine();
		lock (gEngine.m_Lock)
			return PlayerChanged(gEngine, iInTsIdx, gEngine.Player(iInTsIdx).SetPlayPause(bFilePlay));
	}

	public int SetFileLoopMode(int iInTsIdx, ITsFileIn00.LoopModeType LoopMode)
	{
		CSwMuxEngine gEngine = CSwMuxEngine.GetEngine();
		lock (gEngine.m_Lock)
			gEngine.Player(iInTsIdx).SetLoopMode(LoopMode);
		return 0;
	}

	public int SetFileBitrate(int iInTsIdx, int iFileBitrate)
	{
		CSwMuxEngine gEngine = CSwMuxEngine.GetEngine();
		lock (gEngine.m_Lock)
			gEngine.Player(iInTsIdx).SetBitrate(iFileBitrate);
		return 0;
	}

	public int GetFileBitrate(int iInTsIdx, ref int iFileBitrate)
	{
		CSwMuxEngine gEngine = CSwMuxEngine.GetEngine();
		lock (gEngine.m_Lock)
			iFileBitrate = gEngine.Player(iInTsIdx).GetBitrate();
		return 0;
	}

	public int GetAllPidBitrates(int iInTsIdx, ref ITsFileIn00.BitrateInfoType[] gBitrateInfo)
	{
		CSwMuxEngine gEngine = CSwMuxEngine.GetEngine();
		lock (gEngine.m_Lock)
			gBitrateInfo = CSwMuxEngine.BitrateInfos(gEngine.PlayerPidRates(iInTsIdx),
				(iPid, iBitrate) => new ITsFileIn00.BitrateInfoType { iPid = iPid, iBitrate = iBitrate });
		return 0;
	}

	public int GetMaxPlayListSize(int iInTsIdx, ref int iMaxPlayListSize)
	{
		iMaxPlayListSize = 100;
		return 0;
	}

	public int GetFilePlayStatusInfo(int iInTsIdx, ref ITsFileIn00.PlayerStatusType PlayerStatus, ref int iTsBitrate, ref bool bActivePosition,
									 ref int iFileIid, ref long liFileSize, ref int iNumLoops, ref long liCurPosition, ref ValueType gPlayInfo)
	{
		CSwMuxEngine gEngine = CSwMuxEngine.GetEngine();
		lock (gEngine.m_Lock)
			gEngine.Player(iInTsIdx).GetStatus(ref PlayerStatus, ref iTsBitrate, ref bActivePosition, ref iFileIid, ref liFileSize,
											   ref iNumLoops, ref liCurPosition, ref gPlayInfo);
		return 0;
	}

	public unsafe int Advice(CIEventTsFileIn00Ccw* pCcw, ref int iCookie)
	{
		CSwMuxEngine gEngine = CSwMuxEngine.GetEngine();
		lock (gEngine.m_Lock)
			return gEngine.Advice(NativeModule.CcwTarget(pCcw), ref iCookie);
	}

	public int Subscribe(int iInTsIdx, int iCookie, string gEvent, ref uint uiSubscriptionID)
	{
		CSwMuxEngine gEngine = CSwMuxEngine.GetEngine();
		lock (gEngine.m_Lock)
			return gEngine.Subscribe(iCookie, gEvent, iInTsIdx, ref uiSubscriptionID);
	}

	private static int PlayerChanged(CSwMuxEngine gEngine, int iInTsIdx, bool bChanged)
	{
		if (bChanged)
			gEngine.Raise<ITsFileIn00Wrapper.CIEventTsFileIn00Net>("FilePlayingStatusChanged", iInTsIdx, (s, id) => s.EventFilePlayingStatusChanged(id));
		return 0;
	}
}

// ITblIns00 control interface
public struct IControlTblIns00Native
{
	public int m_iRefCount;

	public int Cycle(int iTbInsIdx, ITblIns00.SubTableKeyType[] gSubTableKey, ITblIns00.CyclePropertiesType[] gCycleProperties, int iTimeUpdateOffset)
	{
		CSwMuxEngine gEngine = CSwMuxEngine.GetEngine();
		lock (gEngine.m_Lock)
			return InserterChanged(gEngine, iTbInsIdx, gEngine.Inserter(iTbInsIdx).Cycle(gSubTableKey, gCycleProperties, iTimeUpdateOffset));
	}

	public int SetSubTable(int iTbInsIdx, ITblIns00.SubTableKeyType gSubTableKey, ITblIns00.SectionHolderType[] gSectionHolders)
	{
		CSwMuxEngine gEngine = CSwMuxEngine.GetEngine();
		lock (gEngine.m_Lock)
			return InserterChanged(gEngine, iTbInsIdx, gEngine.Inserter(iTbInsIdx).SetSubTable(gSubTableKey, gSectionHolders));
	}

	public int SetPsiSiMaxBitrate(int iTbInsIdx, int iMaxBitrate)
	{
		CSwMuxEngine gEngine = CSwMuxEngine.GetEngine();
		lock (gEngine.m_Lock)
		{
			gEngine.Inserter(iTbInsIdx).m_iMaxBitrate = iMaxBitrate;
			return InserterChanged(gEngine, iTbInsIdx, 0);
		}
	}

	public int GetPsiSiBitrate(int iTbInsIdx, ref int iPsiSiBitrate)
	{
		CSwMuxEngine gEngine = CSwMuxEngine.GetEngine();
		lock (gEngine.m_Lock)
			iPsiSiBitrate = gEngine.Inserter(iTbInsIdx).m_iPsiSiBitrate;
		return 0;
	}

	public int SetTblInsParam(int iTblInsIdx, string gParName, string gParValue)
	{
		CSwMuxEngine gEngine = CSwMuxEngine.GetEngine();
		lock (gEngine.m_Lock)
			return gEngine.Inserter(iTblInsIdx).SetParam(gParName, gParValue);
	}

	public unsafe int Advice(CIEventTblIns00Ccw* pCcw, ref int iCookie)
	{
		CSwMuxEngine gEngine = CSwMuxEngine.GetEngine();
		lock (gEngine.m_Lock)
			return gEngine.Advice(NativeModule.CcwTarget(pCcw), ref iCookie);
	}

	public int Subscribe(int iTbInsIdx, int iCookie, string gEvent, ref uint uiSubscriptionID)
	{
		CSwMuxEngine gEngine = CSwMuxEngine.GetEngine();
		lock (gEngine.m_Lock)
			return gEngine.Subscribe(iCookie, gEvent, iTbInsIdx, ref uiSubscriptionID);
	}

	// The PSI/SI rate follows the inserter's subtables and settings; its sinks hear when the cycling status changes
	private static int InserterChanged(CSwMuxEngine gEngine, int iTbInsIdx, int iResult)
	{
		CTableInserter gInserter = gEngine.Inserter(iTbInsIdx);
		if (gInserter.UpdatePsiSiBitrate())
			gEngine.Raise<ITblIns00Wrapper.CIEventTblIns00Net>("TargetCyclingStatus", iTbInsIdx, (s, id) => s.EventTargetCyclingStatus(id, gInserter.m_CyclingStatus));
		return iResult;
	}
}
