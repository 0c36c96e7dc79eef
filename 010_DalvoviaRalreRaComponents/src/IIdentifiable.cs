/*
 * Requires a long ObjectId; IBackgroundTaskData inherits this member.
 */
namespace Dalvovia.RalreRa.Components
{
    public interface IIdentifiable
    {
        long ObjectId { get; }
    }
}
