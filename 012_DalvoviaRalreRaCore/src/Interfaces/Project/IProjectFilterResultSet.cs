/*
 * A filter result set of project entries, read by index or by enumeration, and itself an
 * IEnumerator that can be stepped through directly.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Core.Interfaces.Services.Selector;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Core.Interfaces.Project
{
    public interface IProjectFilterResultSet : IFilterResultSet, IEnumerator<IProjectFilterResultSetEntry>
    {
        IProjectFilterResultSetEntry this[int index] { get; }
        IEnumerator<IProjectFilterResultSetEntry> GetEnumerator();
    }
}
