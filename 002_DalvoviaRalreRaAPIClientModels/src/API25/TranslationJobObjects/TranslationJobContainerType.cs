/*
 * Container kinds numbered 1 to 6; no member has the default value 0.
 */
namespace Dalvovia.RalreRa.API.ClientModels.API25.TranslationJobObjects
{
    public enum TranslationJobContainerType
    {
        Module = 1,

        Publication = 2,

        Master = 3,

        Library = 4,

        Template = 5,

        Illustration = 6
    }
}
