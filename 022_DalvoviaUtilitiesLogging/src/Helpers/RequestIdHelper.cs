/*
 * Hands out request ids and stores the current one through ContextValueHelper. Set takes the next
 * number from a locked counter, logs it, and stores it on the context if one is installed, or on
 * the current thread otherwise.
 */
using System;

namespace Dalvovia.Utilities.Logging.Helpers
{
    internal static class RequestIdGeneratorHelper
    {
        /// <summary>
        /// The value is the digit count of "32767", which is 5.
        /// </summary>
        public static readonly short MaximumDigitsNumber = (short)Int16.MaxValue.ToString().Length;

        private static readonly object LockObject = new object();
        private static short _currentId = 0;

        public static short GetNextId()
        {
            lock (LockObject)
            {
                // The counter wraps from 32767 back to 1, so ids are never 0 or negative.
                if (_currentId == Int16.MaxValue)
                {
                    _currentId = 0;
                }
                _currentId++;
                return _currentId;
            }
        }
    }

    public class RequestIdHelper : ContextValueHelper<short?, RequestIdHelper>
    {
        // Use of static for dependency properties info message cannot use `new RequestIdHelper();` (as the Logging.Helpers are initializing)
        // Use of static for ContextValue
        private static readonly ILogService LogService = global::Dalvovia.Utilities.Logging.LogService.Create<RequestIdHelper>();
        /// <summary>
        /// This is the single instance whose Key selects the context slot; it is initialised after
        /// LogService because static fields are initialised in textual order.
        /// </summary>
        private static readonly RequestIdHelper ContextValue = new RequestIdHelper();

        internal RequestIdHelper()
        { // only created from static property
        }

        protected override string Key => "Dalvovia.Utilities.Logging.RequestID";

        public static short? Get()
        {
            return ContextValue.GetFromFirstValidContext();
        }

        public static void Set()
        {
            var requestId = RequestIdGeneratorHelper.GetNextId();
            // The id is logged before it is stored, so this info entry does not yet carry the new
            // id.
            LogService.InfoVariables("requestId", requestId);
            ContextValue.SetOnFirstValidContext(requestId);
        }

        public static void SetIfNotSet()
        {
            // When no context is installed this is always false, so each call generates a new id.
            if (ContextValue.IsSetOnContext())
            {
                LogService.Debug("Request ID already set on HttpContext or OperationContext");
            }
            else
            {
                Set();
            }
        }

    }
}
