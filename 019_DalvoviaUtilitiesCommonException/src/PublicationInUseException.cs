/*
 * Reports that a publication version is still used by a project, with the publication, version and
 * project as named values. Both constructors store the same template and three keys. The second
 * one also forwards a causing exception to the base.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// The publication "{publication}" with version "{version}" is used in the project "{project}".
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class PublicationInUseException : DalvoviaException
    {
        public PublicationInUseException(string publicationParameter, string versionParameter, string projectParameter) : base(ExceptionConstants.ResourceIds.PublicationInUse)
        {
            // All three values sit inside quotes in the template.
            BaseDescription = @"The publication ""{publication}"" with version ""{version}"" is used in the project ""{project}"".";
            SetParameter("publication", publicationParameter);
            SetParameter("version", versionParameter);
            // The keys publication, version and project match the tokens one to one.
            SetParameter("project", projectParameter);
        }
        public PublicationInUseException(Exception innerException, string publicationParameter, string versionParameter, string projectParameter) : base(ExceptionConstants.ResourceIds.PublicationInUse, innerException)
        {
            BaseDescription = @"The publication ""{publication}"" with version ""{version}"" is used in the project ""{project}"".";
            SetParameter("publication", publicationParameter);
            SetParameter("version", versionParameter);
            SetParameter("project", projectParameter);
        }
    }
}
