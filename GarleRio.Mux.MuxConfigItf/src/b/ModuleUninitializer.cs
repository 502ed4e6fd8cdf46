/*
 * Keeps a process-wide stack of cleanup handlers and runs them when the application domain unloads
 * or the process exits. A single instance is created by the static constructor, and its
 * constructor subscribes to both events. AddHandler and the unload callback share one static lock.
 */
namespace b
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.ConstrainedExecution;
    using System.Security;
    using System.Threading;

    internal class ModuleUninitializer : Stack
    {
        private static object @lock = new object();
        internal static ModuleUninitializer _ModuleUninitializer;

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            // Monitor.Enter sets lockTaken only once the lock is held, so the finally block
            // releases it only when it was really acquired.
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(ModuleUninitializer.@lock, ref lockTaken);
                // Preparing the handler ahead of time lets it run later from the constrained
                // unload path.
                RuntimeHelpers.PrepareDelegate(handler);
                this.Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(ModuleUninitializer.@lock);
                }
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            // The static constructor builds the only instance, so the domain events are subscribed
            // once.
            ModuleUninitializer._ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            EventHandler @delegate = new EventHandler(this.SingletonDomainUnload);
            // The same callback serves both events, so cleanup runs on domain unload and on
            // process exit.
            AppDomain.CurrentDomain.DomainUnload += @delegate;
            AppDomain.CurrentDomain.ProcessExit += @delegate;
        }

        [SecurityCritical]
        [PrePrepareMethod]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(ModuleUninitializer.@lock, ref lockTaken);
                // A Stack enumerates newest first, so handlers run in reverse order. If A is added
                // before B, B runs first.
                IEnumerator enumerator = this.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        EventHandler current = (EventHandler)enumerator.Current;
                        current(source, arguments);
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(ModuleUninitializer.@lock);
                }
            }
        }
    }
}
