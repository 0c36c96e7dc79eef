/*
 * Job kinds numbered 1 to 3; 0 has no name.
 */
namespace Dalvovia.RalreRa.API.ClientModels.API25.TranslationJobObjects
{
    public enum TranslationJobType
    {
        WorldServer = 1,

        FileSystem = 2,

        TMS = 3
    }
}
