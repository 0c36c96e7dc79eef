using System;

namespace Dalvovia.RalreRa.Core.Helpers.Diagnostics
{
    /// <summary>
    /// Marks members for activity logging; Exclude keeps a member out of it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public sealed class ActivityLoggerAttribute : Attribute
    {
        /// <summary>
        /// When true, the member is not logged.
        /// </summary>
        public bool Exclude { get; set; }
    }
}
