using Dalvovia.Utilities.Logging;
using System;

namespace Dalvovia.RalreRa.API20.Base
{
    /// <summary>
    /// Base class for all services which are using the ILogService.
    /// </summary>
    public abstract class BaseDisposableService : IDisposable
    {
        /// <summary>
        /// An ILogService for logging duties
        /// </summary>
        protected static ILogService LogService { get; } = Dalvovia.Utilities.Logging.LogService.Create("Dalvovia.RalreRa.API20");

        /// <summary>
        /// Becomes true only after DoDispose has finished. If DoDispose throws, the object stays
        /// not disposed.
        /// </summary>
        protected bool IsDisposed { get; private set; }

        protected void GuardDisposed()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        protected virtual void DoDispose()
        {
            // Nothing to do here.
        }

        /// <summary>
        /// Repeated calls do nothing, so DoDispose runs at most once per successful dispose.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }

            DoDispose();

            IsDisposed = true;
        }
    }
}
