/*
 * Keeps a process-wide stack of event handlers and calls them when the current application domain
 * unloads or the process exits. The static constructor builds the single instance, whose
 * constructor subscribes SingletonDomainUnload to both events. AddHandler pushes handlers and the
 * unload method walks them, both under the same static lock. Handlers stay on the stack after they
 * run.
 */
namespace ModuleSupport
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.ConstrainedExecution;
    using System.Security;
    using System.Threading;

    internal class ModuleUninitializer : Stack
    {
        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // Passing lockTaken by ref lets the finally block release the monitor only if it
                // was actually acquired.
                Monitor.Enter(@lock, ref lockTaken);
                RuntimeHelpers.PrepareDelegate(handler);
                this.Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            _ModuleUninitializer = new ModuleUninitializer();
        }

        /// <summary>
        /// Static field initializers run before the static constructor body, so the lock exists
        /// before any instance can call AddHandler.
        /// </summary>
        private static object @lock = new object();
        internal static ModuleUninitializer _ModuleUninitializer;

		[SecuritySafeCritical]
		private ModuleUninitializer()
		{
            var OnDomainUnload = new EventHandler(SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += OnDomainUnload;
            AppDomain.CurrentDomain.ProcessExit += OnDomainUnload;
        }

		[PrePrepareMethod]
        [SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
			bool lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                // A Stack enumerates from the top, so handlers run last-registered first. If one
                // throws, the later ones are skipped.
                foreach (EventHandler handler in this)
                {
                   handler(source, arguments);
                }

            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }
    }
}
