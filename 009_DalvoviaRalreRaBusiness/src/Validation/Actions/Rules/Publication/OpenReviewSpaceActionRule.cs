using System.Collections.Generic;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Publication
{
    /// <summary>
    /// Performing a specific set of validations on Publication IsReviewSpace action.
    /// </summary>
    internal class OpenReviewSpaceActionRule : FeatureToggleActionRuleBase
    {
        /// <summary>
        /// There are no further rules; the action depends only on the review space toggle and the
        /// base checks.
        /// </summary>
        public OpenReviewSpaceActionRule(IFeatureToggleHelper featureToggleHelper) : base(new List<IValidationRule>(), featureToggleHelper)
        {
        }

        /// <summary>
        /// Is Action Rule valid?
        /// </summary>
        public override bool IsValid => FeatureToggleHelper.IsReviewSpaceEnabled() && base.IsValid;

        /// <summary>
        /// Executes action rule validation.
        /// </summary>
        /// <param name="context"> validation context</param>
        public override bool Validate(IValidationContext context)
        {
            // When the review space feature is off, the result is false and the base rules never
            // run. IsValid applies the same toggle.
            if (!FeatureToggleHelper.IsReviewSpaceEnabled())
                return false;

            // With the feature on, the result is whatever the base rule set returns.
            return base.Validate(context);
        }
    }
}
