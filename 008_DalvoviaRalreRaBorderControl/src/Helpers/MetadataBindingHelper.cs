/*
 * Tells whether a field name has a metadata binding in the extension configuration. Any exception
 * while loading or reading that configuration is logged as two warnings and returns false, so a
 * failure reads the same as "not bound".
 */
using System;
using Dalvovia.RalreRa.Components.Settings.Extension;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.BorderControl.Helpers
{
    public static class MetadataBindingHelper
    {
        private static ILogService _logService = LogService.Create();

        public static bool IsFieldBound(string fieldName)
        {
            try
            {
                return ExtensionConfiguration.Get().XmlConfiguration.MetadataBindings.ContainsKey(fieldName);
            }
            catch (Exception ex)
            {
                _logService.WarnException("Retrieving ExtensionConfiguration failed", ex);
                _logService.Warn("Skipping the ExtensionConfiguration error since MetadataBindingSkipOnConfigurationFailure is set to True");
                return false;
            }
        }
    }
}
