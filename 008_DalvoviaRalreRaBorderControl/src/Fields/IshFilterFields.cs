using System.Xml;
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Base;

namespace Dalvovia.RalreRa.BorderControl.Fields
{
    /// <summary>
    /// List of filter fields.
    /// Used to filter on field values in ContentDataNames.XPathSearch and ContentObjectNames.GetObjects.
    /// </summary>
    /// <example>
    /// 1) This example shows an empty IshFilterFields
    /// <code>
    /// IshFilterFields filterFields = new IshFilterFields();
    /// </code>
    /// 2) This example shows the usage of the XML-string based constructor
    /// <code>
    ///IshFilterFields filterFields = new IshFilterFields(@"&lt;ishfields&gt;" + 
    /// "&lt;ishfield level=\"vers\" name=\"ISHCondition\" ishoperator=\"between\" ishvaluetype=\"element\"&gt;prvPrint&amp;#x3b;logLevelInfo&lt;/ishfield&gt;" +
    /// "&lt;ishfield level=\"vers\" name=\"ISHModifiedOn\" ishoperator=\"smaller\" ishvaluetype=\"value\"&gt;2008-09-02T11:28:20&lt;/ishfield&gt;" +
    /// "&lt;ishfield level=\"vers\" name=\"ISHStatus\" ishoperator=\"in\" ishvaluetype=\"value\"&gt;Released&lt;/ishfield&gt;" +
    /// "&lt;ishfield level=\"vers\" name=\"ISHModifiedOn\" ishoperator=\"smaller\" ishvaluetype=\"element\"&gt;ISHModifiedOn&lt;/ishfield&gt;" +
    /// "&lt;/ishfields&gt; ");
    /// </code>
    /// 3) The constructor based on an XPathNavigator can be used when using fields from the "Dita Studio"
    /// (e.g. from the addinconfiguration).
    /// <code>
    /// XPathNavigator xPathNavigator;
    /// // Get information from Dita Studio
    /// IshFilterFields filterFields = new IshFilterFields(xPathNavigator);
    /// // Add a custom filter field
    /// filterFields.Add(new IshFilterField("ISHNaam", "vers", FilterFieldValueOperator.Equal, "ISHNaam"));
    /// </code>
    /// </example>
    public class IshFilterFields : BaseIshFilterFields<IshFilterField>
    {
        #region Constructor with XPathNavigator
        /// <summary>
        /// Constructor based on an XPathNavigator that functions as a container for multiple
        /// NavXpath such as x/ishfields/ishfield.
        /// </summary>
        /// <param name="ishFields">XPathNavigator pointing to a ishfields container that consists of a list of ishfields.</param>
        public IshFilterFields(XPathNavigator ishFields):base(ishFields)
        {
        }
        #endregion

        #region Constructor with XML string
        /// <summary>
        /// Constructor based on an XML string.
        /// </summary>
        /// <param name="xmlIshFields">Xml string containing an optional ishfields container.</param>
        public IshFilterFields(string xmlIshFields):base(xmlIshFields)
        {
        }
        #endregion

        #region Constructor without arguments
        /// <summary>
        /// Constructor without arguments.
        /// </summary>
        public IshFilterFields()
        {
        }
        #endregion

        #region Add on xmlFieldsNavigator that creates IshFilterField
        /// <summary>
        /// Method to add an XPathNavigator pointing to a field/filterfield.
        /// A filterfield is a field that also contains information necessary for usage in a filter.
        /// </summary>
        /// <param name="documentNavigator">XPathNavigator containing a field/filterfield.</param>
        protected override void Add(XPathNavigator documentNavigator)
        {
            // Each ishfield element is parsed and validated by the IshFilterField constructor, so
            // an invalid field throws while the list is being built.
            this.Add(new IshFilterField(documentNavigator));
        }
        #endregion

        #region public static IshFilterFields Empty
        /// <summary>
        /// When an IshFilterFields instance is required while no filter fields are available Empty shares an empty <see cref="IshFilterFields"/> instance.
        /// </summary>
        /// <remarks>
        /// The static instance can be used instead of creating a new 'IshFilterFields()' instance.
        /// Caution: changing the contents of the instance is unpredictable, potentially adding as filter field which affects non-related modules as well.
        /// </remarks>
        static public IshFilterFields Empty = new IshFilterFields();
        #endregion
    }
}
