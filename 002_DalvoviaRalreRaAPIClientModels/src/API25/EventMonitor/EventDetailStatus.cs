/*
 * Outcome of an event detail, numbered 0 to 2.
 */
namespace Dalvovia.RalreRa.API.ClientModels.API25.EventMonitor
{
    public enum EventDetailStatus
    {
        Success,

        Warning,

        Failed
    }
}
