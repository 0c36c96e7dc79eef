/*
 * Progress states of an event, implicitly numbered 0 to 4.
 */
namespace Dalvovia.RalreRa.API.ClientModels.API25.EventMonitor
{
    public enum EventProgressStatus
    {
        Busy, Success, Warning, Failed, Calculate
    }
}
