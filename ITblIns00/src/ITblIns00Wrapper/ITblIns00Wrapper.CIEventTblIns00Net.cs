/*
 * Abstract base for receiving table-inserter events, holding a pointer to a native callable
 * wrapper. GetIEventTblIns00Ccw exposes that pointer as an IntPtr. Subclasses override the virtual
 * Event methods, and each one that is not overridden does nothing and returns 0.
 * ReleaseSubscriptions passes the pointer to NativeModule.ReleaseCcwSubscriptions. Destruct and
 * both Dispose paths free the wrapper through ReleaseCcw.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using TridWrapper;

namespace ITblIns00Wrapper;
public abstract partial class CIEventTblIns00Net : IDisposable
{
	/// <summary>
	/// Native wrapper pointer, freed through ReleaseCcw.
	/// </summary>
	private unsafe CIEventTblIns00Ccw* m_pIEventTblIns00Ccw;

	private void Destruct()
	{
		ReleaseCcw();
	}

	public unsafe IntPtr GetIEventTblIns00Ccw()
	{
		IntPtr result = new IntPtr(m_pIEventTblIns00Ccw);
		// Stops this object from being collected before the pointer has been read.
		GC.KeepAlive(this);
		return result;
	}

	public unsafe void ReleaseSubscriptions()
	{
		NativeModule.ReleaseCcwSubscriptions(m_pIEventTblIns00Ccw);
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Default handler ignores the event and returns 0.
	/// </summary>
	public virtual int EventTargetCyclingStatus(uint uiSubscriptionID, ITblIns00.CycleBoundType CyclingStatus)
	{
		return 0;
	}

	public virtual int EventSubTableDroppingStatus(uint uiSubscriptionID, ITblIns00.CycleBoundType DroppingStatus)
	{
		return 0;
	}

	public virtual int EventCycleSettingsError(uint uiSubscriptionID, ITblIns00.CycleErrorType CycleError)
	{
		return 0;
	}

	public virtual int EventPsiSiBitrateHigherThan(uint uiSubscriptionID, int iPsiSiBitrate)
	{
		return 0;
	}

	public virtual int EventPsiSiBitrateLowerThan(uint uiSubscriptionID, int iPsiSiBitrate)
	{
		return 0;
	}

	public virtual int EventInserterBufferLimit(uint uiSubscriptionID, ITblIns00.BufferLimitType LimitMask)
	{
		return 0;
	}

	public virtual int EventBufferLimit(uint uiSubscriptionID, ITblIns00.BufferLimitType LimitMask)
	{
		return 0;
	}

	/// <summary>
	/// Receives two separate BufferLimitType masks, and each may combine several flags.
	/// </summary>
	public virtual int EventBufferOverflow(uint uiSubscriptionID, ITblIns00.BufferLimitType InserterOverflowMask, ITblIns00.BufferLimitType TotalOverflowMask)
	{
		return 0;
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		// Both branches call ReleaseCcw, so the wrapper is freed on either path.
		if (disposing)
		{
			ReleaseCcw();
			return;
		}
		ReleaseCcw();
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}
