using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using Dalvovia.Utilities.Common.Helpers;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.Utilities.Common
{
    /// <summary>
    /// Represents a XML RALRERA Schema manager class that implements 
    /// all methods necessary for manipulating parsing the RALRERA XML Schema.
    /// </summary>
    public class IshXmlSchema
    {
        #region Properties.

        /// <summary>
        /// Gets the instance of the XmlSchema object.
        /// </summary>
        public XmlSchema XmlSchema { get; private set; }

        /// <summary>
        /// Gets a unique list of all included xs:include files as a list of strings
        /// Can be used to informatically parse the DTD and look for version details.
        /// </summary>
        public List<string> Includes
        {
            // Builds a new list on each get, taking the Id of each xs:include (the schema id the
            // caller loads it by); other external entries (xs:import, xs:redefine) are skipped.
            // Duplicates are not removed here.
            get
            {
                List<string> includes = new List<string>();
                foreach (var xsInclude in XmlSchema.Includes)
                {
                    XmlSchemaInclude xsiInclude = xsInclude as XmlSchemaInclude;
                    if (xsiInclude != null) includes.Add(xsiInclude.Id);
                }
                return includes;
            }
        }

        #endregion Properties.

        #region Constructor.

        /// <summary>
        /// Creates a new instance of the IshXmlSchema class using the specified XML document.
        /// </summary>
        public IshXmlSchema(string xmlSchema)
        {
            InitializeSchema(xmlSchema);
        }

        #endregion Constructor.

        #region Methods

        /// <summary>
        /// Default schema validation callback, which throws an error.
        /// </summary>
        private void SchemaValidationCallback(object sender, ValidationEventArgs args)
        {
            // Any schema read error or warning aborts loading with ErrorLoadingXMLException
            // instead of being collected.
            throw new ErrorLoadingXMLException("schema", args.Message);
        }

        /// <summary>
        /// Performs the initialization of an XmlSchema object
        /// </summary>
        private void InitializeSchema(string xmlSchema)
        {
            using (XmlReader reader = IshXmlHelper.CreateXmlReader(xmlSchema))
            {
                // read the schema.
                XmlSchema = XmlSchema.Read(reader, new ValidationEventHandler(SchemaValidationCallback));
            }
        }

        #endregion Methods.
    }

    /// <summary>
    /// Represents a XML RALRERA SchemaSet manager class that implements 
    /// all methods necessary for manipulating parsing the RALRERA XML Schema.
    /// </summary>
    public class IshXmlSchemaSet : XmlSchemaSet
    {
        /// <summary>
        /// Creates a new instance of the XmlSchemaSet class with one xsd (resolved without URLResolver).
        /// </summary>
        public IshXmlSchemaSet(IshXmlSchema ishXmlSchema)
        {
            // ensure no resolver
            XmlResolver = null;

            // With XmlResolver null, xs:include and xs:import locations are not fetched during
            // Compile, so referenced schemas must be supplied in the set.
            Add(ishXmlSchema.XmlSchema);

            // compile all the schemas in the XmlSchemaSet
            Compile();
        }

        /// <summary>
        /// Creates a new instance of the XmlSchemaSet class with multiple xsds (resolved without URLResolver).
        /// </summary>
        public IshXmlSchemaSet(Dictionary<string, IshXmlSchema> ishXmlSchemas)
        {
            // ensure no resolver
            XmlResolver = null;

            // Only the values are added; the dictionary keys play no part. Compile raises an error
            // if the schemas conflict.
            foreach (var ishXmlSchema in ishXmlSchemas.Values)
            {
                Add(ishXmlSchema.XmlSchema);
            }

            // compile all the schemas in the XmlSchemaSet
            Compile();
        }
    }
}
