using System;
using System.Net;
using Dalvovia.Utilities.Common.Extensions;

namespace Dalvovia.Utilities.Common {

   /// <summary>
   /// Retrieves information about the current environment.
   /// </summary>
   public static class EnvironmentStatistics {
      /// <summary>
      /// Determine whether or not the current OS is 64 Bit. 
      /// </summary>
      /// <returns>'true' if the OS is 64 bit; otherwise, 'false'.</returns>
      /// <remarks>
      /// https://stackoverflow.com/questions/336633/how-to-detect-windows-64-bit-platform-with-net
      /// The casing of the parameter needs to be ignored, otherwise the value <c>x86</c> and <c>ia64</c> to detect if OS is 64-bit
      /// won't be found since under .NET on a 64-bit OS the <c>PROCESSOR_ARCHITECTURE</c> variable
      /// will be set to 'AMD64' for 64-bit processor architecture.
      /// </remarks>
      public static bool IsOSRunning64Bit() {
         // True unless PROCESSOR_ARCHITECTURE is x86 and PROCESSOR_ARCHITEW6432 is unset. A 32-bit
         // process on a 64-bit Windows sees x86 but also gets PROCESSOR_ARCHITEW6432, so it still
         // reports 64-bit. A missing PROCESSOR_ARCHITECTURE counts as not x86.
         return !String.Equals(System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE"), "x86", StringComparison.OrdinalIgnoreCase)
            || !String.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"));
      }

      /// <summary>
      /// Returns the host name for the current computer.
      /// </summary>
      /// <returns>Current host name.</returns>
      public static string GetHostName() {
         // The name is cut to Constants.MaximumHostNameLength (50) characters rather than
         // rejected.
         return Dns.GetHostName().Truncate(Constants.MaximumHostNameLength);
      }
   }
}
