using System;
using System.Security.Claims;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.Business.Validation
{
   /// <summary>
   /// Contextual information necessary for the provider to be able to check.
   /// </summary>
   public interface IValidationContext
   {
      /// <summary>
      /// Destination flag used to throw an exception instead of reporting an error
      /// </summary>
      bool ThrowException { get; }
      /// <summary>
      /// Destination flag used to enable diagnosing traces
      /// </summary>
      bool EnableVerboseLogging { get; }
      /// <summary>
      /// User for whom the resource is being checked
      /// </summary>
      ClaimsPrincipal User { get; }
      /// <summary>
      /// Contextual information of the user for whom the resource is being checked
      /// </summary>
      IUserContext UserContext { get; }
      /// <summary>
      /// Component Object being checked for its authorization
      /// </summary>
      object Resource { get; }
   }
}
