using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo.Base;
using Dalvovia.Utilities.Common.Helpers;
using Dalvovia.Utilities.Logging.Helpers;

namespace Dalvovia.RalreRa.API20
{
    /// <summary>
    /// Represents a <see cref="Exception"/> thrown by <see cref="RalreRaRepository"/>.
    /// </summary>
    public class RalreRaException : Exception
    {
        private const string IshObjectNode = "ishobject";
        private const string IshReferenceAttribute = "ishref";
        private const string IshTypeAttribute = "ishtype";
        private const string IshFieldsNode = "ishfields";
        private const string IshFieldNode = "ishfield";
        private const string NameAttribute = "name";
        private const string LevelAttribute = "level";
        private const string IshLogicalReferenceAttribute = "ishlogicalref";
        private const string IshVersionReferenceAttribute = "ishversionref";
        private const string IshLanguageReferenceAttribute = "ishlngref";
        // Logger
        private const string LoggerRootNode = "logger";
        private const string ApplicationNameAttribute = "applicationname";
        private const string UserIdAttribute = "userid";
        private const string ServerRequestIdAttribute = "serverrequestid";
        private const string ServerHostNameAttribute = "serverhostname";
        private const string LogsNode = "logs";
        private const string ErrorNode = "error";
        private const string LogIdAttribute = "logid";
        private const string StatusAttribute = "status";
        private const string ResourceIdAttribute = "resourceid";
        private const string ResourceLibAttribute = "resourcelib";
        private const string ErrorNumberAttribute = "number";
        private const string BaseDescriptionNode = "basedescription";
        private const string DescriptionNode = "desc";
        private const string ParameterNode = "param";
        private const string ParameterNameAttribute = "paramname";
        private const string ParameterTypeAttribute = "paramtype";
        private const string OutputParametersNode = "outputparams";
        private const string RelatedInfoNode = "relatedinfo";
        private const string RelatedInfoConRefNode = "conref";
        private const string RelatedInfoHyperLinkNode = "hyperlink";
        private const string RelatedInfoLinkNode = "link";
        private const string RelatedInfoVariableNode = "varid";
        private const string RelatedInfoParseErrorNode = "parseerror";
        private const string RelatedInfoParseErrorReasonNode = "reason";
        private const string RelatedInfoParseErrorLineNode = "line";
        private const string RelatedInfoParseErrorLinePosNode = "linepos";
        private const string RelatedInfoParseErrorErrorCodeNode = "errorcode";
        private const string RelatedInfoParseErrorSourceTextNode = "srctext";
        // Detail
        private const string DetailNode = "detail";
        private const string ErrorNumberNode = "errnumber";

        /// <summary>
        /// Never null after construction: a non-Dalvovia exception is wrapped in a
        /// SystemFailureException so ErrorNumber and ResourceId still work.
        /// </summary>
        private DalvoviaException _dalvoviaException;
        private Exception _exception;
        private bool _isDalvoviaException;

