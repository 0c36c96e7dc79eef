/*
 * Declares a small logger contract of two generic LogInformation overloads, each taking a possibly
 * null message and one or two typed arguments.
 */
using System.Diagnostics.CodeAnalysis;

namespace Dalvovia.Utilities.Logging.Interfaces
{
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Document in general")]
    public interface IAiAssistantLogger
    {
        void LogInformation<T0>(string? message, T0 arg0);

        void LogInformation<T0, T1>(string? message, T0 arg0, T1 arg1);
    }
}
