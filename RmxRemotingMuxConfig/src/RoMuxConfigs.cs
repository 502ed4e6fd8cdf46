/*
 * Serves the list of named RoMuxConfig objects over .NET remoting, together with notifications
 * about changes to the current configuration and about errors in it. All its state is static, so
 * every instance shares the same collection, handlers, error list and ApiMode, whether remoting
 * creates it or GetRoMuxConfigs does. Only the first instance initialises that state.
 * NewCurrentConfigSet and AddCurrentConfigErrors pass their events to AsyncHelper.FireAndForget.
 * The private raise helpers call each subscriber separately and drop any that throws.
 * RegisterService publishes the type as a singleton named RoMuxConfigs.
 */
using System;
using   System.Xml.Schema;
using GarleRio.Mux.MuxConfigItf;
using GarleRio.Mux.MuxConfigItf.Common;
using RemuxConfigData;
using System.Runtime.InteropServices;
using GarleRio.Mux.CommonTypes;

namespace RmxRemotingMuxConfig
{
	public class RoMuxConfigs : MarshalByRefObject, IMuxConfigs
	{
		static RoMuxConfigs m_RoMuxConfigs = null;
		static ItemCollection m_MuxConfigs = null;
		
		/// <summary>
		/// Only the first construction creates the static state and records itself in
		/// m_RoMuxConfigs. Later instances reuse that state and do not reset ApiMode or the error
		/// list.
		/// </summary>
		public RoMuxConfigs()
		{
			if (m_RoMuxConfigs == null)
			{
				m_MuxConfigs = new ItemCollection();
				m_RoMuxConfigs = this;
				m_ConfigErrors = new string[0];
				ApiMode = false;
			}
		}
		
		public static RoMuxConfigs GetRoMuxConfigs()
		{
			// The created object is discarded here because the constructor has already stored
			// itself in m_RoMuxConfigs.
			if (m_RoMuxConfigs == null)
				new RoMuxConfigs();
				
			return m_RoMuxConfigs;
		}
		
		[return:MarshalAs(UnmanagedType.U1)]
		public virtual bool IsAlive()
		{
			return true;
		}

		public virtual int Count
		{
			get
			{
				int cnt = m_MuxConfigs.NumItems;
			    // Keeps this instance reachable until the call on the static collection has
			    // finished.
			    GC.KeepAlive(this);
                return cnt;
			}
		}

		public virtual MuxConfig this[int idx]
		{
			get
			{
				MuxConfig muxCfg = (MuxConfig)m_MuxConfigs.GetItemAt(idx);
			    GC.KeepAlive(this);
                return muxCfg;
			}
		}

		public virtual void Clear()
		{
			m_MuxConfigs.ClearItems();
		}

		public virtual MuxConfig Add(string name)
		{
			// Each new config copies the current static ApiMode, so later changes to ApiMode don't
			// reach configs created earlier.
			MuxConfig mCfg = new RoMuxConfig(name, ApiMode);
			// Add returns null when AddItem reports failure with false passed; Set passes true and
			// returns the new config whatever AddItem reports.
			if (m_MuxConfigs.AddItem((CollectionItemType)mCfg, false) == true)
				return mCfg;
			else
				return null;
		}

		public virtual MuxConfig Set(string name)
		{
			MuxConfig mCfg = new RoMuxConfig(name, ApiMode);
			m_MuxConfigs.AddItem((CollectionItemType)mCfg, true);
			return mCfg;
		}
		
		[return:MarshalAs(UnmanagedType.U1)]
		public virtual bool Remove(string name)
		{
			bool removed = m_MuxConfigs.RemoveItem(name);
		    GC.KeepAlive(this);
            return removed;
		}

		public virtual void RemoveAt(int idx)
		{
			m_MuxConfigs.RemoveItemAt(idx);
		}

		public virtual MuxConfig Get(string name)
		{
			MuxConfig muxCfg = (MuxConfig)m_MuxConfigs.GetItem(name);
		    GC.KeepAlive(this);
            return muxCfg;
		}


		/// <summary>
		/// A null lease gives the remoted object an unlimited lifetime, so the lease manager never
		/// disconnects it.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}
		
		/// <summary>
		/// m_EvLock guards both handler chains while subscribing, unsubscribing and raising; m_Lock
		/// guards m_ConfigErrors.
		/// </summary>
		private static readonly object m_EvLock = new object();
		private static readonly object m_Lock = new object();

		public static bool ApiMode
		{
			[return:MarshalAs(UnmanagedType.U1)]
			get { return m_ApiMode; }
			[param:MarshalAs(UnmanagedType.U1)]
			set { m_ApiMode = value; }
		}
		static bool m_ApiMode;

		static MuxConfigChangedHandler m_CurrentConfigChanged;
		
		public virtual event MuxConfigChangedHandler CurrentConfigChanged
		{
		  add
		  {
			lock (m_EvLock)
			{
			  m_CurrentConfigChanged = (MuxConfigChangedHandler)(
				Delegate.Combine(m_CurrentConfigChanged, value));
			}
		  }
		  remove
		  {
			lock (m_EvLock)
			{
			  m_CurrentConfigChanged = (MuxConfigChangedHandler)(
				Delegate.Remove(m_CurrentConfigChanged, value));
			}
		  }
		}
	
