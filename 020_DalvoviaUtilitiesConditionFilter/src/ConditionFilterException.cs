using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Helpers;
using Dalvovia.Utilities.ConditionFilter.ExceptionResources;
using Dalvovia.Utilities.Logging.Helpers;

namespace Dalvovia.Utilities.ConditionFilter
{
    /// <summary>
    /// Abstract base class for all ConditionFilter exceptions.
    /// </summary>
    public abstract class ConditionFilterException : DalvoviaException
    {
        #region Private constants

        /// <summary>
        /// Written as the resourcelib value in every exception's XML representation.
        /// </summary>
        private const String ResourceFilePrefix = "Conditions";

        private const String LoggerRootNode = "logger";
        private const String ApplicationNameAttribute = "applicationname";
        private const String UserIdAttribute = "userid";

        /// <summary>
        /// Name of the server request id attribute in the XML representation.
        /// </summary>
        public const String ServerRequestIdAttribute = "serverrequestid";

        /// <summary>
        /// Name of the server host name attribute in the XML representation.
        /// </summary>
        public const String ServerHostNameAttribute = "serverhostname";
        private const String LogsNode = "logs";
        private const String ErrorNode = "error";
        private const String LogIdAttribute = "logid";
        private const String StatusAttribute = "status";
        private const String ResourceIdAttribute = "resourceid";
        private const String ResourceLibAttribute = "resourcelib";
        private const String ErrorNumberAttribute = "number";
        private const String BaseDescriptionNode = "basedescription";
        private const String DescriptionNode = "desc";
        private const String ParameterNode = "param";
        private const String ParameterNameAttribute = "paramname";
        private const String ParameterTypeAttribute = "paramtype";

        private const String StackTraceParameterName = "stacktrace";

        #endregion

        #region Properties

        /// <summary>
        /// Gets the exception description based on its corresponding description {number} in the XML resource file with all parameters placed.
        /// 
        /// <para>Note: The base description is used as fallback in case the description cannot be retrieved.</para>
        /// </summary>
        /// <value>Description of current exception.</value>
        public String Description
        {
            // A failed lookup of the numbered description falls back to BaseDescription. Variables
            // are filled in either way.
            get
            {
                String description;
                try
                {
                    description = ConditionFilterErrorCodes.GetDescription(ErrorNumber, BaseDescription);
                }
                catch
                {
                    description = BaseDescription;
                }

                return ResolveVariables(description);
            }
        }

        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionFilterException"/> class.
        /// </summary>
        /// <param name="resourceId">Identification number of the error number. Must be a ConditionsErrorCodes.</param>
        protected ConditionFilterException(ExceptionConstants.ResourceIds resourceId) : base(resourceId, "ConditionFilter")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionFilterException"/> class.
        /// </summary>
        /// <param name="resourceId">Identification number of the error number. Must be a ConditionsErrorCodes.</param>
        /// <param name="innerException">The original exception to be wrapped.</param>
        protected ConditionFilterException(ExceptionConstants.ResourceIds resourceId, Exception innerException) : base(resourceId, "ConditionFilter", innerException)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the XML representation of the exception.
        /// </summary>
        /// <returns>Returns the XML representation of the exception.</returns>
        public String Xml()
        {
            // The application name is always empty and the user id is always "0" in the output.
            String applicationName = string.Empty;
            String userId = "0";

            StringBuilder sb = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(sb))
            {
                String requestId = "";
                // Without a request id the attribute is still written, with an empty value.
                Int16? requestIdAsInt16 = RequestIdHelper.Get();
                if (requestIdAsInt16 != null)
                {
                    requestId = requestIdAsInt16.ToString();
                }

                writer.WriteStartElement(LoggerRootNode);
                writer.WriteAttributeString(ApplicationNameAttribute, applicationName);
                writer.WriteAttributeString(UserIdAttribute, userId);
                writer.WriteAttributeString(ServerRequestIdAttribute, requestId);
                writer.WriteAttributeString(ServerHostNameAttribute, EnvironmentStatistics.GetHostName());


                writer.WriteStartElement(LogsNode);
                writer.WriteStartElement(ErrorNode);
                writer.WriteAttributeString(LogIdAttribute, "0");
                writer.WriteAttributeString(StatusAttribute, "new");
                writer.WriteAttributeString(ResourceIdAttribute, ResourceId.ToString());
                writer.WriteAttributeString(ResourceLibAttribute, ResourceFilePrefix);
                writer.WriteAttributeString(ErrorNumberAttribute, ErrorNumber.ToString(CultureInfo.InvariantCulture));

                // Characters that are invalid in XML would make the writer throw, so they are
                // removed first.
                String description = IshXmlHelper.RemoveInvalidXmlChars(Description);
                // This falls back to the resolved description. When an inner exception exists, its
                // message, with invalid characters removed, is used as the base description
                // instead.
                String baseDescription = description;
                try
                {
                    if (InnerException != null)
                    {
                        baseDescription = IshXmlHelper.RemoveInvalidXmlChars(InnerException.Message);
                    }
                }
                catch {}

                writer.WriteStartElement(BaseDescriptionNode);
                writer.WriteString(baseDescription);
                writer.WriteEndElement();

                writer.WriteStartElement(DescriptionNode);
                writer.WriteString(description);
                writer.WriteEndElement();
                
                // Every parameter is written with type String, whatever its value.
                foreach (KeyValuePair<String, String> parameter in Parameters)
                {
                    writer.WriteStartElement(ParameterNode);
                    writer.WriteAttributeString(ParameterNameAttribute, parameter.Key);
                    writer.WriteAttributeString(ParameterTypeAttribute, "String");
                    writer.WriteString(IshXmlHelper.RemoveInvalidXmlChars(parameter.Value));
                    writer.WriteEndElement();
                }

                // The stack trace is empty until the exception has been thrown, so it is omitted
                // in that case.
                if (!String.IsNullOrEmpty(StackTrace))
                {
                    writer.WriteStartElement(ParameterNode);
                    writer.WriteAttributeString(ParameterNameAttribute, StackTraceParameterName);
                    writer.WriteAttributeString(ParameterTypeAttribute, "String");
                    writer.WriteString(IshXmlHelper.RemoveInvalidXmlChars(StackTrace));
                    writer.WriteEndElement();
                }

                // Closes error, logs and logger, in that order.
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            return sb.ToString();
        }

        #endregion
    }
}
