/*
 * The constructor, release and full-argument forms of the file-input control, its getters and
 * its event subscriptions. Play list, position, play/pause, loop mode and bitrate go to the native
 * interface's calls of the same name; the other setters travel, as the input control's do, as a
 * brace-wrapped decimal string under a fixed parameter name through SetTfiParam.
 */
using System;
using System.Runtime.InteropServices;
using ITsFileIn00;
using IUnknownWrapper;
using TridWrapper;

namespace ITsFileIn00Wrapper
{
	public partial class CIControlTsFileIn00Rcw
	{
		/// <summary>
		/// Stores the interface taken from the IUnknown wrapper; every later call goes through this
		/// pointer until Cleanup clears it.
		/// </summary>
		public unsafe CIControlTsFileIn00Rcw(CIUnknownRcw gIunkRcw)
		{
			m_pItf = NativeModule.QueryInterface<CxIControlTsFileIn00>(gIunkRcw);
		}

		/// <summary>
		/// Runs only when Dispose has not suppressed finalization, and reaches Cleanup through
		/// dispose.
		/// </summary>
		~CIControlTsFileIn00Rcw()
		{
			dispose();
		}

		private unsafe void Cleanup()
		{
			// The null check and the reset let Cleanup run again without releasing twice, whether
			// it is reached from Dispose or from the finalizer.
			if (m_pItf != null)
			{
				NativeModule.Release(m_pItf);
				m_pItf = null;
			}
		}

		public int SetTransparent(int iInTsIdx, [MarshalAs(UnmanagedType.U1)] bool bTransparent, ValueType gUtcTime, CTrid gTrid)
		{
			// A bool goes out as "{1}" for true or "{0}" for false.
			return SetTfiParam(iInTsIdx, "Transparent", "{" + (bTransparent ? 1 : 0) + "}", gUtcTime, gTrid);
		}

		public int SetMaxProdBitrate(int iInTsIdx, int iMaxProdBitrate, ValueType gUtcTime, CTrid gTrid)
		{
			// The integer is written in decimal inside braces, so 5000000 becomes "{5000000}".
			return SetTfiParam(iInTsIdx, "MaxProdBitrate", "{" + iMaxProdBitrate + "}", gUtcTime, gTrid);
		}

		public int SetCtrlEnabledPids(int iInTsIdx, int[] gPids, ValueType gUtcTime, CTrid gTrid)
		{
			// PIDs are joined with commas and no spaces: {100, 200} gives "{100,200}", and a null
			// or empty array gives "{}".
			return SetTfiParam(iInTsIdx, "CtrlEnabledPids", "{" + string.Join(",", gPids ?? new int[0]) + "}", gUtcTime, gTrid);
		}

		public int SetCtyCtrCorrection(int iInTsIdx, [MarshalAs(UnmanagedType.U1)] bool bCtyCtrCorrection, ValueType gUtcTime, CTrid gTrid)
		{
			return SetTfiParam(iInTsIdx, "CtyCtrCorrection", "{" + (bCtyCtrCorrection ? 1 : 0) + "}", gUtcTime, gTrid);
		}

		public int SetPcrDiscIndication(int iInTsIdx, [MarshalAs(UnmanagedType.U1)] bool bPcrDiscIndication, ValueType gUtcTime, CTrid gTrid)
		{
			return SetTfiParam(iInTsIdx, "PcrDiscIndication", "{" + (bPcrDiscIndication ? 1 : 0) + "}", gUtcTime, gTrid);
		}

		public unsafe int SetTfiParam(int iInTsIdx, string gParName, string gParValue, ValueType gUtcTime, CTrid gTrid)
		{
			// Every typed setter above ends here, and the native result code is returned as is.
			int result = m_pItf->SetTfiParam(iInTsIdx, gParName, gParValue);
			// Stops the wrapper, and so m_pItf, from being finalized before the native call has
			// returned.
			GC.KeepAlive(this);
			return result;
		}

