/*
 * Wraps any exception from below the API in one exception type that carries a resource id, an
 * error number and the caller's context, and can render itself as an XML error report. The
 * constructor sorts its input into three cases: a background task exception whose values are
 * copied over, a Dalvovia exception kept as it is, and any other exception kept alongside a
 * SystemFailureException built from its message. InitializeCurrentFields then fills the
 * application name, user id and request id from the current authorization and request context.
 * Message and BaseDescription are worked out on first read and cached. Xml and XmlDetail build the
 * report through GetXml, which adds any output parameters set through SetOutputParameter.
 */
using System;
using System.Collections.Generic;

using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Helpers;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo.Base;
using Dalvovia.Utilities.Common.Helpers;

using Dalvovia.RalreRa.Business;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Configuration;

using Dalvovia.Utilities.Common.Exceptions.RelatedInfo;

namespace Dalvovia.RalreRa.API25
{
    /// <summary>
    /// Thin exceptionclass which only includes all busines exceptions that can occur, 
    /// that way a clear overview is defined on the outside world what can happen,
    /// the exceptionclass does not want to give any persistence layer information away yet...
    /// </summary>
    public class RalreRaException : System.ApplicationException, IInternalException
    {
        #region Private constant variables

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

        /// <summary>
        /// Used only by XmlDetail for the outer wrapper and the error number element written before
        /// the logger element.
        /// </summary>
        private const string DetailNode = "detail";
        private const string ErrorNumberNode = "errnumber";
        #endregion

        #region Private members

