using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    ///     Class that can parse a number of field attributes usually specifed as an xml snippit
    /// </summary>
    public class IshEventFilterFields : BaseIshFilterFields<IshEventFilterField, ISHEventMonitorLevel>
    {
        public IshEventFilterFields()
        {
        }

        public IshEventFilterFields(string xmlMetadataFilter) : base(xmlMetadataFilter)
        {
        }

        /// <summary>
        /// Called for each field node the base class selects. Parsing exceptions from
        /// IshEventFilterField are not caught here.
        /// </summary>
        protected override void Add(XPathNavigator documentNavigator)
        {
            Add(new IshEventFilterField(documentNavigator));
        }
    }
}
