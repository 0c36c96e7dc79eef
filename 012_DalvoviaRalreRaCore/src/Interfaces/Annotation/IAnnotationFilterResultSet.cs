/*
 * A filter result set of annotation entries, read by index or by enumeration. Because it is an
 * IEnumerator itself, it can also be stepped through directly.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Core.Interfaces.Services.Selector;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Core.Interfaces.Annotation
{
    public interface IAnnotationFilterResultSet : IFilterResultSet, IEnumerator<IAnnotationFilterResultSetEntry>
    {
        IAnnotationFilterResultSetEntry this[int index] { get; }
        IEnumerator<IAnnotationFilterResultSetEntry> GetEnumerator();
    }
}
