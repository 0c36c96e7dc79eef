/*
 * Requires an ObjectId through IIdentifiable, the IBlobTableRow members, and a separate long
 * DataId.
 */
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Table;

namespace Dalvovia.RalreRa.Components.BackgroundTaskObjects
{
    public interface IBackgroundTaskData : IBlobTableRow, IIdentifiable
    {
        long DataId { get; }
    }
}
