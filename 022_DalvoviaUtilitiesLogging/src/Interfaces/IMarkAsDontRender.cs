namespace Dalvovia.Utilities.Logging.Interfaces
{
    /// <summary>
    /// Marker interface for values whose content must never be rendered in a log line; only the marker name is written.
    /// </summary>
    public interface IMarkAsDontRender
    {
    }
}
