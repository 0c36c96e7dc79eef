using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Dalvovia.Utilities.Common.Helpers;

namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// Represents Ish Parameters
    /// </summary>
    public class IshParameters : Dictionary<string, string>
    {
        /// <summary>
        /// Name of the parameters node
        /// </summary>
        public const string ParametersNodeName = "parameters";
        /// <summary>
        /// Name of a parameter node
        /// </summary>
        public const string ParameterNodeName = "parameter";
        /// <summary>
        /// Name of the attribute holding the parameter name
        /// </summary>
        public const string ParameterNameAttribute = "name";

        /// <summary>
        /// Creates a new instance of the IshParameters class
        /// </summary>
        /// <param name="xmlParameters">Xml containing ishParameters</param>
        public IshParameters(string xmlParameters)
        {
            // A null or empty string gives an empty dictionary without parsing.
            if (!string.IsNullOrEmpty(xmlParameters))
            {
                using (XmlReader xmlReader = IshXmlHelper.CreateXmlReader(xmlParameters))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(xmlReader);
                    // The path is relative to the document and uses no namespace manager. The root
                    // must be an unqualified <parameters>, and elements in a default namespace are
                    // not matched.
                    foreach (XmlNode node in doc.SelectNodes("parameters/parameter"))
                    {
                        string name = node.Attributes.GetNamedItem(ParameterNameAttribute).Value;
                        Add(name, node.InnerXml);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new instance of the IshParameters class
        /// </summary>
        /// <param name="parameterNodes">Xml containing parameter nodes</param>
        public IshParameters(XmlNodeList parameterNodes)
        {
            if (parameterNodes != null)
            {
                foreach (XmlNode parameterNode in parameterNodes)
                {
                    // Same rules as above: the name attribute is required and names must be
                    // unique.
                    string name = parameterNode.Attributes.GetNamedItem(ParameterNameAttribute).Value;
                    Add(name, parameterNode.InnerXml);
                }
            }
        }

        /// <summary>
        /// Creates an empty instance of the IshParameters class
        /// </summary>
        public IshParameters() : base()
        { }

        /// <summary>
        /// Serializes parameters into XML document. Make sure you have a default namespace declared.
        /// If you want the parameter value represented as element child node make sure it's starts and ends with greater/less than.
        /// </summary>
        /// <param name="xElement"></param>
        public XElement WriteIshParameters(XElement xElement)
        {
            XElement parameters = new XElement(ParametersNodeName);
            // Dictionary enumeration order is unspecified, so the output order of parameters is
            // not guaranteed.
            foreach (KeyValuePair<string, string> keyValuePair in this)
            {
                string parameterValue = keyValuePair.Value;
                // if the value is an XElement wrap it in a parameter element
                if (parameterValue != null && parameterValue.StartsWith("<") && parameterValue.EndsWith(">"))
                {
                    try
                    {
                        parameters.Add(new XElement(ParameterNodeName,
                            new XAttribute(ParameterNameAttribute, keyValuePair.Key),
                            XElement.Parse(keyValuePair.Value, LoadOptions.PreserveWhitespace)));
                    }
                    catch{
                        // Parse failed, so the raw value is written as text content, which
                        // XElement escapes on output.
                        parameters.Add(new XElement(ParameterNodeName, parameterValue, new XAttribute(ParameterNameAttribute, keyValuePair.Key)));
                    }
                }
                else
                {
                    // worst-case, a simple string which we put as a literal into XML
                    parameters.Add(new XElement(ParameterNodeName,
                        parameterValue,
                        new XAttribute(ParameterNameAttribute, keyValuePair.Key)));
                }
            }
            // Add the parameters to the final XElement
            xElement.Add(parameters);
            // The passed element is modified in place and also returned.
            return xElement;
        }
    }
}
