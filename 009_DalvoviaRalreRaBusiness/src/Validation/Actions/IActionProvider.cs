using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Validation;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.Business.Validation.Actions
{
    /// <summary>
    /// ActionProvider interface.
    /// </summary>
    public interface IActionProvider
    {
        /// <summary>
        /// Determines IshAction directly on the componentObject, useful for DraftSpace objects.
        /// </summary>
        /// <param name="componentObject">ComponentObject</param>
        /// <param name="includeRevisionActions">Add possibility to include revision actions even in evelope, needed for reusage view</param>
        /// <returns>List of actions on the componentObject</returns>
        IList<IshAction> GetActions(object componentObject, bool includeRevisionActions = false);
        /// <summary>
        /// Determines IshAction directly on the componentObject, but this will use valid levels remembered in the ishFolder.
        /// </summary>
        /// <param name="componentObject">ComponentObject</param>
        /// <param name="ishParentFolder">To be able to remember access levels.</param>
        /// <returns>List of actions on the componentObject</returns>
        IList<IshAction> GetActions(object componentObject, IIshFolder ishParentFolder);
    }
}
