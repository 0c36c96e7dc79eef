/*
 * Wraps one source element, exposing its id and handler attributes and a name-to-content map of
 * its initialize parameters. The id is the key that other elements refer to through sourceref.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace Dalvovia.RalreRa.Components.Settings.Extension
{
    public class Source
    {
        internal const string ElementName = "source";
        internal const string IdAttribute = "id";
        private const string HandlerAttribute = "handler";
        private const string InitializeElementName = "initialize";
        private const string InitializeParametersElementName = "parameters";
        private const string InitializeParameterElementName = "parameter";
        private const string InitializeParameterNameAttribute = "name";
        /// <summary>
        /// The element is kept so that the parameters can be read on demand instead of at
        /// construction.
        /// </summary>
        public XElement Xml { get; }

        public string Id { get; private set; }
        public string Handler { get; private set; }

        public Source(XElement xml) {
            Xml = xml;
            Id = xml.Attribute(IdAttribute)?.Value;
            Handler = xml.Attribute(HandlerAttribute)?.Value;
        }

        /// <summary>Parameters for the smarttags initialize method, facilitate IXPath handling.</summary>
        public Dictionary<string, string> GetInitializeParameters() {
            var parameters = new Dictionary<string, string>();
            // A source without an initialize or parameters element yields an empty dictionary
            // instead of failing.
            XElement initializeXml = Xml.Element(InitializeElementName);
            if (initializeXml == null)
                return parameters;
            XElement parametersXml = initializeXml.Element(InitializeParametersElementName);
            if (parametersXml == null)
                return parameters;
            foreach (XElement parameterXml in parametersXml.Elements(InitializeParameterElementName)) {
                XmlReader reader = parameterXml.CreateReader();
                reader.MoveToContent();
                // ReadInnerXml returns the parameter's content as markup, so child elements stay
                // as XML text instead of being flattened to their text value.
                string value = reader.ReadInnerXml();
                // Parameter names act as keys, so a repeated name makes Dictionary.Add throw.
                parameters.Add(parameterXml.Attribute(InitializeParameterNameAttribute).Value, value);
            }

            return parameters;
        }
    }
}
