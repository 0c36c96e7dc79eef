using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Logical id too long exception defined as ExceptionConstants.ResourceIds.LogicalIdTooLong
    /// </summary>
    internal class LogicalIdTooLongException : ConfigurationException
    {
        /// <summary>
        /// Logical id too long exception with regared to valueParameter and lengthParameter.
        /// </summary>
        /// <param name="valueParameter">The logical id that's too long</param>
        /// <param name="lengthParameter">The maximum amount of allowed characters</param>
        public LogicalIdTooLongException(string valueParameter, string lengthParameter) : base(ExceptionConstants.ResourceIds.LogicalIdTooLong)
        {
            // The limit arrives as a string, so callers format the number themselves, such as
            // passing "30" to read "the limit of 30 characters".
            base.BaseDescription = "The identifier \"{value}\" exceeds the limit of {length} characters.";
            // "value" is the identifier that is too long and "length" is the limit, not the actual
            // length.
            base.SetParameter("value", valueParameter);
            base.SetParameter("length", lengthParameter);
        }

        /// <summary>
        /// Logical id too long exception with regared to valueParameter and lengthParameter, with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="valueParameter">The logical id that's too long</param>
        /// <param name="lengthParameter">The maximum amount of allowed characters</param>
        public LogicalIdTooLongException(System.Exception innerException, string valueParameter, string lengthParameter) : base(ExceptionConstants.ResourceIds.LogicalIdTooLong, innerException)
        {
            // Same template and keys as the first constructor.
            base.BaseDescription = "The identifier \"{value}\" exceeds the limit of {length} characters.";
            base.SetParameter("value", valueParameter);
            base.SetParameter("length", lengthParameter);
        }

    }
}
