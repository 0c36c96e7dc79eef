/*
 * Gives the base an empty validation rule list, so this action rule adds no checks.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Publication
{
    internal class OpenPublicationManagerActionRule : ActionRuleBase
    {
        public OpenPublicationManagerActionRule() : base(new List<IValidationRule>()) 
        {
        }
    }
}
