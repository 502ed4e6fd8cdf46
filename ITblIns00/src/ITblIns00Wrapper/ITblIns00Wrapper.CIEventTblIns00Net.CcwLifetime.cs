/*
 * Creates the native callback object that routes events to this instance, and releases it at most
 * once by clearing the pointer afterwards.
 */
using System;

namespace ITblIns00Wrapper;
public abstract partial class CIEventTblIns00Net
{
	public unsafe CIEventTblIns00Net()
	{
		m_pIEventTblIns00Ccw = NativeModule.CreateCcw<CIEventTblIns00Ccw>(this);
	}

	~CIEventTblIns00Net()
	{
		Destruct();
	}

	private unsafe void ReleaseCcw()
	{
		if (m_pIEventTblIns00Ccw != null)
		{
			NativeModule.ReleaseCcw(m_pIEventTblIns00Ccw);
			m_pIEventTblIns00Ccw = null;
		}
	}
}
