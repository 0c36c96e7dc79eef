/*
 * Validates an XML string against a single XSD string. Problems found while reading the schema and
 * while validating the content go to the same callback. Reading the document through to the end is
 * what drives validation, and nothing from the document is kept. With a null callback, schema
 * errors and validation errors throw instead of being reported.
 */
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Dalvovia.RalreRa.Plugins.SDK;

namespace Dalvovia.RalreRa.Plugins.Common.Helpers
{
    public static class PluginSchemaHelper
    {
        public static void ValidateXml(string xmlContent, string xmlSchemaContent, ValidationEventHandler validationCallback)
        {
            var xmlSchema = XmlSchema.Read(new StringReader(xmlSchemaContent), validationCallback);
            var schemaSet = new XmlSchemaSet();
            schemaSet.Add(xmlSchema);

            // AllowXmlAttributes lets xml:-prefixed attributes pass without being declared in the
            // schema. Comments are skipped.
            var readerSettings = new XmlReaderSettings
            {
                IgnoreComments = true,
                ValidationFlags = XmlSchemaValidationFlags.AllowXmlAttributes,
                ValidationType = ValidationType.Schema,
                Schemas = schemaSet,
                CloseInput = true,
            };

            readerSettings.ValidationEventHandler += validationCallback;
            // The empty read loop visits every node so that each one is validated.
            using (var stream = new StringReader(xmlContent))
            using (var reader = XmlReader.Create(stream, readerSettings))
            {
                // ReSharper disable once EmptyEmbeddedStatement
                while (reader.Read()) ;
            }
        }
    }
}
