using System.Collections.Generic;
using System.Xml;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Business.MetadataBindingObjects {
    /// <summary>
    /// Business rules implementation of <see cref="ISmartTagContext"/>.
    /// </summary>
    public class SmartTagContext : ISmartTagContext {
        /// <summary>
        /// Language in which validation methods are to be executed (e.g. error messages and validation syntax).
        /// </summary>
        public string UiLanguage { get; private set; }

        /// <summary>
        /// The IShMetadataBindingTargetField selected by the user.
        /// </summary>
        public IEnumerable<ITargetField> TargetFields { get; }

        /// <summary>
        /// Data being validated.
        /// </summary>
        public byte[] Data { get; }

        /// <summary>
        /// Name of the object being validated.
        /// </summary>
        public string ObjectName { get; }

        /// <summary>
        /// MIME type of the <see cref="Data"/> property.
        /// </summary>
        public string MimeType { get; }

        /// <summary>
        /// The language of the content of the <see cref="Data"/> object, if relevant.
        /// </summary>
        public string DataLanguage { get; }

        /// <summary>
        /// Xml resolver which can be used to resolve external references when processing xml document objects.
        /// </summary>
        public XmlResolver XmlResolver { get; }

        /// <summary>
        /// Overwrite tags if exist.
        /// </summary>
        public bool Overwrite { get; }

        #region Construction

        /// <summary>
        /// Creates a new instance of the <see cref="SmartTagContext"/> class with the specified parameters.
        /// </summary>
        /// <param name="targetFields">The IShMetadataBindingTargetField selected by the user.</param>
        /// <param name="objectName">Name of the object being validated.</param>
        /// <param name="uiLanguage">Language in which validation methods are to be executed (e.g. error messages and validation syntax).</param>
        /// <param name="data">Data being validated.</param>
        /// <param name="mimeType">MIME type of the data.</param>
        /// <param name="dataLanguage">Gets language of the data, if relevant.</param>
        /// <param name="overwrite">Overwrite tags if exist.</param>
        public SmartTagContext(IEnumerable<ITargetField> targetFields, string objectName, string uiLanguage, byte[] data, string mimeType, string dataLanguage, bool overwrite) {
            // All values are stored as given; the data array is not copied.
            MimeType = mimeType;
            Overwrite = overwrite;
            ObjectName = objectName;
            Data = data;
            TargetFields = targetFields;
            UiLanguage = uiLanguage;
            DataLanguage = dataLanguage;

            // The resolver is taken from the current project configuration at construction time,
            // not when it is used.
            XmlResolver = ProjectConfiguration.Current.XmlResolver;
        }
        #endregion
    }
}
