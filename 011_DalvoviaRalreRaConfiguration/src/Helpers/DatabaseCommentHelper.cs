/*
 * Names the calling method as "Type.Method", for example "CardTypeFieldSetupDataOracle.GetFields",
 * for passing along with each query.
 */
using System.Diagnostics;
using System.Reflection;

namespace Dalvovia.RalreRa.Configuration.Helpers
{
    public static class DatabaseCommentHelper
    {
        public static string Generate()
        {
            // Frame 0 is Generate itself; frame 1 is its caller.
            StackFrame stackFrame = new StackFrame(1);
            MethodBase method = stackFrame.GetMethod();
            return $"{method.DeclaringType.Name}.{method.Name}";
        }
    }
}
