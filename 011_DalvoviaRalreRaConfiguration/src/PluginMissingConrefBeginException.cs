/*
 * Defines the internal ConfigurationException for a plug-in that met a conref range with a
 * conrefend but no conref attribute. It records seven named parameters: plug-in, object, version,
 * language, element name, the conrefend value and a trailing reason. Both constructors set the
 * same text and keys.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// The plug-in "{0}" returned the following error: The conref range used in object "{1} v {2} {3}" on the "{4}" element is missing a conref attribute; it only contains a conrefend with value "{5}". {6}
    /// </summary>
    internal class PluginMissingConrefBeginException : ConfigurationException
    {
        public PluginMissingConrefBeginException(string pluginnameParameter, string objectParameter, string versionParameter, string languageParameter, string xmlelementnameParameter, string xmlattributevalueParameter, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.PluginMissingConrefBegin)
        {
            // The placeholders appear in exactly the order of the constructor's string arguments.
            // {object}, {version} and {language} form one quoted span, "object v version
            // language". {reason} follows the closing full stop, so it should be a separate
            // sentence.
            BaseDescription = "The plug-in \"{pluginname}\" returned the following error: The conref range used in object \"{object} v {version} {language}\" on the \"{xmlelementname}\" element is missing a conref attribute; it only contains a conrefend with value \"{xmlattributevalue}\". {reason}";
            SetParameter("pluginname", pluginnameParameter);
            SetParameter("object", objectParameter);
            SetParameter("version", versionParameter);
            SetParameter("language", languageParameter);
            SetParameter("xmlelementname", xmlelementnameParameter);
            SetParameter("xmlattributevalue", xmlattributevalueParameter);
            SetParameter("reason", reasonParameter);

        }

        /// <summary>
        /// The inner exception comes first, then all seven strings in the same order as the first
        /// constructor. A new placeholder must be added to both description strings and both
        /// SetParameter lists, or the two constructors will diverge.
        /// </summary>
        public PluginMissingConrefBeginException(Exception innerException, string pluginnameParameter, string objectParameter, string versionParameter, string languageParameter, string xmlelementnameParameter, string xmlattributevalueParameter, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.PluginMissingConrefBegin, innerException)
        {
            BaseDescription = "The plug-in \"{pluginname}\" returned the following error: The conref range used in object \"{object} v {version} {language}\" on the \"{xmlelementname}\" element is missing a conref attribute; it only contains a conrefend with value \"{xmlattributevalue}\". {reason}";
            SetParameter("pluginname", pluginnameParameter);
            SetParameter("object", objectParameter);
            SetParameter("version", versionParameter);
            SetParameter("language", languageParameter);
            SetParameter("xmlelementname", xmlelementnameParameter);
            SetParameter("xmlattributevalue", xmlattributevalueParameter);
            SetParameter("reason", reasonParameter);

        }
    }
}
