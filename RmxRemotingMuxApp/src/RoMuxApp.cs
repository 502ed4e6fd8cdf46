/*
 * Exposes the mux application over .NET Remoting as a singleton that implements IMuxApp. Remote
 * requests for the startup config and for shutdown go through the public methods to the
 * first-created instance (m_RoMuxApp). That instance forwards them to an IRoCbMuxApp callback set
 * by SetMuxApp. When no callback is set, they fall back to "", false or no action. SetState stores
 * the new state and hands RaiseMuxStateChangedEvent to AsyncHelper.FireAndForget. The raise method
 * then calls each subscriber under the shared lock. GetMuxItf hands out the singletons for the TS
 * info, config and file player interfaces.
 */
using System;
using System.Runtime.Remoting;
using GarleRio.Mux.MuxAppItf;
using GarleRio.Mux.MuxConfigItf;
using GarleRio.Mux.TsFilePlayerItf;
using GarleRio.Mux.TsInfoItf;
using RmxRemotingTsInfo;
using RmxRemotingTsFilePlayer;
using RmxRemotingMuxConfig;

namespace RmxRemotingMuxApp
{
    public class RoMuxApp : MarshalByRefObject, IMuxApp
    {
        /// <summary>
        /// The delegate behind this event is static, so subscribers are shared by every instance,
        /// and adding or removing them is serialized by the static lock.
        /// </summary>
        public virtual event MuxStateChangedHandler MuxStateChanged
        {
            add {
            	
                lock(m_Lock)
                {
                    m_MuxStateChanged = (MuxStateChangedHandler)Delegate.Combine(m_MuxStateChanged, value);
                    GC.KeepAlive(this);
                }
            }
            remove {
            	
                lock(m_Lock)
                {
                    m_MuxStateChanged = (MuxStateChangedHandler)Delegate.Remove(m_MuxStateChanged, value);
                    GC.KeepAlive(this);
                }
            }
        }

        /// <summary>
        /// Calls all subscribers synchronously under the lock. Unlike RaiseMuxStateChangedEvent, it
        /// does not remove a handler that throws; the exception reaches the caller.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void raise_MuxStateChanged(Object sender, MuxStateChangedEventArgs e) {

            lock(m_Lock)
            {
                if (m_MuxStateChanged != null)
                    m_MuxStateChanged(sender, e);	
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Static, so one lock guards the shared delegate across all instances.
        /// </summary>
        private static readonly Object m_Lock = new Object();

        // private constructor
        private RoMuxApp()
        {
            // Only the first instance becomes the singleton and has its state initialized. Any
            // later instance, for example one activated by remoting, keeps default fields, which
            // is why the public methods forward to m_RoMuxApp.
            if (m_RoMuxApp == null)
            {
                m_RoMuxApp = this;
                m_MuxState = MuxState.Stopped;
                m_MuxApp = null;
            }
        }

        private void RaiseMuxStateChangedEvent(Object sender, MuxState state)
        {
            lock(m_Lock)
            {
                // Fire if there's are event handler
                if(m_MuxStateChanged != null)
                {
                    // Declared outside the inner try so the catch can remove the delegate that
                    // failed.
                    MuxStateChangedHandler handler = null;
                    try
                    {
                        // There are listeners: invoke them one by one (synchronously)
                        Delegate[] a_DelegateList = m_MuxStateChanged.GetInvocationList();
                        // Iterates a snapshot array, so removing a failed handler from
                        // m_MuxStateChanged inside the loop does not disturb the iteration.
                        for (int i = 0; i < a_DelegateList.Length; i++)
                        {
                            Delegate del = a_DelegateList[i];
                            try
                            {
                                handler = (MuxStateChangedHandler)del;
                                // Each handler gets fresh args, so a handler that changes State
                                // cannot alter what the next one sees.
                                MuxStateChangedEventArgs args = new MuxStateChangedEventArgs();
                                args.State = state;
                                handler(this, args);
                            }
                            catch (Exception)
                            {
                                // Remove listener if it failed
                                m_MuxStateChanged = (MuxStateChangedHandler)Delegate.Remove(m_MuxStateChanged, handler);
                            }
                        }
                    }
                    finally
                    {
                        GC.KeepAlive(this);
                    }
                }
            }
        }
        /// <summary>
        /// A null lease means the remoted object never expires for lack of calls.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            // Never expire remoting channels
            return null;
        }

        // Used to fire the event MuxStateChanged asynchronously
        private delegate void MuxStateChangedDelegate(Object sender, MuxState state);

