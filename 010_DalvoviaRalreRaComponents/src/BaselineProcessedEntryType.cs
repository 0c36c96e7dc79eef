/*
 * Classifies a processed baseline entry as Unresolved, Unused, Invalid or Valid, numbered 0 to 3.
 */
namespace Dalvovia.RalreRa.Components
{
    public enum BaselineProcessedEntryType
    {
        Unresolved,
        Unused,
        Invalid,
        Valid
    }
}
