/*
 * Represents a request for a feature that is switched off, with the feature name as its single
 * named value. Both constructors set the same template. The second also forwards an inner
 * exception to the base.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// The feature "{featurename}" is not enabled. Please contact your system administrator.
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class FeatureNotEnabledException : DalvoviaException
    {
        public FeatureNotEnabledException(string featurenameParameter) : base(ExceptionConstants.ResourceIds.FeatureNotEnabled)
        {
            BaseDescription = @"The feature ""{featurename}"" is not enabled. Please contact your system administrator.";
            // The key featurename is all lower case to match the {featurename} token.
            SetParameter("featurename", featurenameParameter);
        }
        public FeatureNotEnabledException(Exception innerException, string featurenameParameter) : base(ExceptionConstants.ResourceIds.FeatureNotEnabled, innerException)
        {
            BaseDescription = @"The feature ""{featurename}"" is not enabled. Please contact your system administrator.";
            SetParameter("featurename", featurenameParameter);
        }
    }
}
