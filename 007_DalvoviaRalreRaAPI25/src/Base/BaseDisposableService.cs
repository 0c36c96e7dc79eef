/*
 * Gives services a log service shared by all instances and a per-instance disposed flag; Dispose
 * runs the DoDispose hook once, and GuardDisposed throws afterwards.
 */
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.API25.Base {
    public abstract class BaseDisposableService : System.IDisposable {
        protected static ILogService LogService { get; private set; } = Dalvovia.Utilities.Logging.LogService.Create("Dalvovia.RalreRa.API25");
        protected static ILogService DisposableLogService => LogService;
        public BaseDisposableService() { }
        protected BaseDisposableService(ILogService logService) {
            // LogService is static, so this replaces the log service for every instance, not just
            // this one.
            LogService = logService;
        }
        protected bool IsDisposed { get; private set; }
        protected void GuardDisposed() {
            if ( this.IsDisposed ) {
                throw new System.ObjectDisposedException(GetType().Name);
            }
        }
        protected virtual void DoDispose() {
        }
        public void Dispose() {
            if ( this.IsDisposed ) {
                return;
            }
            DoDispose();
            // Set after DoDispose, so if the hook throws, the object stays undisposed and a later
            // Dispose call runs it again.
            this.IsDisposed = true;
        }
    }
}
