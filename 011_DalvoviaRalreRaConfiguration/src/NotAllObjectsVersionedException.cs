using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// There is no version chosen in the Baseline XML for one or more objects.
    /// </summary>
    internal class NotAllObjectsVersionedException : ConfigurationException
    {
        /// <summary>
        /// No parameters; the objects without a chosen version are not listed.
        /// </summary>
        public NotAllObjectsVersionedException()
            : base(ExceptionConstants.ResourceIds.NotAllObjectsVersioned)
        {
            BaseDescription = "There is no version chosen in the Baseline XML for one or more objects.";
        }

        /// <summary>
        /// Same fixed text with the cause kept as inner exception.
        /// </summary>
        public NotAllObjectsVersionedException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.NotAllObjectsVersioned, innerException)
        {
            BaseDescription = "There is no version chosen in the Baseline XML for one or more objects.";
        }
    }
}
