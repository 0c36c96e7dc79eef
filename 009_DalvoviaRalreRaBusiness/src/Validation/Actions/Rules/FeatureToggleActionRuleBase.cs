using System.Collections.Generic;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules
{
    /// <summary>
    /// Provides a base class for validation rules on object or folder actions that are related to feature toggles.
    /// </summary>
    internal abstract class FeatureToggleActionRuleBase : ActionRuleBase
    {
        /// <summary>
        /// The helper to check whether a feature is enabled.
        /// </summary>
        protected readonly IFeatureToggleHelper FeatureToggleHelper;

        /// <summary>
        /// Initializes a new object of our validation rule class.
        /// </summary>
        /// <param name="rules">List of validation rules that need to be checked.</param>
        /// <param name="featureToggleHelper">The helper to use for feature toggling.</param>
        protected FeatureToggleActionRuleBase(IList<IValidationRule> rules, IFeatureToggleHelper featureToggleHelper) : base(rules)
        {
            // Derived rules use this helper to check whether a feature is enabled.
            FeatureToggleHelper = featureToggleHelper;
        }
    }
}
