using System;

namespace Dalvovia.RalreRa.API.Enumerations.API25
{
    /// <summary>
    /// All possible logging levels of an event. This event can be logged by SDK or can be received from a publishing module.
    /// </summary>
    public enum EventLevel 
    {
        /// <summary>
        /// Exception was raised.
        /// </summary>
        Exception = 10,
        /// <summary>
        /// An operation raised a warning. Such message commonly bypassed to the log file of eM, but should be logged.
        /// </summary>
        Warning = 20,
        /// <summary>
        /// Information about configuration and status of software.
        /// </summary>
        Configuration = 30,
        /// <summary>
        /// Informational message.
        /// </summary>
        Information = 40,
        /// <summary>
        /// Tracing message. More detail than informational.
        /// </summary>
        Verbose = 50,
        /// <summary>
        /// Debugging trace.
        /// </summary>
        Debug = 60,
    }
}
