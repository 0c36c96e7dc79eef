using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.EventMonitor
{
    /// <summary>
    /// Performing a specific set of validations on DownloadEventDetail action.
    /// </summary>
    internal class DownloadEventDetailActionRule : ActionRuleBase
    {
        /// <summary>
        /// The only check on downloading an event detail is its size.
        /// </summary>
        public DownloadEventDetailActionRule() :
            base(new IValidationRule[]
                 {
                     new EventDetailSizeValidationRule()
                 })
        {
        }
    }
}
