/*
 * Detail levels for events, numbered in steps of ten.
 */
namespace Dalvovia.RalreRa.API.ClientModels.API25.EventMonitor
{
    public enum EventDetailLevel
    {
        Exception = 10,

        Warning = 20,

        Configuration = 30,

        Information = 40,

        Verbose = 50,

        Debug = 60,
    }
}
