/*
 * Kinds of event data payload, numbered in spaced groups.
 */
namespace Dalvovia.RalreRa.API.ClientModels.API25.EventMonitor
{
    public enum EventDataType
    {
        None = 0,

        String = 1,

        List = 2,

        Xml = 3,

        SendEventData = 10,

        LogObject = 20,

        StatusReport = 21,

        CommandOutput = 30,

        Other = 99,
    }
}