		public unsafe int SetPlayList(int iInTsIdx, PlayListItemType[] gPlayListItems, ValueType gUtcTime, CTrid gTrid)
		{
			int result = m_pItf->SetPlayList(iInTsIdx, gPlayListItems);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe int SetFilePlayPosition(int iInTsIdx, int iFileIid, long liFileOffset, ValueType gUtcTime, CTrid gTrid)
		{
			// The 64-bit offset reaches the native call unchanged, so positions past 2 GiB into a
			// file can be set.
			int result = m_pItf->SetFilePlayPosition(iInTsIdx, iFileIid, liFileOffset);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe int SetFilePlayPause(int iInTsIdx, [MarshalAs(UnmanagedType.U1)] bool bFilePlay, ValueType gUtcTime, CTrid gTrid)
		{
			int result = m_pItf->SetFilePlayPause(iInTsIdx, bFilePlay);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe int SetFileLoopMode(int iInTsIdx, LoopModeType LoopMode, ValueType gUtcTime, CTrid gTrid)
		{
			int result = m_pItf->SetFileLoopMode(iInTsIdx, LoopMode);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe int SetFileBitrate(int iInTsIdx, int iFileBitrate, ValueType gUtcTime, CTrid gTrid)
		{
			int result = m_pItf->SetFileBitrate(iInTsIdx, iFileBitrate);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe int GetFileBitrate(int iInTsIdx, ref int iFileBitrate)
		{
			int result = m_pItf->GetFileBitrate(iInTsIdx, ref iFileBitrate);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe int GetAllPidBitrates(int iInTsIdx, ref BitrateInfoType[] gBitrateInfo)
		{
			// The array is passed by ref, so the native call can replace the caller's array with
			// one it fills.
			int result = m_pItf->GetAllPidBitrates(iInTsIdx, ref gBitrateInfo);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe int GetMaxPlayListSize(int iInTsIdx, ref int iMaxPlayListSize)
		{
			int result = m_pItf->GetMaxPlayListSize(iInTsIdx, ref iMaxPlayListSize);
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// The player's status and bitrate, whether a file position is active, and the current
		/// file's id, size, loop count and byte position; gPlayInfo receives the current file's
		/// FilePlayInfoType, boxed.
		/// </summary>
		public unsafe int GetFilePlayStatusInfo(int iInTsIdx, ref PlayerStatusType PlayerStatus, ref int iTsBitrate,
												[MarshalAs(UnmanagedType.U1)] ref bool bActivePosition, ref int iFileIid, ref long liFileSize,
												ref int iNumLoops, ref long liCurPosition, ref ValueType gPlayInfo)
		{
			int result = m_pItf->GetFilePlayStatusInfo(iInTsIdx, ref PlayerStatus, ref iTsBitrate, ref bActivePosition, ref iFileIid,
													   ref liFileSize, ref iNumLoops, ref liCurPosition, ref gPlayInfo);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe int Advice(CIEventTsFileIn00Net gEventNet, ref int iCookie)
		{
			// The sink's callback pointer is cast back to its native type; once the sink has run
			// Cleanup, that pointer is null. The cookie written to iCookie is the one the
			// Subscribe methods below take.
			int result = m_pItf->Advice((CIEventTsFileIn00Ccw*)gEventNet.GetIEventTsFileIn00Ccw(), ref iCookie);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe int SubscribeFilePlayingStatusChanged(int iInTsIdx, int iCookie, ref uint uiSubscriptionID)
		{
			// The event is named by a fixed string, and the new subscription ID comes back through
			// uiSubscriptionID.
			int result = m_pItf->Subscribe(iInTsIdx, iCookie, "FilePlayingStatusChanged", ref uiSubscriptionID);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe int SubscribeInputBufferUnderflow(int iInTsIdx, int iCookie, ref uint uiSubscriptionID)
		{
			int result = m_pItf->Subscribe(iInTsIdx, iCookie, "InputBufferUnderflow", ref uiSubscriptionID);
			GC.KeepAlive(this);
			return result;
		}
	}
}
