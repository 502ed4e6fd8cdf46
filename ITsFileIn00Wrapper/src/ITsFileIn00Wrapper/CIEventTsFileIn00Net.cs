/*
 * Serves as a base for receiving three native events, each identified by a subscription ID,
 * through virtual handlers that subclasses override. The native callback object is reached only
 * through a stored pointer, which can be handed out as an IntPtr or told to drop its
 * subscriptions.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace ITsFileIn00Wrapper
{

	public abstract partial class CIEventTsFileIn00Net : IDisposable
	{
		
		
		private unsafe CIEventTsFileIn00Ccw* m_pIEventTsFileIn00Ccw;
		
		[HandleProcessCorruptedStateExceptions]
		protected unsafe virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.Cleanup();
				return;
			}
			this.Cleanup();
		}
		
		public unsafe IntPtr GetIEventTsFileIn00Ccw()
		{
			IntPtr intPtr = new IntPtr(this.m_pIEventTsFileIn00Ccw);
			IntPtr result = intPtr;
			// Keeps this object reachable until the pointer has been read into the IntPtr.
			GC.KeepAlive(this);
			return result;
		}
		
		public unsafe void ReleaseSubscriptions()
		{
			NativeModule.ReleaseCcwSubscriptions(this.m_pIEventTsFileIn00Ccw);
			GC.KeepAlive(this);
		}
		
		public virtual int EventInputPacketsDropped(uint uiSubscriptionID)
		{
			return 0;
		}
		
		public virtual int EventInputBufferUnderflow(uint uiSubscriptionID)
		{
			return 0;
		}
		
		public virtual int EventFilePlayingStatusChanged(uint uiSubscriptionID)
		{
			return 0;
		}
		
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
		
		private void dispose()
		{
			this.Cleanup();
		}
	}
}
