/*
 * Version transform for background-task configuration XML that repairs schema-invalid attributes.
 * An invalid isolationLevel attribute is set to Process, and two comments noting the automatic
 * change are inserted after its element; every other invalid attribute goes to the base transform.
 */
using System;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml.Schema;
using Dalvovia.RalreRa.Components.Settings.Base;

namespace Dalvovia.RalreRa.Components.Settings.BackgroundTask
{
    internal class BackgroundTaskConfigurationTransform : XmlConfigurationTransformBase
    {
        public BackgroundTaskConfigurationTransform(string schema, string currentVersion) : base(schema,
            "2.0", currentVersion)
        {
        }

        protected override void TransformInvalidAttribute(XAttribute invalidAttribute,
            ValidationEventArgs validationEventArgs)
        {
            if (invalidAttribute.Name.LocalName == "isolationLevel")
            {
                invalidAttribute.SetValue("Process");
                // Parent is null for a detached attribute; the value is still changed, but no
                // comments are added.
                invalidAttribute.Parent?.AddAfterSelf(
                    new XComment($@"Previous element was transformed automatically at {DateTime.UtcNow:d}. Original value is in the next comment:"),
                    new XComment($@"{invalidAttribute.Parent}"));
            }
            else
            {
                base.TransformInvalidAttribute(invalidAttribute, validationEventArgs);
            }
        }
    }
}
