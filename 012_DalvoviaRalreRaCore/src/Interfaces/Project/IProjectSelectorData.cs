/*
 * Reads a project by id or an assignee by card id as a DataSet. It builds project filter result
 * sets from filter field values, optionally limited to project ids. Unlike the annotation
 * selector, it has no overload that takes logical cards.
 */
using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Core.Interfaces.Project
{
    public interface IProjectSelectorData
    {
        ISHLevel RequestedLevel { get; }
        ISHLevel FilterLevel { get; }

        DataSet GetProject(string projectId);
        DataSet GetAssignee(long assigneeCardId);
        IProjectFilterResultSet GenerateFilterResultSet(FilterFieldValues filterFieldValues, UniqueStringList projectIds);
        IProjectFilterResultSet GenerateFilterResultSet(FilterFieldValues filterFieldValues);
    }
}
