/*
 * Gates the tag-applying action behind the smart tagging feature toggle. Both IsValid and Validate
 * return false while the toggle is off, and otherwise defer to the base class, which holds the
 * four validation rules supplied at construction.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Validation.Rules;
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.DocumentObject
{
    /// <summary>
    /// Performing a specific set of validations on ApplyTags.
    /// </summary>
    internal class ApplyTagsActionRule : FeatureToggleActionRuleBase
    {
        /// <summary>
        /// A fresh rule list is built for each instance. The helper goes to the base, and the
        /// toggle checks below read it through FeatureToggleHelper.
        /// </summary>
        public ApplyTagsActionRule(IFeatureToggleHelper featureToggleHelper) : base(new List<IValidationRule>()
        {
            new RequireCertainDocumentTypeValidationRule(ISHType.CT_LOVS),
            new DenyReadOnlyValidationRule(),
            new DenyCheckedOutValidationRule(true),
            new RequireStatusTransitionValidationRule("VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGESYSTEMADMINISTRATOR")
        }, featureToggleHelper)
        {
        }

        /// <summary>
        /// Is Action Rule valid?
        /// </summary>
        public override bool IsValid => FeatureToggleHelper.IsSmartTaggingEnabled() && base.IsValid;

        /// <summary>
        /// Executes action rule validation.
        /// </summary>
        /// <param name="context"> validation context</param>
        public override bool Validate(IValidationContext context)
        {
            // The toggle is checked first, so when it is off none of the base rules run against
            // the context.
            if (!FeatureToggleHelper.IsSmartTaggingEnabled())
                return false;

            return base.Validate(context);
        }
    }
}