        /// <summary>
        /// The value -1 means that no internal resource id has been set; it is replaced when a
        /// Dalvovia or background task exception supplies one.
        /// </summary>
        private ExceptionConstants.ResourceIds _internalResourceId = (ExceptionConstants.ResourceIds)(-1);
        /// <summary>
        /// An empty string marks a value not yet computed, so Message and BaseDescription fill
        /// these on first read; the background task path sets them in the constructor.
        /// </summary>
        private string _message = string.Empty;
        private string _baseDescription = string.Empty;
        /// <summary>
        /// Set once at construction and returned unchanged by the Source property.
        /// </summary>
        private string _source = string.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// Construct a ISH style exception structure
        /// </summary>
        /// <param name="exception"></param>
        public RalreRaException(Exception exception)
        {
            // A background task exception is handled first and returns early, so the Dalvovia and
            // system branches below never see it.
            BackgroundTaskException backgroundTaskException = exception as BackgroundTaskException;
            if (backgroundTaskException != null)
            {
                _isDalvoviaException = false;
                _exception = exception;
                _dalvoviaException = null;
                OutputParameters = new Dictionary<string, string>();
                // InitializeCurrentFields sees a null _dalvoviaException here and sets Source from
                // the wrapped exception, and then the copied values below overwrite its defaults.
                InitializeCurrentFields();
                _internalResourceId = backgroundTaskException.ResourceId;
                ResourceId = backgroundTaskException.Resource;
                ErrorNumber = backgroundTaskException.ErrorNumber;
                _source = backgroundTaskException.Source;
                _baseDescription = backgroundTaskException.BaseDescription;
                _message = backgroundTaskException.Message;
                return;
            }

            // From here the exception is either kept as a Dalvovia exception or wrapped, so
            // _dalvoviaException is never null after this branch.
            DalvoviaException dalvoviaException = exception as DalvoviaException;
            if (dalvoviaException != null)
            {
                _isDalvoviaException = true;
                _exception = null;
                _dalvoviaException = dalvoviaException;
            }
            else
            {
                _isDalvoviaException = false;
                _exception = exception;
                // The wrapper takes the original's message text, while the original stays in
                // _exception so Message and BaseDescription still read from it.
                _dalvoviaException = new SystemFailureException(exception.Message);
            }
            OutputParameters = new Dictionary<string, string>();
            // This must run after _dalvoviaException is assigned, because it reads the resource id
            // and error number from it.
            InitializeCurrentFields();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The standard exception Message
        /// </summary>
        public override string Message
        {
            get
            {
                // A computed value that is itself empty is not cached and is worked out again on
                // the next read.
                if (_message == string.Empty)
                {
                    if (_isDalvoviaException)
                    {
                        // Without an initialized user the exception's own variables are resolved;
                        // otherwise the description comes from the current authorization context.
                        if (!Authorization.Current.IsUserInitialized)
                        {
                            _message = _dalvoviaException.ResolveVariables();
                        }
                        else
                        {
                            _message = Authorization.Current.GetErrorDescription(_dalvoviaException);
                        }
                    }
                    else
                    {
                        // For a wrapped system exception this is the original message and not the
                        // SystemFailureException's; a background task whose copied message was
                        // empty also lands here.
                        _message = _exception.Message;
                    }
                }
                return _message;
            }
        }

        /// <summary>
        /// The BaseDescription of an inner exception.
        /// </summary>
        public string BaseDescription
        {
            get
            {
                if (_baseDescription == string.Empty)
                {
                    // Starts as Message and is replaced only when there is an inner exception; for
                    // example, a Dalvovia exception with no inner exception gets a base
                    // description equal to its message.
                    _baseDescription = Message;
                    if (_isDalvoviaException)
                    {
                        if (_dalvoviaException.InnerException != null)
                        {
                            if (!Authorization.Current.IsUserInitialized)
                            {
                                _baseDescription = _dalvoviaException.InnerException.Message;
                            }
                            else
                            {
                                _baseDescription = Authorization.Current.GetErrorDescription(_dalvoviaException.InnerException);
                            }
                        }
                    }
                    else
                    {
                        // Only one level of inner exception is read; deeper inner exceptions are
                        // ignored.
                        if (_exception.InnerException != null)
                        {
                            _baseDescription = _exception.InnerException.Message;
                        }
                    }
                }
                return _baseDescription;
            }
        }

        /// <summary>
        /// Gets source
        /// </summary>
        public override string Source
        {
            get
            {
                return _source;
            }
        }

        ExceptionConstants.ResourceIds IInternalException.InternalResourceId
        {
            get
            {
                return _internalResourceId;
            }
        }

        Exception IInternalException.Exception
        {
            get
            {
                return this;
            }
        }

        List<BaseRelatedInfo> IInternalException.RelatedInfo
        {
            get
            {
                // Null for a background task exception, the only case where no Dalvovia exception
                // is held.
                return _dalvoviaException?.RelatedInfo;
            }
        }

        #endregion

        #region Private member variables

        private DalvoviaException _dalvoviaException;
        private Exception _exception;
        /// <summary>
        /// True only when the constructor was given a DalvoviaException; a wrapped system exception
        /// keeps this false even though _dalvoviaException is set.
        /// </summary>
        private bool _isDalvoviaException;

        #endregion
        #region Public Properties
        /// <summary>
        /// the errornumber which is defined in the resource catalog
        /// </summary>
        public int ErrorNumber { get; private set; }

        /// <summary>
        /// the resourceid which is defined in the resource catalog
        /// </summary>
        public string ResourceId { get; private set; }

        /// <summary>
        /// UserId
        /// </summary>
        public string UserId { get; private set; }

        /// <summary>
        /// ApplicationName
        /// </summary>
        public string ApplicationName { get; private set; }

        /// <summary>
        /// ServerRequestID
        /// </summary>
        public string ServerRequestID { get; private set; }

        /// <summary>
        /// OutputParameters
        /// </summary>
        public Dictionary<string, string> OutputParameters { get; }

        #endregion


        #region Public methods

        /// <summary>
        /// Set the values of the output parameters
        /// </summary>
        /// <param name="parameterName">Parameter name</param>
        /// <param name="parameterValue">Parameter value</param>
        public void SetOutputParameter(string parameterName, string parameterValue)
        {
            // A repeated name replaces the earlier value, so each name appears once in the
            // outputparams element.
            if (OutputParameters.ContainsKey(parameterName))
            {
                OutputParameters[parameterName] = parameterValue;
            }
            else
            {
                OutputParameters.Add(parameterName, parameterValue);
            }
        }

        /// <summary>
        /// Exception decorated in XML
        /// </summary>
        /// <returns></returns>
        public string Xml()
        {
            IshXmlWriter xmlWriter = new IshXmlWriter();
            // Writes only the logger element, with no detail wrapper or separate error number
            // element.
            GetXml(xmlWriter);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }
        /// <summary>
        /// Exception decorated in XML with detail
        /// </summary>
        /// <returns></returns>
        public string XmlDetail()
        {
            IshXmlWriter xmlWriter = new IshXmlWriter();
            // Error number for ease of reading
            xmlWriter.WriteStartElement(DetailNode);
            // The error number appears here and again as the number attribute inside GetXml.
            xmlWriter.WriteStartElement(ErrorNumberNode);
            xmlWriter.WriteString(ErrorNumber.ToString());
            xmlWriter.WriteEndElement();
            // Exception details such as message and detail
            GetXml(xmlWriter);
            xmlWriter.WriteEndElement();
            xmlWriter.Close();
            return xmlWriter.ToString();
        }
        /// <summary>
        /// Checking for dalvovia or other system exception base, precedence to Dalvovia if there is any
        /// </summary>
        /// <returns></returns>
        public override Exception GetBaseException()
        {
            // For a wrapped system exception this returns the SystemFailureException built in the
            // constructor; the original exception is returned only on the background task path.
            if (_dalvoviaException != null)
            {
                return _dalvoviaException;
            }
            else
            {
                return _exception;
            }
        }
        #endregion

        #region Private Methods
        private void GetXml(IshXmlWriter xmlWriter)
        {
            // General decoration
            string message = IshXmlHelper.RemoveInvalidXmlChars(Message);
            // Both texts are stripped of characters XML cannot hold before they are written as
            // element content.
            string baseDescription = IshXmlHelper.RemoveInvalidXmlChars(BaseDescription);
            Dictionary<string, string> parameters;
            // Only the background task path reaches the else branch, so its report carries no
            // param elements under the error element.
            if (_dalvoviaException != null)
            {
                // retrieve injected properties
                parameters = _dalvoviaException.Parameters;
            }
            else
            {
                parameters = new Dictionary<string, string>();
            }
            xmlWriter.WriteStartElement(LoggerRootNode);

            xmlWriter.WriteAttributeString(ApplicationNameAttribute, ApplicationName);
            xmlWriter.WriteAttributeString(UserIdAttribute, UserId);
            xmlWriter.WriteAttributeString(ServerRequestIdAttribute, ServerRequestID);
            // Unlike the other attributes, which were captured at construction, the host name is
            // read from configuration when the XML is written.
            xmlWriter.WriteAttributeString(ServerHostNameAttribute, ProjectConfiguration.Current.HostName);

            xmlWriter.WriteStartElement(LogsNode);
            xmlWriter.WriteStartElement(ErrorNode);
            // Log id and status are fixed values for every report, and resourcelib below is fixed
            // as well.
            xmlWriter.WriteAttributeString(LogIdAttribute, "0");
            xmlWriter.WriteAttributeString(StatusAttribute, "new");
            xmlWriter.WriteAttributeString(ResourceIdAttribute, ResourceId);
            xmlWriter.WriteAttributeString(ResourceLibAttribute, "isAuthor");
            xmlWriter.WriteAttributeString(ErrorNumberAttribute, ErrorNumber.ToString());
            xmlWriter.WriteStartElement(BaseDescriptionNode);
            xmlWriter.WriteString(baseDescription);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement(DescriptionNode);
            xmlWriter.WriteString(message);
            xmlWriter.WriteEndElement();
            // Parameters excluding output
            AppendParameters(ref xmlWriter, parameters);

            // Related info is written only for exceptions that were already Dalvovia exceptions,
            // and not for wrapped system exceptions.
            if (_isDalvoviaException)
            {
                RelatedInfoXmlHelper relatedInfoXmlHelper = new RelatedInfoXmlHelper(null);
                relatedInfoXmlHelper.AppendRelatedInfoNode(xmlWriter, _dalvoviaException.RelatedInfo);
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();

            // The outputparams element is written only when at least one output parameter was set,
            // after logs closes and still inside logger.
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
            foreach (KeyValuePair<string, string> paramKeyValuePair in parameters)
            {
                // Values are stripped of invalid XML characters but parameter names are written as
                // they are.
                AppendParameterNode(ref xmlWriter, paramKeyValuePair.Key, IshXmlHelper.RemoveInvalidXmlChars(paramKeyValuePair.Value));
            }
        }

        private void AppendParameterNode(ref IshXmlWriter xmlWriter, string paramName, string paramValue)
        {
            xmlWriter.WriteStartElement(ParameterNode);
            xmlWriter.WriteAttributeString(ParameterNameAttribute, paramName);
            // Every parameter is typed String regardless of what its value holds.
            xmlWriter.WriteAttributeString(ParameterTypeAttribute, "String");
            xmlWriter.WriteString(paramValue);
            xmlWriter.WriteEndElement();
        }

        private void InitializeCurrentFields()
        {
            ApplicationName = string.Empty;
            // Without an initialized user the report shows user id "0" and an empty application
            // name.
            UserId = "0";
            ServerRequestID = string.Empty;
            // A request id of 42, for example, becomes the string "42"; with no request id the
            // value stays empty.
            short? serverRequestId = RequestIdHelper.Get();
            if( serverRequestId != null )
            {
                ServerRequestID = serverRequestId.ToString();
            }
            if( Authorization.Current.IsUserInitialized )
            {
                ApplicationName = ProjectConfiguration.Current.ApplicationName;
                UserId = Authorization.Current.UserName;
            }

            ResourceId = string.Empty;
            ErrorNumber = 0;
            // On the background task path this is skipped, and the constructor then overwrites the
            // zero defaults with values from the background task exception.
            if (_dalvoviaException != null)
            {
                _internalResourceId = _dalvoviaException.ResourceId;
                ResourceId = _dalvoviaException.Resource;
                ErrorNumber = _dalvoviaException.ErrorNumber;
            }
            // Must come after the exception fields are assigned; for a wrapped system exception
            // the source comes from the SystemFailureException wrapper, not the original
            // exception.
            _source = GetBaseException().Source;
        }
        #endregion
    }  // The end of the class
} // The end of the namespace Dalvovia.RalreRa.API25
