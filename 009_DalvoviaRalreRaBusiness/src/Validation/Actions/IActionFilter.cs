using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Validation;

namespace Dalvovia.RalreRa.Business.Validation.Actions
{
    /// <summary>
    /// Represents basic interface for every action filter.
    /// </summary>
    public interface IActionFilter
    {
        /// <summary>
        /// Filters possible actions.
        /// </summary>
        /// <param name="possibleActions">Possible actions that are filtered.</param>
        /// <param name="resource">Resource is containing a processing result.</param>
        /// <returns>Returns filered actions.</returns>
        IList<IshAction> FilterActions(IList<IshAction> possibleActions, object resource);
    }
}
