using System.Diagnostics.CodeAnalysis;

namespace Dalvovia.Utilities.Logging.Interfaces
{
    /// <summary>
    /// An interface for the loggable values which are not a string, e.g. could be an object with some props available to log.
    /// </summary>
    public interface ILoggableValue
    {
        /// <summary>
        /// Implement in implementing class to provide the string representation of the value you want to log.
        /// </summary>
        [SuppressMessage("Naming", "CA1716: Identifiers should not match keywords", Justification = "Not for C++.")]
        string ToLogString();
    }
}
