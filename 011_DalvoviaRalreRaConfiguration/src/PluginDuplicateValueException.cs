/*
 * Defines the internal ConfigurationException for a plug-in that found one value more than once in
 * a field. It stores three named parameters: the plug-in name, the repeated value and the field.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// The plug-in "{0}" encountered the value "{1}" more than once for field "{2}".
    /// </summary>
    internal class PluginDuplicateValueException : ConfigurationException
    {
        public PluginDuplicateValueException(string pluginnameParameter, string valueParameter, string fieldParameter)
            : base(ExceptionConstants.ResourceIds.PluginDuplicateValue)
        {
            // Each of {pluginname}, {value} and {field} is in escaped quotes. The constructor
            // arguments come in the same order as they appear in the sentence.
            BaseDescription = "The plug-in \"{pluginname}\" encountered the value \"{value}\" more than once for field \"{field}\".";
            SetParameter("pluginname", pluginnameParameter);
            SetParameter("value", valueParameter);
            SetParameter("field", fieldParameter);

        }

        /// <summary>
        /// Takes the inner exception first, then the same three strings in the same order.
        /// </summary>
        public PluginDuplicateValueException(Exception innerException, string pluginnameParameter, string valueParameter, string fieldParameter)
            : base(ExceptionConstants.ResourceIds.PluginDuplicateValue, innerException)
        {
            BaseDescription = "The plug-in \"{pluginname}\" encountered the value \"{value}\" more than once for field \"{field}\".";
            SetParameter("pluginname", pluginnameParameter);
            SetParameter("value", valueParameter);
            SetParameter("field", fieldParameter);

        }
    }
}
