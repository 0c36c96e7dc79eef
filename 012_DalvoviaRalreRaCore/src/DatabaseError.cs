using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// Resource ids of database errors the core reacts on.
    /// </summary>
    internal static class DatabaseError
    {
        /// <summary>
        /// A deadlock (or lock timeout) is reported by the database command as 'object in use'.
        /// </summary>
        public const ExceptionConstants.ResourceIds DeadlockDetected = ExceptionConstants.ResourceIds.ObjectInUse;
    }
}
