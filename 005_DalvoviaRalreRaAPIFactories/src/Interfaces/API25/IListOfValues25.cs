/*
 * Declares the list-of-values operations of the API25 service. Each read has two forms with the
 * same inputs: one hands the XML back through an out parameter and the other returns it. The write
 * calls name a value by its list id and its value id.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API.Interfaces.API25.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API25
{
    /// <summary>
    /// The operations of the API25 ListOfValues service that the factory hands out.
    /// </summary>
    public interface IListOfValues25 : IBaseAPI25
    {
        void RetrieveLists(List<string> filterLovIds, out string xmlLovList);
        string RetrieveLists(List<string> filterLovIds);
        void RetrieveValues(List<string> lovIds, ActivityFilter activityFilter, out string xmlLovValueList);
        string RetrieveValues(List<string> lovIds, ActivityFilter activityFilter);
        /// <summary>
        /// lovValueId is passed by ref, so the call may replace the caller's id. Read the variable
        /// after the call rather than keeping the value that was sent.
        /// </summary>
        void CreateValue(string lovId, ref string lovValueId, string label, string description);
        void UpdateValue(string lovId, string lovValueId, string label, string description, bool active);
        void DeleteValue(string lovId, string lovValueId);
    }
}
