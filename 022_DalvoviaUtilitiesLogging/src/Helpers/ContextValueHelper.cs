/*
 * Stores one value per helper type, either in a shared context
 * (AppDomainHelper.ContextValueHelperContext, under the subclass's Key) or, when no context is
 * installed, in a per-thread static field.
 */
using System;

namespace Dalvovia.Utilities.Logging.Helpers
{
    /// <summary>
    /// Base class for storing value that can have different scopes: from thread-level
    /// to application-level.
    /// Practical examples include information concerning persisting log entries.
    /// </summary>
    public abstract class ContextValueHelper<T, THelper> where THelper : ContextValueHelper<T, THelper>
    {
        /// <summary>
        /// Because the field is static in a generic class, each closed THelper type has its own
        /// slot, and each thread sees a separate copy of that slot.
        /// </summary>
        [ThreadStatic]
        private static T _threadStaticValue;

        protected abstract string Key { get; }

        public T GetFromFirstValidContext()
        {
            if (AppDomainHelper.ContextValueHelperContext == null)
            {
                return _threadStaticValue;
            }

            // When a context is installed, a missing or null entry yields default(T); the
            // thread-static value is not used as a fallback.
            var value = AppDomainHelper.ContextValueHelperContext.GetValue(Key);
            if (value != null)
            {
                return (T) value;
            }

            return default(T);
        }

        public bool IsSetOnContext()
        {
            if (AppDomainHelper.ContextValueHelperContext == null)
            {
                return false;
            }

            // With no context this returns false even if a thread-static value has been set.
            return AppDomainHelper.ContextValueHelperContext.Exists(Key);
        }

        public void SetOnFirstValidContext(T value)
        {
            if (AppDomainHelper.ContextValueHelperContext != null)
            {
                AppDomainHelper.ContextValueHelperContext.SetValue(Key, value);
            }
            else
            {
                _threadStaticValue = value;
            }
        }

        public void ResetOnAllAvailableContexts()
        {
            // This clears both stores, so a value set before a context was installed does not come
            // back later.
            AppDomainHelper.ContextValueHelperContext?.DeleteValue(Key);
            _threadStaticValue = default(T);
        }
    }
}