        /// <summary>
        /// Gets a message.
        /// </summary>
        /// <value>The error message to be displayed to the user.</value>
        public override string Message
        {
            get
            {
                // Resolved lazily on first read and cached; string.Empty marks "not yet computed",
                // so a resolved empty message is recomputed on each read.
                if (_message == string.Empty)
                {
                    if (_isDalvoviaException)
                    {
                        // Without an initialized user there is nothing to localize with, so the
                        // exception's own variable text is used.
                        if (!Core.Identity.Authorization.Current.IsUserInitialized)
                            _message = _dalvoviaException.ResolveVariables();
                        else
                            _message = Core.Identity.Authorization.Current.GetErrorDescription(_dalvoviaException);
                    }
                    else
                    {
                        _message = _exception.Message;
                    }
                }
                return _message;
            }
        }
        /// <summary>
        /// Gets a message.
        /// </summary>
        /// <value>The error message to be displayed to the user.</value>
        public string BaseDescription
        {
            get
            {
                // Defaults to Message and is replaced by the inner exception's text only when one
                // exists.
                if (_baseDescription == string.Empty)
                {
                    _baseDescription = Message;
                    if (_isDalvoviaException)
                    {
                        if (_dalvoviaException.InnerException != null)
                        {
                            // Same localization rule as Message, but applied to the inner
                            // exception.
                            if (!Core.Identity.Authorization.Current.IsUserInitialized)
                                _baseDescription = _dalvoviaException.InnerException.Message;
                            else
                                _baseDescription = Core.Identity.Authorization.Current.GetErrorDescription(_dalvoviaException.InnerException);
                        }
                    }
                    else
                    {
                        if (_exception.InnerException != null)
                            _baseDescription = _exception.InnerException.Message;
                    }
                }
                return _baseDescription;
            }
        }
        /// <summary>
        /// Gets a string representation of the application or object that caused the error.
        /// </summary>
        /// <value>The name of the application or the object that causes the error.</value>
        public override string Source { get { return GetBaseException().Source; } }
        /// <summary>
        /// Dalvovia error number (similar to COM HResult) to reuse C++ error numbers
        /// </summary>
        public int ErrorNumber { get { return _dalvoviaException.ErrorNumber; } }
        /// <summary>
        /// A resource ID. Can be used by author clients to display a message in the appropriate language.
        /// </summary>
        public string ResourceId { get { return _dalvoviaException.Resource; } }
        /// <summary>
        /// Description of the current user. This is used to identify the user which caused the error
        /// When operation is done on behalf of a user the userId needs to be given to the constructor
        /// When this is equal to '0', the service account is meant
        /// </summary>
        public string UserId { get; private set; }
        /// <summary>
        /// Name of API client application for filtering
        /// </summary>
        public string ApplicationName { get; private set; }
        /// <summary>
        /// Unique client request ID for traceability
        /// </summary>
        public string ServerRequestID { get; private set; }
        /// <summary>
        /// Generic output parameters structure to pass to caller.
        /// Caller should be a little flexible and NOT assume that the parameter we are setting or adding is already present.
        /// Operations can be repeated.
        /// </summary>
        public Dictionary<string, string> OutputParameters { get; }

        private string _message = string.Empty;
        private string _baseDescription = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="RalreRaException"/> class.
        /// </summary>
        /// <param name="exception">The <see cref="Exception" /> that is being handled.</param>
        public RalreRaException(Exception exception)
        {
            // Dalvovia exceptions are kept as they are; anything else is kept in _exception for
            // its message and inner exception.
            if (exception is DalvoviaException)
            {
                _isDalvoviaException = true;
                _exception = null;
                _dalvoviaException = (DalvoviaException)exception;
            }
            else
            {
                _isDalvoviaException = false;
                _exception = exception;
                // Only the message is copied into the substitute, so its error number and resource
                // come from SystemFailureException's defaults.
                _dalvoviaException = new SystemFailureException(exception.Message);
            }
            OutputParameters = new Dictionary<string, string>();
            // User and request fields are read when the exception is built, so they reflect the
            // context at throw time, not at serialization.
            InitializeCurrentFields();
        }

        /// <summary>
        /// Set generic output parameter
        /// </summary>
        /// <param name="parameterName">Parameter Name like LastState</param>
        /// <param name="parameterValue">Parameter Value like initial</param>
        public void SetOutputParameter(string parameterName, string parameterValue)
        {
            // Setting a name twice overwrites the value instead of throwing, so repeated
            // operations are harmless.
            if (OutputParameters.ContainsKey(parameterName))
                OutputParameters[parameterName] = parameterValue;
            else
                OutputParameters.Add(parameterName, parameterValue);
        }

        /// <summary>
        /// Creates and returns an XML node containing the <see cref="RalreRaException"/> logger information. 
        /// </summary>
        /// <returns></returns>
        public string Xml()
        {
            // Close runs before ToString so the writer has flushed all nodes into the string.
            IshXmlWriter xmlWriter = new IshXmlWriter();
            GetXml(xmlWriter);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }

        /// <summary>
        /// Creates and returns an XML node containing the <see cref="RalreRaException"/> detail information. 
        /// </summary>
        /// <returns></returns>
        public string XmlDetail()
        {
            IshXmlWriter xmlWriter = new IshXmlWriter();
            // Wraps the logger XML in a detail node headed by the error number, for consumers that
            // need the number without parsing the logger node.
            xmlWriter.WriteStartElement(DetailNode);
            xmlWriter.WriteStartElement(ErrorNumberNode);
            xmlWriter.WriteString(ErrorNumber.ToString());
            xmlWriter.WriteEndElement();
            GetXml(xmlWriter);
            xmlWriter.WriteEndElement();
            xmlWriter.Close();
            return xmlWriter.ToString();
        }

