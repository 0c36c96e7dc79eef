using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// Contains the static cached schema objects and methods to validate a given xml string against a given schemaId.
    /// Only Complete schemaset is passed to validator as preferred, streaming validation and datasource validation will do there own thing.
    ///
    /// Because the objectName serves as filename for the parser exception it uses some simple xmlstring truncate approaches to get the bookmark.
    /// </summary>
    public static class Schema
    {
        // used for thread synchronization
        private static object _syncObject;
        // static cached schema objects
        private static Dictionary<SchemaId, IshXmlSchemaSet> _schemas;

        /// <summary>
        /// Lazily creates the lock object. CompareExchange publishes only the first instance, so
        /// threads racing here all end up locking the same object and the losing instances are
        /// dropped.
        /// </summary>
        private static object SyncObject
        {
            get {
                if (_syncObject == null)
                {
                    System.Threading.Interlocked.CompareExchange(ref _syncObject, new object(), null);
                }
                return _syncObject;
            }
        }
        /// <summary>
        /// The dictionary is created once under the lock. Entries are only added inside
        /// InitializeSchemaSet, also under the lock, and are never removed, so a schema set stays
        /// cached for the life of the process.
        /// </summary>
        private static Dictionary<SchemaId, IshXmlSchemaSet> Schemas
        {
            get
            {
                lock (SyncObject)
                {
                    if (_schemas == null)
                    {
                        _schemas = new Dictionary<SchemaId, IshXmlSchemaSet>();
                    }
                }
                return _schemas;
            }
        }

        /////////////////////////////////////////////////////////////////////////

        /////////////////////////////////////////////////////////////////////////
        #region Validate methods

        /// <summary>
        /// Validate xml, trims spaces and remove chars unsupported by the required xmlnamespace against schema represented by the supplied schemaId
        /// </summary>
        /// <param name="schemaId">The ISHidentifier of the schema to validate agianst.</param>
        /// <param name="objectName">The name of the object to validate - used for reporting any exceptions.</param>
        /// <param name="xml">String containing the xml to validate.</param>
        /// <param name="allowEmptyXml">Whether to allow the xml to be empty string; TRUE = empty xml is valid, FALSE = empty xml is treated as error.</param>
        public static void Validate(SchemaId schemaId, string objectName, ref string xml, bool allowEmptyXml)
        {
            try
            {
                // first do the standard removal of unwanted chars in generic xml 
                xml = Helpers.StringParser.ParseString(objectName, xml, allowEmptyXml, true);

                // then continue validating
                if (xml != string.Empty) Validate(schemaId, objectName, xml);
            }
            catch (DalvoviaException ex)
            {
                // Only schema validation failures keep their type. They get the object name and
                // schema id attached, and the bare throw keeps the original stack trace. Every
                // other failure becomes an ErrorLoadingXMLException carrying a description for the
                // current user.
                if (ex.ResourceId == ExceptionConstants.ResourceIds.SchemaValidationFailure)
                {
                    // This one should bubble up to the user
                    ex.SetParameter("object", objectName);
                    ex.SetParameter("schemaId", schemaId.ToString());
                    throw;
                }
                throw new ErrorLoadingXMLException(objectName, Authorization.Current.GetErrorDescription(ex));
            }
            catch (Exception ex)
            {
                throw new ErrorLoadingXMLException(objectName, ex.Message);
            }
        }



        /// <summary>
        /// Validate xml against schema represented by the supplied schemaId
        /// </summary>
        /// <param name="schemaId">The ISHidentifier of the schema to validate agianst.</param>
        /// <param name="objectName">The name of the object to validate - used for reporting any exceptions.</param>
        /// <param name="xml">Stream containing the xml to validate.</param>
        /// <param name="allowEmptyXml">Whether to allow the xml to be empty; TRUE = empty xml is valid, FALSE = empty xml is treated as error.</param>
        public static void Validate(SchemaId schemaId, string objectName, Stream xml, bool allowEmptyXml)
        {
            try
            {
                // A null or zero-length stream returns silently when empty input is allowed.
                // Otherwise it is reported as a missing parameter.
                if (xml == null || xml.Length == 0)
                {
                    if (!allowEmptyXml)
                        throw new RequiredParameterNotFoundException(objectName, string.Empty);
                }
                else
                {
                    // then continue validating
                    Validate(schemaId, objectName, xml);
                }
            }
            catch (DalvoviaException ex)
            {
                if (ex.ResourceId == ExceptionConstants.ResourceIds.SchemaValidationFailure)
                {
                    // This one should bubble up to the user
                    ex.SetParameter("object", objectName);
                    ex.SetParameter("schemaId", schemaId.ToString());
                    throw;
                }
                throw new ErrorLoadingXMLException(objectName, Authorization.Current.GetErrorDescription(ex));
            }
            catch (Exception ex)
            {
                throw new ErrorLoadingXMLException(objectName, ex.Message);
            }
        }

        /// <summary>
        /// Validate xml against schema represented by the supplied schemaId
        /// </summary>
        /// <param name="schemaId">The ISHidentifier of the schema to validate against.</param>
        /// <param name="objectName">The name of the object to validate - used for reporting any exceptions.</param>
        /// <param name="xml">String containing the xml to validate.</param>
        public static void Validate(SchemaId schemaId, string objectName, string xml)
        {
            try
            {
                XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
                // Lets xml:* attributes such as xml:lang through even though the schema does not
                // declare them.
                xmlReaderSettings.ValidationFlags = XmlSchemaValidationFlags.AllowXmlAttributes;
                xmlReaderSettings.ValidationType = ValidationType.Schema;
                // The callback throws, so the first validation error stops the read loop and lands
                // in the catch below. Warnings are not reported because ReportValidationWarnings
                // is not set.
                xmlReaderSettings.ValidationEventHandler += new ValidationEventHandler(ValidationCallback);
                xmlReaderSettings.Schemas = Get(schemaId);
                // The StringReader is created here, so it is disposed together with the XmlReader.
                xmlReaderSettings.CloseInput = true;
                using (XmlReader xmlReader = XmlReader.Create(new StringReader(xml), xmlReaderSettings))
                {
                    // Read through the whole document so every node is validated
                    while (xmlReader.Read()) { }
                }
            }
            catch (DalvoviaException ex)
            {
                if (ex.ResourceId == ExceptionConstants.ResourceIds.SchemaValidationFailure)
                {
                    // This one should bubble up to the user
                    ex.SetParameter("object", objectName);
                    ex.SetParameter("schemaId", schemaId.ToString());
                    throw;
                }
                throw new ErrorLoadingXMLException(objectName, Authorization.Current.GetErrorDescription(ex));
            }
            catch (Exception ex)
            {
                throw new ErrorLoadingXMLException(objectName, ex.Message);
            }
        }

        /// <summary>
        /// Validate xml against schema represented by the supplied schemaId
        /// </summary>
        /// <param name="schemaId">The ISHidentifier of the schema to validate agianst.</param>
        /// <param name="objectName">The name of the object to validate - used for reporting any exceptions.</param>
        /// <param name="xml">Stream containing the xml to validate.</param>
        public static void Validate(SchemaId schemaId, string objectName, Stream xml)
        {
            try
            {
                // Only the bytes after the current position count. A stream already read to its
                // end is treated as missing, even if it has content.
                if (xml == null || xml.Length - xml.Position == 0)
                {
                    throw new RequiredParameterNotFoundException(objectName, string.Empty);
                }
                // The start position is saved so the stream can be rewound after a successful
                // pass. The caller can then read the same document again.
                long startPosition = xml.Position;
                XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
                xmlReaderSettings.ValidationFlags = XmlSchemaValidationFlags.AllowXmlAttributes;
                xmlReaderSettings.ValidationType = ValidationType.Schema;
                xmlReaderSettings.ValidationEventHandler += new ValidationEventHandler(ValidationCallback);
                xmlReaderSettings.Schemas = Get(schemaId);
                // The stream belongs to the caller, so it must stay open after validation.
                xmlReaderSettings.CloseInput = false;
                using (XmlReader xmlReader = XmlReader.Create(xml, xmlReaderSettings))
                {
                    // Read through the whole document so every node is validated
                    while (xmlReader.Read()) { }
                }
                // Runs only on success. If validation throws, the stream is left wherever the
                // reader stopped.
                xml.Position = startPosition;
            }
            catch (DalvoviaException ex)
            {
                if (ex.ResourceId == ExceptionConstants.ResourceIds.SchemaValidationFailure)
                {
                    // This one should bubble up to the user
                    ex.SetParameter("object", objectName);
                    ex.SetParameter("schemaId", schemaId.ToString());
                    throw;
                }
                throw new ErrorLoadingXMLException(objectName, Authorization.Current.GetErrorDescription(ex));
            }
            catch (Exception ex)
            {
                throw new ErrorLoadingXMLException(objectName, ex.Message);
            }
        }
        #endregion
        /////////////////////////////////////////////////////////////////////////

        /////////////////////////////////////////////////////////////////////////
        #region Cache manipulation methods
        public static XmlSchemaSet Get(SchemaId schemaId)
        {
            // This lookup is locked as well. On a miss, InitializeSchemaSet checks again under the
            // lock before building anything.
            IshXmlSchemaSet schemaSet;
            lock (SyncObject)
            {
                Schemas.TryGetValue(schemaId, out schemaSet);
            }
            if (schemaSet == null)
            {
                schemaSet = InitializeSchemaSet(schemaId);
            }

            return schemaSet;
        }

        private static void ValidationCallback(object sender, ValidationEventArgs args)
        {
            throw new SchemaValidationFailureException("name", "schema", args.Message);
        }

        /// <summary>
        /// Initializes the schema set.
        /// </summary>
        /// <returns></returns>
        private static IshXmlSchemaSet InitializeSchemaSet(SchemaId schemaId)
        {
            // Another thread may have cached this schema between Get's lookup and acquiring the
            // lock, hence the second lookup.
            lock (SyncObject)
            {
                // if somebody already initialized the whole lot, just return it
                Schemas.TryGetValue(schemaId, out IshXmlSchemaSet schemaSet);
                if (schemaSet != null)
                {
                    return schemaSet;
                }
                // Each time fresh source data, no stale leftover things from partial read of other threads
                var schemas = new Dictionary<string, IshXmlSchema>();
                // Loads the root schema and, transitively, everything it includes. The resulting
                // set is complete, so the validator never has to resolve includes on its own.
                GetSchemaRecursive(schemaId.ToString(), ref schemas);
                schemaSet = new IshXmlSchemaSet(schemas);
                // Potential race condition where the schemas where fetched by another thread, use the pre-existing set to avoid memory leaks
                if (Schemas.TryGetValue(schemaId, out IshXmlSchemaSet ignoreSchemaSet))
                {
                    schemaSet = null;
                    return ignoreSchemaSet;
                }
                Schemas.Add(schemaId, schemaSet);
                return schemaSet;
            }
        }

        /// <summary>
        /// Recursively go through the schema and load the xml schema that are included in it.
        /// <remarks>
        /// The dictionary keyed on the schema id makes sure every included schema is loaded only once.
        /// </remarks>
        /// </summary>
        /// <param name="schemaId">The id of the schema.</param>
        private static void GetSchemaRecursive(string schemaId, ref Dictionary<string, IshXmlSchema> schemas)
        {
            IshXmlSchema schema = new IshXmlSchema(LoadSchema(schemaId));
            // The schema is added before its includes are followed. This way circular includes,
            // where A includes B and B includes A, find the entry and the recursion ends.
            schemas.Add(schemaId, schema);

            foreach (string include in schema.Includes)
            {
                // Skips schemas already loaded through another branch, which also keeps Add from
                // throwing on a duplicate key.
                if (!schemas.ContainsKey(include))
                {
                    GetSchemaRecursive(include, ref schemas);
                }
            }
        }

        /// <summary>
        /// Loads the schema.
        /// </summary>
        /// <param name="schemaId">The id of the schema.</param>
        /// <returns></returns>
        private static string LoadSchema(string schemaId)
        {
            return Enumerations.GetSchema(schemaId);
        }

        #endregion
    }
}
