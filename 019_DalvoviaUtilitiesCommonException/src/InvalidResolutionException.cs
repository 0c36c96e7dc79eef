/*
 * Defines a parameterless exception that pairs the InvalidResolution resource id with a fixed
 * English description that has no placeholders to fill.
 */
namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// The resolution is invalid.
    /// </summary>
    public class InvalidResolutionException : DalvoviaException
    {
        public InvalidResolutionException()
            : base(ExceptionConstants.ResourceIds.InvalidResolution)
        {
            BaseDescription = "The resolution is invalid.";
        }
    }
}
