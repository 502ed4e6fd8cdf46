/*
 * Forwards calls that configure one input stream of the native file-input control, chosen by
 * iInTsIdx, to fuller overloads of the same name. Every setter has two short forms, one without a
 * time and one with a UTC time, and both pass null as the final argument. Disposal hands off to
 * Cleanup.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using ITsFileIn00;
using TridWrapper;

namespace ITsFileIn00Wrapper
{
	public partial class CIControlTsFileIn00Rcw : IDisposable
	{
		/// <summary>
		/// Raw native interface pointer, so the garbage collector does not track what it points to
		/// and its lifetime follows disposal.
		/// </summary>
		private unsafe CxIControlTsFileIn00* m_pItf;

		private void dispose()
		{
			Cleanup();
		}

		public int SetTransparent(int iInTsIdx, [MarshalAs(UnmanagedType.U1)] bool bTransparent)
		{
			// System.ValueType is a class, so default(ValueType) is null, and this form sends a
			// null time exactly as if the time were passed as null.
			return SetTransparent(iInTsIdx, bTransparent, default(ValueType), null);
		}

		public int SetTransparent(int iInTsIdx, [MarshalAs(UnmanagedType.U1)] bool bTransparent, ValueType gUtcTime)
		{
			return SetTransparent(iInTsIdx, bTransparent, gUtcTime, null);
		}

		public int SetMaxProdBitrate(int iInTsIdx, int iMaxProdBitrate)
		{
			return SetMaxProdBitrate(iInTsIdx, iMaxProdBitrate, default(ValueType), null);
		}

		public int SetMaxProdBitrate(int iInTsIdx, int iMaxProdBitrate, ValueType gUtcTime)
		{
			return SetMaxProdBitrate(iInTsIdx, iMaxProdBitrate, gUtcTime, null);
		}

		/// <summary>
		/// The PID array is passed on as given, with no copy or check here, so a null or empty
		/// array reaches the fuller overload unchanged.
		/// </summary>
		public int SetCtrlEnabledPids(int iInTsIdx, int[] gPids)
		{
			return SetCtrlEnabledPids(iInTsIdx, gPids, default(ValueType), null);
		}

		public int SetCtrlEnabledPids(int iInTsIdx, int[] gPids, ValueType gUtcTime)
		{
			return SetCtrlEnabledPids(iInTsIdx, gPids, gUtcTime, null);
		}

		/// <summary>
		/// The playlist array is forwarded unchanged; each item carries its own file ID, bitrate,
		/// byte range, loop count and start time.
		/// </summary>
		public int SetPlayList(int iInTsIdx, PlayListItemType[] gPlayListItems)
		{
			return SetPlayList(iInTsIdx, gPlayListItems, default(ValueType), null);
		}

		public int SetPlayList(int iInTsIdx, PlayListItemType[] gPlayListItems, ValueType gUtcTime)
		{
			return SetPlayList(iInTsIdx, gPlayListItems, gUtcTime, null);
		}

		/// <summary>
		/// Position is a file ID plus a 64-bit offset, so offsets past the int range fit.
		/// </summary>
		public int SetFilePlayPosition(int iInTsIdx, int iFileIid, long liFileOffset)
		{
			return SetFilePlayPosition(iInTsIdx, iFileIid, liFileOffset, default(ValueType), null);
		}

		public int SetFilePlayPosition(int iInTsIdx, int iFileIid, long liFileOffset, ValueType gUtcTime)
		{
			return SetFilePlayPosition(iInTsIdx, iFileIid, liFileOffset, gUtcTime, null);
		}

		public int SetFilePlayPause(int iInTsIdx, [MarshalAs(UnmanagedType.U1)] bool bFilePlay)
		{
			return SetFilePlayPause(iInTsIdx, bFilePlay, default(ValueType), null);
		}

		public int SetFilePlayPause(int iInTsIdx, [MarshalAs(UnmanagedType.U1)] bool bFilePlay, ValueType gUtcTime)
		{
			return SetFilePlayPause(iInTsIdx, bFilePlay, gUtcTime, null);
		}

		public int SetFileLoopMode(int iInTsIdx, LoopModeType LoopMode)
		{
			return SetFileLoopMode(iInTsIdx, LoopMode, default(ValueType), null);
		}

		public int SetFileLoopMode(int iInTsIdx, LoopModeType LoopMode, ValueType gUtcTime)
		{
			return SetFileLoopMode(iInTsIdx, LoopMode, gUtcTime, null);
		}

		public int SetFileBitrate(int iInTsIdx, int iFileBitrate)
		{
			return SetFileBitrate(iInTsIdx, iFileBitrate, default(ValueType), null);
		}

		public int SetFileBitrate(int iInTsIdx, int iFileBitrate, ValueType gUtcTime)
		{
			return SetFileBitrate(iInTsIdx, iFileBitrate, gUtcTime, null);
		}

		public int SetCtyCtrCorrection(int iInTsIdx, [MarshalAs(UnmanagedType.U1)] bool bCtyCtrCorrection)
		{
			return SetCtyCtrCorrection(iInTsIdx, bCtyCtrCorrection, default(ValueType), null);
		}

		public int SetCtyCtrCorrection(int iInTsIdx, [MarshalAs(UnmanagedType.U1)] bool bCtyCtrCorrection, ValueType gUtcTime)
		{
			return SetCtyCtrCorrection(iInTsIdx, bCtyCtrCorrection, gUtcTime, null);
		}

		public int SetPcrDiscIndication(int iInTsIdx, [MarshalAs(UnmanagedType.U1)] bool bPcrDiscIndication)
		{
			return SetPcrDiscIndication(iInTsIdx, bPcrDiscIndication, default(ValueType), null);
		}

		public int SetPcrDiscIndication(int iInTsIdx, [MarshalAs(UnmanagedType.U1)] bool bPcrDiscIndication, ValueType gUtcTime)
		{
			return SetPcrDiscIndication(iInTsIdx, bPcrDiscIndication, gUtcTime, null);
		}

		/// <summary>
		/// Name and value are plain strings passed on without any check here.
		/// </summary>
		public int SetTfiParam(int iInTsIdx, string gParName, string gParValue)
		{
			return SetTfiParam(iInTsIdx, gParName, gParValue, default(ValueType), null);
		}

		public int SetTfiParam(int iInTsIdx, string gParName, string gParValue, ValueType gUtcTime)
		{
			return SetTfiParam(iInTsIdx, gParName, gParValue, gUtcTime, null);
		}

		/// <summary>
		/// Cleanup runs whether the flag is true or false, so every caller of this method reaches
		/// the same work.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				Cleanup();
				return;
			}
			Cleanup();
		}

		public void Dispose()
		{
			Dispose(true);
			// Cleanup has already run, so the runtime is told not to finalize this object;
			// KeepAlive keeps it reachable until both calls finish.
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
