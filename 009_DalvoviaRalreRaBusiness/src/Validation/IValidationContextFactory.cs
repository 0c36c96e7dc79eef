using System.Security.Claims;
using Dalvovia.RalreRa.Core;


namespace Dalvovia.RalreRa.Business.Validation
{
   /// <summary>
   /// Context factory responsible to create a validation context.
   /// </summary>
   public interface IValidationContextFactory
   {
      /// <summary>
      /// Creates the <code>interface IValidationContext </code> containing all contextual details for the provider to know how to deal with
      /// the validation request.
      /// </summary>
      /// <param name="resource"></param>
      /// <param name="user"></param>
      /// <param name="userContext"></param>
      /// <param name="throwException"></param>
      /// <param name="enableLogging"></param>
      /// <returns></returns>
      IValidationContext CreateContext(object resource, ClaimsPrincipal user, IUserContext userContext, bool throwException, bool enableLogging=true);
   }
}
