using System.Collections.Generic;

namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// A set of baseline items, enumerated one item at a time.
    /// </summary>
    public interface IBaselineItems : IEnumerable<IBaselineItem>
    {
    }
}
