using System;
using System.Threading;

namespace RmxRemotingMuxConfig
{
	// Class to fire and forget async
	public class AsyncHelper
	{
		public static void FireAndForget(Delegate d, params object[] args)
		{
			ThreadPool.QueueUserWorkItem(dynamicInvokeShim, new TargetInfo(d
				, args));
		}

		private class TargetInfo
		{
			private Delegate _target;

			private object[] _args;

			internal TargetInfo(Delegate d, object[] args)
			{
				_target = d;
				_args = args;
			}

			internal Delegate Target
			{
				get
				{
					return _target;
				}

				set
				{
					_target = value;
				}
			}

			internal object[] Args
			{
				get
				{
					return _args;
				}

				set
				{
					_args = value;
				}
			}

		}

		private static WaitCallback dynamicInvokeShim = new WaitCallback(DynamicInvokeShim);

		private static void DynamicInvokeShim(object o)
		{
			TargetInfo ti = (TargetInfo)o;
			ti.Target.DynamicInvoke(ti.Args);
		}
	}
}
