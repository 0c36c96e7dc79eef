/*
 * One project result: the project card, the assignee card and the level, in addition to the
 * IshType that every entry has.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Interfaces.Services.Selector;

namespace Dalvovia.RalreRa.Core.Interfaces.Project
{
    public interface IProjectFilterResultSetEntry : IFilterResultSetEntry
    {
        long ProjectCardId { get; }
        long AssigneeCardId { get; }
        ISHLevel IshLevel { get; }
    }
}
