/*
 * Stand-in for the native engine's IPidMap00Wrapper (PID mapper): keeps the mapping each PID
 * mapper is given, each entry with the input it comes from, and counts the PID mappers that hold
 * one.
 */
using System;
using IUnknownWrapper;

namespace IPidMap00Wrapper
{
	public class CIControlPidMap00Rcw : IDisposable
	{
		private CSwMuxEngine m_gEngine;

		public CIControlPidMap00Rcw(CIUnknownRcw gIunkRcw)
		{
			m_gEngine = CSwMuxEngine.GetEngine();
		}

		public int GetNumPidMaps(ref int iNumPidMaps, ref int iHresultCode)
		{
			lock (m_gEngine.m_Lock)
				iNumPidMaps = m_gEngine.NumPidMaps();
			iHresultCode = 0;
			return 0;
		}

		public int SetPidMapping(int iPidMapIdx, IPidMap00.PidMapType[] gPidMapping)
		{
			lock (m_gEngine.m_Lock)
				m_gEngine.SetPidMapping(iPidMapIdx, gPidMapping);
			return 0;
		}

		public void Dispose()
		{
		}
	}
}