        private static MuxStateChangedHandler m_MuxStateChanged;

        // Static references
        private static RoMuxApp m_RoMuxApp;
        // Instance attributes
        private MuxState m_MuxState;
        private IRoCbMuxApp m_MuxApp;

        // Static methods

        // Get reference to RoMuxApp singleton 
        public static RoMuxApp GetRoMuxApp()
        {
            // The constructor stores itself in m_RoMuxApp, so the new object is not assigned here.
            if (m_RoMuxApp == null)
                new RoMuxApp();

            return m_RoMuxApp;
        }

        // Set reference to IRoCbMuxApp callback
        public void SetMuxApp(IRoCbMuxApp maiCb)
        {
            m_MuxApp = maiCb;
        }

        // Set state and fire the change event on a worker thread
        public void SetState(MuxState state)
        {
            // The event fires only on a real change; setting the same state twice raises nothing.
            if (m_MuxState != state)
            {
                m_MuxState = state;

                // Use the asynchronous delegate trick to fire the event
                MuxStateChangedDelegate del = this.RaiseMuxStateChangedEvent;
                // The state value is passed along with the delegate, so each event reports the
                // state it was raised for, even if m_MuxState changes again before it runs.
                AsyncHelper.FireAndForget(del, this, state);
            }

            // Done
            GC.KeepAlive(this);
        }

        private MuxState IntGetState()
        {
            return m_MuxState;
        }

        // Shut down through the callback
        private bool IntShutdown()
        {
            // Without a callback, shutdown reports failure instead of throwing.
            if (m_MuxApp == null)
                return false;

            bool result = m_MuxApp.MaiShutdown();
            GC.KeepAlive(this);
            return result;
        }

        // Set startup configuration through the callback
        private void IntSetStartupConfig(String filename)
        {
            if (m_MuxApp != null)
                m_MuxApp.MaiSetStartupConfig(filename);
        }

        private String IntGetStartupConfig()
        {
            // Without a callback, an empty name is returned.
            if (m_MuxApp == null)
                return "";

            String result = m_MuxApp.MaiGetStartupConfig();
            GC.KeepAlive(this);
            return result;
        }

        // Register the type with remoting
        public void RegisterService()
        {
            // Clients reach the object at the URI "RoMuxApp". Singleton mode serves every client
            // from one server object.
            RemotingConfiguration.RegisterWellKnownServiceType(
                typeof(RoMuxApp),
                "RoMuxApp",
                WellKnownObjectMode.Singleton);

            GC.KeepAlive(this);
        }


        // Remoting accessible IMuxApp methods 
        // Remote clients call this method to see if the object is really still alive.
        public virtual bool IsAlive()
        {
            return true;
        }

        // Get access to the mux interface objects
        public virtual object GetMuxItf(Type itfType)
        {
            // Compares exact Type objects; any other type, including derived interfaces, yields
            // null.
            if (itfType == typeof(ITsInfo))
            {
                RoTsInfo retVal = RoTsInfo.GetRoTsInfo();
                GC.KeepAlive(this);
                return retVal;
            }
            else if (itfType == typeof(IMuxConfigs))
            {
                RoMuxConfigs retVal = RoMuxConfigs.GetRoMuxConfigs();
                GC.KeepAlive(this);
                return retVal;
            }
            else if (itfType == typeof(ITsFilePlayer))
            {
                RoTsFilePlayer retVal = RoTsFilePlayer.GetRoTsFilePlayer();
                GC.KeepAlive(this);
                return retVal;
            }
            else
            {
                GC.KeepAlive(this);
                return null;
            }
        }

        // Get state
        public virtual MuxState GetState()
        {
            // Reads through the static singleton, so a remoting-created instance reports the state
            // set on the first instance.
            MuxState retVal = m_RoMuxApp.IntGetState();
            GC.KeepAlive(this);
            return retVal;
        }

        // Shut down application
        public virtual bool Shutdown()
        {
            bool retVal = m_RoMuxApp.IntShutdown();
            GC.KeepAlive(this);
            return retVal;
        }

        // Set startup configuration
        public virtual void SetStartupConfig(String filename)
        {
            // If no callback is registered, the filename is silently ignored.
            m_RoMuxApp.IntSetStartupConfig(filename);
        }

        // Get startup configuration
        public virtual String GetStartupConfig()
        {
            String retVal = m_RoMuxApp.IntGetStartupConfig();
            GC.KeepAlive(this);
            return retVal;
        }
    }
}
