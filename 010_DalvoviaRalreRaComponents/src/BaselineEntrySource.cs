/*
 * Baseline entry sources: None, Manual, six Expand kinds and eight Save kinds, numbered 0 to 15 in
 * the order they are declared.
 */
namespace Dalvovia.RalreRa.Components
{
    public enum BaselineEntrySource
    {
        None,
        Manual,
        ExpandLatestAvailable,
        ExpandLatestReleased,
        ExpandByBaseline,
        ExpandCandidate,
        ExpandFirstVersion,
        ExpandNone,
        SaveManual,
        SaveLatestAvailable,
        SaveLatestReleased,
        SaveByBaseline,
        SaveCandidate,
        SaveFirstVersion,
        SaveCopy,
        SaveCreateReuse
    }
}
