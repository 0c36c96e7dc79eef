using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Register event exception defined as ExceptionConstants.ResourceIds.RegisterEvent
    /// </summary>
    internal class RegisterEventException : ConfigurationException
    {
        /// <summary>
        /// Register event exception with regared to eventtypeParameter.
        /// </summary>
        /// <param name="eventtypeParameter">Type of the raised event</param>
        public RegisterEventException(string eventtypeParameter) : base(ExceptionConstants.ResourceIds.RegisterEvent)
        {
            // The "eventtype" placeholder is filled by the next call; the message reads as a
            // notice even though it travels as an exception.
            base.BaseDescription = "The event \"{eventtype}\" is raised. The corresponding background process is launched.";
            base.SetParameter("eventtype", eventtypeParameter);
        }

        /// <summary>
        /// Register event exception with regared to eventtypeParameter, with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="eventtypeParameter">Type of the raised event</param>
        public RegisterEventException(System.Exception innerException, string eventtypeParameter) : base(ExceptionConstants.ResourceIds.RegisterEvent, innerException)
        {
            // Keep in step with the first constructor: same template, same single "eventtype" key.
            base.BaseDescription = "The event \"{eventtype}\" is raised. The corresponding background process is launched.";
            base.SetParameter("eventtype", eventtypeParameter);
        }

    }
}
