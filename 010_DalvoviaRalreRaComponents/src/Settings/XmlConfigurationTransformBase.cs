/*
 * Base for moving an xml configuration to the current schema version. It copies the document,
 * stamps the current version on the copy and validates the copy against the schema given to the
 * constructor. Attribute-level validation errors go to TransformInvalidAttribute, which subclasses
 * can override. All other validation issues are logged as warnings and do not fail the transform.
 */
using System;
using System.Xml.Linq;
using System.Xml.Schema;
using Dalvovia.RalreRa.Components.Settings.Extension;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Components.Settings
{
    internal abstract class XmlConfigurationTransformBase : IXmlConfigurationTransform
    {
        private readonly IshXmlSchemaSet _schemaSet;
        private readonly string _minimumVersion;
        private readonly string _currentVersion;
        private readonly ILogService _logService;

        protected XmlConfigurationTransformBase(string schema, string minimumVersion, string currentVersion)
        {
            _schemaSet = new IshXmlSchemaSet(new IshXmlSchema(schema));
            _minimumVersion = minimumVersion;
            _currentVersion = currentVersion;
            _logService = LogService.Create();
        }

        public bool TryTransform(XDocument configuration, out XDocument transformedConfiguration)
        {
            transformedConfiguration = null;

            try
            {
                // Documents outside the range from the minimum version to the current version are
                // not transformed.
                if (!configuration.IsConfigurationTransformSupported(_minimumVersion, _currentVersion))
                {
                    return false;
                }

                // Transforms a copy, so the caller's document is not modified.
                var newConfiguration = new XDocument(configuration);

                newConfiguration.SetConfigurationVersion(_currentVersion);
                // Because a handler is supplied, schema errors are reported to the handler and not
                // thrown, so the copy is returned even when issues were logged.
                newConfiguration.Validate(_schemaSet, (invalidObject, validationEventArgs) =>
                {
                    var invalidAttribute = invalidObject as XAttribute;

                    if (invalidAttribute != null)
                    {
                        // After this handler returns, validation moves on to the next error.
                        TransformInvalidAttribute(invalidAttribute, validationEventArgs);

                        return;
                    }

                    WriteTransformIssueLogMessage(invalidObject, validationEventArgs);
                });

                transformedConfiguration = newConfiguration;

                return true;
            }
            catch (Exception)
            {
                // Any exception yields false, and transformedConfiguration stays null.
                return false;
            }
        }

        /// <summary>
        /// By default an invalid attribute is only logged, with the same three warnings as other
        /// validation issues.
        /// </summary>
        protected virtual void TransformInvalidAttribute(XAttribute invalidAttribute, ValidationEventArgs validationEventArgs)
        {
            WriteTransformIssueLogMessage(invalidAttribute, validationEventArgs);
        }

        private void WriteTransformIssueLogMessage(object invalidXmlObject, ValidationEventArgs validationEventArgs)
        {
            _logService.Warn("The next XML object can't be transformed by " + GetType().Name + " to match current configuration schema (version " + _currentVersion + ").");
            _logService.Warn("Validation error: " + validationEventArgs.Message);
            _logService.Warn(string.Format("{0}", invalidXmlObject));
        }
    }
}
