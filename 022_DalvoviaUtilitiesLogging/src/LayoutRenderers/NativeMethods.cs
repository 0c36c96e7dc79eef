/*
 * Calls the Windows Kernel32 GetCurrentProcessorNumber function through platform invoke to get the
 * number of the processor the calling thread is running on.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace Dalvovia.Utilities.Logging.LayoutRenderers
{
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Documenting method would cost too much time, code change is also not worth it")]
    internal static class NativeMethods
    {
        /// <summary>
        /// The result can differ between calls, because the thread may move to another processor.
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "Documenting method would cost too much time, code change is also not worth it")]
        [DllImport("Kernel32.dll")]
        [SuppressUnmanagedCodeSecurity]
        public static extern int GetCurrentProcessorNumber();
    }
}
