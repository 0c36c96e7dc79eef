/*
 * Version transform for collective-spaces configuration XML. When the version attribute is
 * reported invalid and its number is above 1, it inserts a commented-out reviewresolution example
 * into commonsettings, creating commonsettings first if needed. Other invalid attributes go to the
 * base transform.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml.Schema;
using Dalvovia.RalreRa.Components.Settings.Base;

namespace Dalvovia.RalreRa.Components.Settings.CollectiveSpaces
{
    internal class CollectiveSpacesConfigurationTransform : XmlConfigurationTransformBase
    {
        public CollectiveSpacesConfigurationTransform(string schema, string currentVersion) : base(schema,
            "1.0", currentVersion)
        {
        }

        protected override void TransformInvalidAttribute(XAttribute invalidAttribute,
            ValidationEventArgs validationEventArgs)
        {
            if (invalidAttribute.Name.LocalName == "version")
            {
                // The version is parsed with the invariant culture, so 1.1 is read as 1.1 and
                // triggers the addition, while 1.0 does not.
                if (Convert.ToDouble(invalidAttribute.Value, CultureInfo.InvariantCulture) > 1)
                {
                    AddReviewResolution(invalidAttribute.Document);
                }
            }
            else
            {
                base.TransformInvalidAttribute(invalidAttribute, validationEventArgs);
            }
        }

        private static void AddReviewResolution(XDocument document)
        {
            var review = document.XPathSelectElement("//reviewresolution");
            // Nothing is added when a reviewresolution element already exists anywhere in the
            // document.
            if (review == null)
            {
                // This element only supplies the text of the example comment and is never inserted
                // itself.
                var element = new XElement("reviewresolution", "VRESLOW", new XAttribute("ishvaluetype", "element"));
                var comment =
                    new XComment("If not provided, the review resolution is taken from the settings preview resolution.");
                var example = new XComment(element.ToString());
                var commonSettings = document.Root?.Element("commonsettings");
                if (commonSettings == null)
                {
                    commonSettings = new XElement("commonsettings");
                    // A missing commonsettings element is created as the first child of the root;
                    // if there is no root, the new element stays detached.
                    document.Root?.AddFirst(commonSettings);
                }

                // Both branches append the explanation and then the example at the end of
                // commonsettings.
                if (commonSettings.HasElements)
                {
                    commonSettings.LastNode.AddAfterSelf(comment);
                    commonSettings.LastNode.AddAfterSelf(example);
                }
                else
                {
                    commonSettings.Add(comment);
                    commonSettings.Add(example);
                }
            }
        }
    }
}
