using System.Collections.Generic;
using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation
{
   /// <summary>
   /// Validator that checks multiple rules run ok
   /// </summary>
   public interface IRuleValidator : IValidationRule
   {
      /// <summary>
      /// List of Rules like <see cref="IValidationRule"/>
      /// </summary>
      IList<IValidationRule> Rules { get; }
   }
}
