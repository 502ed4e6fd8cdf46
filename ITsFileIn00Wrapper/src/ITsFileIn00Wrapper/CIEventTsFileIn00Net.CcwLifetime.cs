/*
 * Creates the native callback object that carries the engine's events to this object, and
 * releases it, with its subscriptions, on Cleanup.
 */
using System;

namespace ITsFileIn00Wrapper
{
	public abstract partial class CIEventTsFileIn00Net
	{
		public unsafe CIEventTsFileIn00Net()
		{
			m_pIEventTsFileIn00Ccw = NativeModule.CreateCcw<CIEventTsFileIn00Ccw>(this);
		}

		~CIEventTsFileIn00Net()
		{
			dispose();
		}

		private unsafe void Cleanup()
		{
			if (m_pIEventTsFileIn00Ccw != null)
			{
				NativeModule.ReleaseCcw(m_pIEventTsFileIn00Ccw);
				m_pIEventTsFileIn00Ccw = null;
			}
		}
	}
}
