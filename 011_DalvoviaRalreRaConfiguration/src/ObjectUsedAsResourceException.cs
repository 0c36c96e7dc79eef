/*
 * Defines the internal ConfigurationException for an object that cannot be deleted because a
 * publication uses it as a resource. It stores three parameters: the object, and the publication's
 * title and version.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// The object "{0}" cannot be deleted, because it is used as a resource on the publication "{1} v.{2}".
    /// </summary>
    internal class ObjectUsedAsResourceException : ConfigurationException
    {
        public ObjectUsedAsResourceException(string objectParameter, string titleParameter, string versionParameter)
            : base(ExceptionConstants.ResourceIds.ObjectUsedAsResource)
        {
            // {title} and {version} are joined inside one quoted span as title, space, "v.",
            // version. Callers should pass the bare version without a leading "v".
            BaseDescription = "The object \"{object}\" cannot be deleted, because it is used as a resource on the publication \"{title} v.{version}\".";
            SetParameter("object", objectParameter);
            SetParameter("title", titleParameter);
            SetParameter("version", versionParameter);

        }

        /// <summary>
        /// Same three keys as the first constructor, with the causing exception passed ahead of
        /// them. The argument order follows the order of the placeholders in the text.
        /// </summary>
        public ObjectUsedAsResourceException(Exception innerException, string objectParameter, string titleParameter, string versionParameter)
            : base(ExceptionConstants.ResourceIds.ObjectUsedAsResource, innerException)
        {
            BaseDescription = "The object \"{object}\" cannot be deleted, because it is used as a resource on the publication \"{title} v.{version}\".";
            SetParameter("object", objectParameter);
            SetParameter("title", titleParameter);
            SetParameter("version", versionParameter);

        }
    }
}
