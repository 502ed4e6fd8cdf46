/*
 * Managed wrapper around a native interface pointer, with overloads that forward to fuller
 * overloads of the partial class. The shorter Cycle, SetPsiSiMaxBitrate and SetTblInsParam
 * overloads fill their missing trailing arguments with null. Each of Destruct and both Dispose
 * paths calls ReleaseInterface to free the native interface.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using TridWrapper;

namespace ITblIns00Wrapper;
public partial class CIControlTblIns00Rcw : IDisposable
{
	/// <summary>
	/// Native interface pointer, freed through ReleaseInterface.
	/// </summary>
	private unsafe IControlTblIns00Native* m_pItf;

	private void Destruct()
	{
		ReleaseInterface();
	}

	public int Cycle(int iTbInsIdx, ITblIns00.SubTableKeyType[] gSubTableKey, ITblIns00.CyclePropertiesType[] gCycleProperties, int iTimeUpdateOffset)
	{
		// Both trailing optional arguments are passed as null.
		return Cycle(iTbInsIdx, gSubTableKey, gCycleProperties, iTimeUpdateOffset, null, null);
	}

	public int Cycle(int iTbInsIdx, ITblIns00.SubTableKeyType[] gSubTableKey, ITblIns00.CyclePropertiesType[] gCycleProperties, int iTimeUpdateOffset, ValueType gUtcTime)
	{
		// Only the final optional argument is null here.
		return Cycle(iTbInsIdx, gSubTableKey, gCycleProperties, iTimeUpdateOffset, gUtcTime, null);
	}

	public int SetPsiSiMaxBitrate(int iTbInsIdx, int iMaxBitrate)
	{
		return SetPsiSiMaxBitrate(iTbInsIdx, iMaxBitrate, null, null);
	}

	public int SetPsiSiMaxBitrate(int iTbInsIdx, int iMaxBitrate, ValueType gUtcTime)
	{
		return SetPsiSiMaxBitrate(iTbInsIdx, iMaxBitrate, gUtcTime, null);
	}

	public int SetTblInsParam(int iTblInsIdx, string gParName, string gParValue)
	{
		return SetTblInsParam(iTblInsIdx, gParName, gParValue, null, null);
	}

	public int SetTblInsParam(int iTblInsIdx, string gParName, string gParValue, ValueType gUtcTime)
	{
		return SetTblInsParam(iTblInsIdx, gParName, gParValue, gUtcTime, null);
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		// Both branches call ReleaseInterface, so the native interface is released whether or not
		// the call comes from Dispose().
		if (disposing)
		{
			ReleaseInterface();
			return;
		}
		ReleaseInterface();
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		// The interface is already released, so the runtime need not run this object's finalizer.
		GC.SuppressFinalize(this);
		// Keeps this object reachable until the release above has finished.
		GC.KeepAlive(this);
	}
}
