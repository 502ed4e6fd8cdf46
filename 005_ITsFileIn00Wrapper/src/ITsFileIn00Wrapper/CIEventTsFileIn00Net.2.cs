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
