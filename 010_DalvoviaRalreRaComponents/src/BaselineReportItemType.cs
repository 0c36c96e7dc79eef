/*
 * The values are set explicitly, so MissingItem stays 0 and LanguageItem stays 1 even if the
 * members are reordered.
 */
namespace Dalvovia.RalreRa.Components
{
    public enum BaselineReportItemType
    {
        MissingItem = 0,
        LanguageItem = 1
    }
}
