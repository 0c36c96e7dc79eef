using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Helpers;

namespace Dalvovia.RalreRa.API.Factories.Helpers
{
    /// <summary>
    /// Stores in the current context whether the thread is executing on behalf of a COM object.
    /// </summary>
    public class ComExecutionContextHelper : ContextValueHelper<bool?, ComExecutionContextHelper>
    {
        /// <summary>
        /// Private so that ContextValue stays the only instance.
        /// </summary>
        private ComExecutionContextHelper() { }
        /// <summary>
        /// Storage Key to store the context value.
        /// </summary>
        protected override string Key { get { return "ComExecutionContext"; } }

        /// <summary>
        /// Logs a warning when the current context holds a ComExecutionContext value.
        /// </summary>
        public static void WarnIfMarked()
        {
            // Any stored value, true or false, triggers the warning; only null counts as unmarked.
            if (ContextValue.GetFromFirstValidContext().HasValue)
            {
                Log.Warn("Thread is marked with ComExecutionContext");
            }
        }

        /// <summary>
        /// Marks the current context as ComExecutionContext.
        /// </summary>
        public static void Mark()
        {
            Log.Trace("Mark the thread as executing COM ");
            // Always stores true; nothing here clears the mark.
            ContextValue.SetOnFirstValidContext(true);
        }

        /// <summary>
        /// Static initializers run before any static method here executes, so declaring these
        /// fields after the methods is fine.
        /// </summary>
        private static readonly ILogService Log = LogService.Create<ComExecutionContextHelper>();
        private static readonly ComExecutionContextHelper ContextValue = new ComExecutionContextHelper();
    }
}