        /// <summary>
        /// Gets the inner exceptions of the calling exceptions.
        /// </summary>
        /// <returns></returns>
        public override Exception GetBaseException()
        {
            if (!_isDalvoviaException)
                return (_exception);
            return (_dalvoviaException);
        }

        private void GetXml(IshXmlWriter xmlWriter)
        {
            // Control characters not allowed in XML are stripped so the writer does not fail on
            // exception text.
            string message = (IshXmlHelper.RemoveInvalidXmlChars(Message));
            string baseMessage = (IshXmlHelper.RemoveInvalidXmlChars(BaseDescription));
            Dictionary<string, string> userParameters = _dalvoviaException.Parameters;

            // Add preparatory xml nodes for error logger to read
            xmlWriter.WriteStartElement(LoggerRootNode);
            xmlWriter.WriteAttributeString(ApplicationNameAttribute, ApplicationName);
            xmlWriter.WriteAttributeString(UserIdAttribute, UserId);
            xmlWriter.WriteAttributeString(ServerRequestIdAttribute, ServerRequestID);
            xmlWriter.WriteAttributeString(ServerHostNameAttribute, ProjectConfiguration.Current.HostName);
            xmlWriter.WriteStartElement(LogsNode);
            xmlWriter.WriteStartElement(ErrorNode);
            // Each record is written as a new entry with id 0 and status "new".
            xmlWriter.WriteAttributeString(LogIdAttribute, "0");
            xmlWriter.WriteAttributeString(StatusAttribute, "new");
            xmlWriter.WriteAttributeString(ResourceIdAttribute, ResourceId);
            xmlWriter.WriteAttributeString(ResourceLibAttribute, "isAuthor");
            xmlWriter.WriteAttributeString(ErrorNumberAttribute, ErrorNumber.ToString());
            xmlWriter.WriteStartElement(BaseDescriptionNode);
            xmlWriter.WriteString(baseMessage);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement(DescriptionNode);
            xmlWriter.WriteString(message);
            xmlWriter.WriteEndElement();
            // Parameters come from the Dalvovia exception, or from the SystemFailureException
            // substitute for other exceptions.
            AppendParameters(ref xmlWriter, userParameters);
            // Related info is written only for real Dalvovia exceptions, not for the substitute
            // created from a plain exception.
            if (_isDalvoviaException)
            {
                RelatedInfoXmlHelper relatedInfoXmlHelper = new RelatedInfoXmlHelper();
                relatedInfoXmlHelper.AppendRelatedInfoNode(xmlWriter, _dalvoviaException.RelatedInfo);
            }
            // Closes error and then logs, in that order, to match the two start elements above.
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();

            // Add OutputParams
            if (OutputParameters.Count > 0)
            {
                xmlWriter.WriteStartElement(OutputParametersNode);
                AppendParameters(ref xmlWriter, OutputParameters);
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
        }

        private void AppendParameters(ref IshXmlWriter xmlWriter, Dictionary<string, string> parameters)
        {
            foreach (KeyValuePair<string, string> param in parameters)
            {
                // Only values are cleaned of invalid XML characters; parameter names are written
                // as given.
                AppendParameterNode(ref xmlWriter, param.Key, IshXmlHelper.RemoveInvalidXmlChars(param.Value));
            }
        }

        private void AppendParameterNode(ref IshXmlWriter xmlWriter, string paramName, string paramValue)
        {
            xmlWriter.WriteStartElement(ParameterNode);
            xmlWriter.WriteAttributeString(ParameterNameAttribute, paramName);
            // Every parameter is typed as String regardless of its content.
            xmlWriter.WriteAttributeString(ParameterTypeAttribute, "String");
            xmlWriter.WriteString(paramValue);
            xmlWriter.WriteEndElement();
        }

        // This function will initialize all the current global fields for this exception
        private void InitializeCurrentFields()
        {
            ApplicationName = string.Empty;
            // "0" stands for the service account and stays unless a user is initialized.
            UserId = "0"; // service
            ServerRequestID = "";
            // With no request id in the current context, ServerRequestID stays empty.
            short? serverRequest = RequestIdHelper.Get();
            if (serverRequest != null)
                ServerRequestID = serverRequest.ToString();
            // Application name and user are filled only for an initialized user; otherwise the
            // service defaults remain.
            if (Core.Identity.Authorization.Current.IsUserInitialized)
            {
                ApplicationName = ProjectConfiguration.Current.ApplicationName;
                UserId = Core.Identity.Authorization.Current.UserName;
            }
        }
    }
}
