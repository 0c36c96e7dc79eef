using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.BorderControl.BackgroundTask
{
    /// <summary>
    /// Use this class to list all requested IshFields for an IshBackgroundTask
    /// </summary>
    public class IshBackgroundTaskFilterFields: BaseIshFilterFields<IshBackgroundTaskFilterField, ISHBackgroundTaskLevel>
    {
        /// <summary>
        /// Creates an empty instance of IshBackgroundTaskFilterFields 
        /// </summary>
        public IshBackgroundTaskFilterFields()
        {
        }

        /// <summary>
        /// Creates an instance of IshBackgroundTaskFilterFields from a xml string
        /// </summary>
        /// <param name="xmlMetadataFilter"></param>
        public IshBackgroundTaskFilterFields(string xmlMetadataFilter): base(xmlMetadataFilter)
        {
        }

        /// <summary>
        /// Add a filter field from a xpath document. This can be an BackgroundTask Management Repository Ish Field.
        /// </summary>
        /// <param name="documentNavigator"></param>
        protected override void Add(XPathNavigator documentNavigator)
        {
            // Each ishfield becomes one filter. A ciLike operator or a missing value throws and
            // aborts the whole parse.
            Add(new IshBackgroundTaskFilterField(documentNavigator));
        }
    }
}
