using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Invalid input parameter exception defined as Exceptions.InvalidInputParameters
    /// </summary>
    internal class InvalidInputParametersException : ConfigurationException
    {
        /// <summary>
        /// Invalid input parameter exception.
        /// </summary>
        public InvalidInputParametersException(string parameterParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidInputParameters)
        {
            // The key is literally "parameter", so the argument is named parameterParameter; the
            // reason follows the colon.
            base.BaseDescription = "Invalid value for inputparameter \"{parameter}\": {reason}";
            base.SetParameter("parameter", parameterParameter);
            base.SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// Invalid input parameter exception with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        public InvalidInputParametersException(System.Exception innerException, string parameterParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidInputParameters, innerException)
        {
            // Same template and both keys as the constructor above.
            base.BaseDescription = "Invalid value for inputparameter \"{parameter}\": {reason}";
            base.SetParameter("parameter", parameterParameter);
            base.SetParameter("reason", reasonParameter);
        }
    }
}
