using System.Collections.Generic;
using System.ComponentModel.Composition;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Business.Interfaces {
    /// <summary>
    /// Business interface for Workflow operations
    /// </summary>
    public interface IWorkflow {
        IshStatusDefinition GetStatusDefinition( string id );
        IList<IshStatusDefinition> GetStatusDefinitions();
        /// <summary>
        /// The id is passed by ref so the stored status id comes back; description defaults to null
        /// and statusType to StatusType.Draft.
        /// </summary>
        void AddStatusDefinition( string label, ref string id, string description = null, StatusType statusType = StatusType.Draft );
        /// <summary>
        /// Setting active to false turns a status off without deleting it, in line with the
        /// activity filters used elsewhere.
        /// </summary>
        void UpdateStatusDefinition( string id, string label, string description, bool active );
        void DeleteStatusDefinition( string id );
    }
}