		/// <summary>
		/// Invokes the whole chain on the caller's thread while holding the lock. A throwing
		/// handler stops the ones after it and the exception reaches the caller, unlike in
		/// RaiseCurrentConfigChangedEvent.
		/// </summary>
		public virtual void raise_CurrentConfigChanged(object sender, MuxConfigChangedEventArgs e)
		{
		  lock(m_EvLock)
		  {
			if (m_CurrentConfigChanged != null)
				m_CurrentConfigChanged(sender, e);
		  }
		}

		private void RaiseCurrentConfigChangedEvent(object sender, int versionNr)
		{
			lock (m_EvLock)
			{
				if (m_CurrentConfigChanged == null)
					return;
				
				MuxConfigChangedHandler handler = null;
				MuxConfigChangedEventArgs args = null;
				// Calls handlers one at a time from a snapshot, so one that throws is unsubscribed
				// without stopping the rest. Each handler receives this as sender and its own
				// args; the sender parameter is not forwarded.
				Delegate[] InvocationList = m_CurrentConfigChanged.GetInvocationList();
				for(int i=0; i<InvocationList.Length; i++)
				{
					try {
						handler = (MuxConfigChangedHandler)InvocationList[i];
							args         = new MuxConfigChangedEventArgs();
							args.VersionNr   = versionNr;
						handler(this, args);
					} catch (Exception) {
						m_CurrentConfigChanged = (MuxConfigChangedHandler)Delegate.Remove(m_CurrentConfigChanged, handler);
					}
				}
			}
		}

		static MuxConfigErrorHandler m_CurrentConfigError;
		
		public virtual event MuxConfigErrorHandler CurrentConfigError
		{
		  add
		  {
			lock (m_EvLock)
			{
			  m_CurrentConfigError = (MuxConfigErrorHandler)(
				Delegate.Combine(m_CurrentConfigError, value));
			}
		  }
		  remove
		  {
			lock (m_EvLock)
			{
			  m_CurrentConfigError = (MuxConfigErrorHandler)(
				Delegate.Remove(m_CurrentConfigError, value));
			}
		  }
		}
	
		public virtual void raise_CurrentConfigError(object sender, MuxConfigErrorEventArgs e)
		{
		  lock(m_EvLock)
		  {
			if (m_CurrentConfigError != null)
				m_CurrentConfigError(sender, e);
		  }
		}

		private void RaiseCurrentConfigErrorEvent(object sender, int versionNr)
		{
			lock (m_EvLock)
			{
				if (m_CurrentConfigError == null)
					return;
				
				MuxConfigErrorHandler handler = null;
				MuxConfigErrorEventArgs args = null;
				Delegate[] InvocationList = m_CurrentConfigError.GetInvocationList();
				for(int i=0; i<InvocationList.Length; i++)
				{
					try {
						handler = (MuxConfigErrorHandler)InvocationList[i];
							args         = new MuxConfigErrorEventArgs();
							args.VersionNr    = versionNr;
						handler(this, args);
					} catch (Exception) {
						m_CurrentConfigError = (MuxConfigErrorHandler)Delegate.Remove(m_CurrentConfigError, handler);
					}
				}
			}
		}

		/// <summary>
		/// Async methods
		/// </summary>
		delegate void CurrentConfigChangedDelegate(object sender, int versionNr);
		delegate void CurrentConfigErrorDelegate(object sender, int versionNr);

		/// <summary>
		/// SetCurrent() callback.
		/// </summary>
		public void NewCurrentConfigSet(int versionNr)
		{
			CurrentConfigChangedDelegate d = new CurrentConfigChangedDelegate(this.RaiseCurrentConfigChangedEvent);
			AsyncHelper.FireAndForget(d, new object[] { this, versionNr });
		}

		public void ClearCurrentConfigErrors()
		{
			lock(m_Lock)
			{
				m_ConfigErrors = new string[0];
			}
		}

		public void AddCurrentConfigErrors(string configError)
		{
			lock(m_Lock)
			{
				// Store
				Array.Resize(ref m_ConfigErrors, m_ConfigErrors.Length+1);
				m_ConfigErrors[m_ConfigErrors.Length-1] = configError;

				// Call callback on available delegates
				int versionNr = CRemuxConfigData.GetSharedRemuxConfigData().VersionNr;
				CurrentConfigErrorDelegate d = new CurrentConfigErrorDelegate(this.RaiseCurrentConfigErrorEvent);
				AsyncHelper.FireAndForget(d, new object[] { this, versionNr });
			}
		}

		public virtual void GetCurrentConfigErrors(ref string[] configErrors, ref bool error)
		{
			lock(m_Lock)
			{
				error = m_ConfigErrors.Length > 0 ? true : false;
				// Returns the stored array itself, not a copy. Adding or clearing errors replaces
				// the array rather than changing it, but a caller writing into it changes the
				// stored list.
				configErrors = m_ConfigErrors;
			}
		}

		private static string[] m_ConfigErrors;	

		/// <summary>
		/// Register the service.
		/// </summary>
		public void RegisterService()
		{
			// In Singleton mode one server object answers all remote calls, and together with the
			// static state every client sees the same list.
			System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownServiceType(
				new System.Runtime.Remoting.WellKnownServiceTypeEntry(
				typeof(RoMuxConfigs), 
				"RoMuxConfigs",
				System.Runtime.Remoting.WellKnownObjectMode.Singleton));
		}
	}
}
