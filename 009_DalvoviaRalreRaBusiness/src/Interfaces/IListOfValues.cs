/*
 * Declares reading, creating, updating and deleting values within lists addressed by string ids,
 * with bulk reads taking a UniqueStringList of list ids.
 */
using System.ComponentModel.Composition;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Business.Interfaces {
    /// <summary>
    /// Business interface for ListOfValues operations
    /// </summary>
    [InheritedExport( typeof( IListOfValues ))]
    public interface IListOfValues : IBusinessClass {
        IshLovs    RetrieveValues(UniqueStringList lovIds, ActivityFilter activityFilter);
        void UpdateValue( string lovId, string lovValueId, string label, string description, bool active );
        void DeleteValue(string lovId, string lovValueId);
        /// <summary>
        /// lovValueId is passed by ref, so the implementation can hand back the id it used for the
        /// new value.
        /// </summary>
        void CreateValue(string lovId, ref string lovValueId, string label, string description);
        IshLovs RetrieveLists(UniqueStringList lovIds);
        IshLovValue GetValue(string lovId, string valueId);
    }
}
