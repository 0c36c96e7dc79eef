/*
 * Every filter result entry carries the ISHType of its object.
 */
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.Core.Interfaces.Services.Selector
{
    public interface IFilterResultSetEntry
    {
        ISHType IshType { get; }
    }
}
