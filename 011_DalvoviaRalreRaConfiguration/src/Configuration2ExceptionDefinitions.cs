/*
 * Defines the configuration errors of this assembly as small exception classes, all derived from
 * ConfigurationException. Each constructor passes the class's own ExceptionConstants.ResourceIds
 * entry to the base constructor. It then assigns BaseDescription a text holding brace-wrapped
 * placeholders and calls SetParameter once per placeholder name, using exactly the spelling inside
 * the braces. Every class has two constructors that do the same steps; the second takes a caught
 * exception as its first argument and passes it to the base alongside the resource id. The
 * description text is written out in both constructors of a class, so an edit to one copy must be
 * repeated in the other. All arguments are strings, so callers format numbers, counts and lists
 * before throwing.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;
namespace Dalvovia.RalreRa.Configuration
{
    #region Dalvovia.RalreRa.Configuration error codes
    /// <summary>
    /// The requested feature is not enabled.
    /// </summary>
    internal class FeatureNotEnabledException : ConfigurationException
    {
        /// <summary>
        /// The base call with the FeatureNotEnabled resource id comes first, then the text and its
        /// single parameter. The key "featurename" matches the {featurename} placeholder letter for
        /// letter, so renaming either one means renaming the other, in both constructors.
        /// </summary>
        public FeatureNotEnabledException(string featurenameParameter) : base(ExceptionConstants.ResourceIds.FeatureNotEnabled)
        {
            BaseDescription = "The feature \"{featurename}\" is not enabled. Please contact your system administrator.";
            SetParameter("featurename", featurenameParameter);
        }
        /// <summary>
        /// This is the wrapping form. The caught exception comes first and goes to the base
        /// together with the FeatureNotEnabled id. The text and the featurename parameter match the
        /// constructor above.
        /// </summary>
        public FeatureNotEnabledException(Exception innerException, string featurenameParameter) : base(ExceptionConstants.ResourceIds.FeatureNotEnabled, innerException)
        {
            BaseDescription = "The feature \"{featurename}\" is not enabled. Please contact your system administrator.";
            SetParameter("featurename", featurenameParameter);
        }
    }
    /// <summary>
    /// The user does not have the required permission to perform the requested operation.
    /// </summary>
    internal class NotEnoughPrivilegesException : ConfigurationException
    {
        /// <summary>
        /// The {reason} placeholder sits unquoted after the fixed sentence, so the reason a caller
        /// passes follows that sentence as a sentence of its own. There is no other placeholder, so
        /// which action was refused can only be told through that reason text.
        /// </summary>
        public NotEnoughPrivilegesException(string reasonParameter) : base(ExceptionConstants.ResourceIds.NotEnoughPrivileges)
        {
            BaseDescription = "You do not have enough privileges for this action. {reason}";
            SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// This is the wrapping form of the privilege error. The caught exception is handed to the
        /// base with the NotEnoughPrivileges id, and the text and reason key are the same as in the
        /// form above.
        /// </summary>
        public NotEnoughPrivilegesException(Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.NotEnoughPrivileges, innerException)
        {
            BaseDescription = "You do not have enough privileges for this action. {reason}";
            SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    /// User is not valid for users whose sources are not RalreRa Structure
    /// </summary>
    internal class InvalidUserForActionException : ConfigurationException
    {
        /// <summary>
        /// The text has two placeholders, {username} and {reason}, and each gets one SetParameter
        /// call under the same key. The username stands unquoted in the middle of the sentence, so
        /// whatever string the caller passes appears there as given.
        /// </summary>
        public InvalidUserForActionException(string usernameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidUserForAction)
        {
            BaseDescription = "The current user {username} cannot perform this action. {reason}";
            SetParameter("username", usernameParameter);
            SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// This is the wrapping variant. The caught exception precedes the username and reason
        /// arguments and is passed to the base with the InvalidUserForAction id; the same two keys
        /// are set afterwards.
        /// </summary>
        public InvalidUserForActionException(Exception innerException, string usernameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidUserForAction, innerException)
        {
            BaseDescription = "The current user {username} cannot perform this action. {reason}";
            SetParameter("username", usernameParameter);
            SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    /// The specified object is already a part of a released publication.
    /// </summary>
    internal class ObjectInReleasedPublicationException : ConfigurationException
    {
        /// <summary>
        /// {objectname} is wrapped in escaped double quotes within the text, while {reason} trails
        /// unquoted. Callers therefore pass the bare object name without adding quotes of their
        /// own.
        /// </summary>
        public ObjectInReleasedPublicationException(string objectnameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.ObjectInReleasedPublication)
        {
            BaseDescription = "The object \"{objectname}\" is part of a released publication. {reason}";
            SetParameter("objectname", objectnameParameter);
            SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// This is the wrapping form. The caught exception goes to the base with the
        /// ObjectInReleasedPublication id, followed by the same quoted object name and trailing
        /// reason as above.
        /// </summary>
        public ObjectInReleasedPublicationException(Exception innerException, string objectnameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.ObjectInReleasedPublication, innerException)
        {
            BaseDescription = "The object \"{objectname}\" is part of a released publication. {reason}";
            SetParameter("objectname", objectnameParameter);
            SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    /// Object is not released
    /// </summary>
    internal class ObjectIsNotReleasedException : ConfigurationException
    {
        /// <summary>
        /// The text has three placeholders. The object name and its current status both appear
        /// inside quotes, and the reason follows the sentence. The status is taken as a string, so
        /// a caller holding a status value of another type converts it to text first.
        /// </summary>
        public ObjectIsNotReleasedException(string objectnameParameter, string statusParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.ObjectIsNotReleased)
        {
            BaseDescription = "The object \"{objectname}\" is not released, its current status is \"{status}\". {reason}";
            SetParameter("objectname", objectnameParameter);
            SetParameter("status", statusParameter);
            SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// This is the wrapping variant of the not-released error. The caught exception is the
        /// first argument and reaches the base with the ObjectIsNotReleased id, and all three keys
        /// are set as in the constructor above.
        /// </summary>
        public ObjectIsNotReleasedException(Exception innerException, string objectnameParameter, string statusParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.ObjectIsNotReleased, innerException)
        {
            BaseDescription = "The object \"{objectname}\" is not released, its current status is \"{status}\". {reason}";
            SetParameter("objectname", objectnameParameter);
            SetParameter("status", statusParameter);
            SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    /// The specified publication is currently used in another project.
    /// </summary>
    internal class PublicationInUseException : ConfigurationException
    {
        /// <summary>
        /// The publication, version and project all appear in quotes, and the signature requires
        /// all three. The text has no {reason} placeholder, so it ends with the quoted project
        /// name.
        /// </summary>
        public PublicationInUseException(string publicationParameter, string versionParameter, string projectParameter) : base(ExceptionConstants.ResourceIds.PublicationInUse)
        {
            BaseDescription = "The publication \"{publication}\" with version \"{version}\" is used in the project \"{project}\".";
            SetParameter("publication", publicationParameter);
            SetParameter("version", versionParameter);
            SetParameter("project", projectParameter);
        }
        /// <summary>
        /// This is the wrapping form. The caught exception reaches the base with the
        /// PublicationInUse id, and the three quoted values are set under the same keys as above.
        /// </summary>
        public PublicationInUseException(Exception innerException, string publicationParameter, string versionParameter, string projectParameter) : base(ExceptionConstants.ResourceIds.PublicationInUse, innerException)
        {
            BaseDescription = "The publication \"{publication}\" with version \"{version}\" is used in the project \"{project}\".";
            SetParameter("publication", publicationParameter);
            SetParameter("version", versionParameter);
            SetParameter("project", projectParameter);
        }
    }
    /// <summary>
    /// This is the place where API20 errors (from 107001 till  108000) will start
    /// </summary>
    internal class API20FirstErrorException : ConfigurationException
    {
        /// <summary>
        /// This class only marks where the RalreRa.API20 error range begins, 107001 up to 108000,
        /// so its resource id anchors the numbering of later codes. It takes no parameters because
        /// its text has no placeholders.
        /// </summary>
        public API20FirstErrorException() : base(ExceptionConstants.ResourceIds.API20FirstError) => BaseDescription = "First error of the RalreRa.API20 starts with 107001";
        /// <summary>
        /// This is the wrapping form of the range marker. The caught exception goes to the base
        /// with the API20FirstError id, and the assigned text is identical to the parameterless
        /// constructor above, so both read the same.
        /// </summary>
        public API20FirstErrorException(Exception innerException) : base(ExceptionConstants.ResourceIds.API20FirstError, innerException) => BaseDescription = "First error of the RalreRa.API20 starts with 107001";
    }
    /// <summary>
    /// You cannot update this field for create or update action
    /// </summary>
    internal class ActionProtectedFieldException : ConfigurationException
    {
        /// <summary>
        /// The text has three placeholders: {field} and {action} are quoted, and {reason} trails
        /// after the fixed sentence. The action is free text, so whatever word the caller passes,
        /// for example "create", appears inside the quotes.
        /// </summary>
        public ActionProtectedFieldException(string fieldParameter, string actionParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.ActionProtectedField)
        {
            BaseDescription = "Usage of field \"{field}\" during a \"{action}\" action is not allowed. {reason}";
            SetParameter("field", fieldParameter);
            SetParameter("action", actionParameter);
            SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// This is the wrapping variant. The caught exception comes first and is passed with the
        /// ActionProtectedField id, then field, action and reason are set in the same order as
        /// above.
        /// </summary>
        public ActionProtectedFieldException(Exception innerException, string fieldParameter, string actionParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.ActionProtectedField, innerException)
        {
            BaseDescription = "Usage of field \"{field}\" during a \"{action}\" action is not allowed. {reason}";
            SetParameter("field", fieldParameter);
            SetParameter("action", actionParameter);
            SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    /// Unable to connect to {baseurl}. {reason} [retries:{retries} timeout:{timeout}]
    /// </summary>
    internal class InvalidSolrConnectionException : ConfigurationException
    {
        /// <summary>
        /// Every value, including retries and timeout, arrives as a string, so a caller holding
        /// numbers formats them first. For example, retries "3" and timeout "30" fill the bracketed
        /// tail as "[retries:3 timeout:30]". The text gives no unit for the timeout, so any unit
        /// has to be part of the string passed in.
        /// </summary>
        public InvalidSolrConnectionException(string baseurlParameter, string reasonParameter, string retriesParameter, string timeoutParameter) : base(ExceptionConstants.ResourceIds.InvalidSolrConnection)
        {
            BaseDescription = "Unable to connect to {baseurl}. {reason} [retries:{retries} timeout:{timeout}]";
            SetParameter("baseurl", baseurlParameter);
            SetParameter("reason", reasonParameter);
            SetParameter("retries", retriesParameter);
            SetParameter("timeout", timeoutParameter);
        }
        /// <summary>
        /// This is the wrapping form of the connection error. The caught exception goes to the base
        /// with the InvalidSolrConnection id, and the base URL, reason, retries and timeout are set
        /// under the same four keys.
        /// </summary>
        public InvalidSolrConnectionException(Exception innerException, string baseurlParameter, string reasonParameter, string retriesParameter, string timeoutParameter) : base(ExceptionConstants.ResourceIds.InvalidSolrConnection, innerException)
        {
            BaseDescription = "Unable to connect to {baseurl}. {reason} [retries:{retries} timeout:{timeout}]";
            SetParameter("baseurl", baseurlParameter);
            SetParameter("reason", reasonParameter);
            SetParameter("retries", retriesParameter);
            SetParameter("timeout", timeoutParameter);
        }
    }
    /// <summary>
    /// Invalid {action} request. {reason} [statuscode:{statuscode}] [{responseuri}] [retries:{retries} timeout:{timeout}]
    /// </summary>
    internal class BadSolrLuceneRequestException : ConfigurationException
    {
        /// <summary>
        /// The text has six placeholders, each set once. After the reason come two separate
        /// bracketed groups, for the status code and the response URI, followed by the same retries
        /// and timeout tail used by InvalidSolrConnectionException.
        /// </summary>
        public BadSolrLuceneRequestException(string actionParameter, string reasonParameter, string statuscodeParameter, string responseuriParameter, string retriesParameter, string timeoutParameter) : base(ExceptionConstants.ResourceIds.BadSolrLuceneRequest)
        {
            BaseDescription = "Invalid {action} request. {reason} [statuscode:{statuscode}] [{responseuri}] [retries:{retries} timeout:{timeout}]";
            SetParameter("action", actionParameter);
            SetParameter("reason", reasonParameter);
            // The status code is a string like every other argument. An integer status such as 400
            // is converted by the caller, which fills the group as "[statuscode:400]".
            SetParameter("statuscode", statuscodeParameter);
            SetParameter("responseuri", responseuriParameter);
            SetParameter("retries", retriesParameter);
            SetParameter("timeout", timeoutParameter);
        }
        /// <summary>
        /// This is the wrapping variant. The caught exception precedes the six string arguments and
        /// is passed with the BadSolrLuceneRequest id; the six SetParameter calls follow in the
        /// same order as in the form above.
        /// </summary>
        public BadSolrLuceneRequestException(Exception innerException, string actionParameter, string reasonParameter, string statuscodeParameter, string responseuriParameter, string retriesParameter, string timeoutParameter) : base(ExceptionConstants.ResourceIds.BadSolrLuceneRequest, innerException)
        {
            BaseDescription = "Invalid {action} request. {reason} [statuscode:{statuscode}] [{responseuri}] [retries:{retries} timeout:{timeout}]";
            SetParameter("action", actionParameter);
            SetParameter("reason", reasonParameter);
            SetParameter("statuscode", statuscodeParameter);
            SetParameter("responseuri", responseuriParameter);
            SetParameter("retries", retriesParameter);
            SetParameter("timeout", timeoutParameter);
        }
    }
    /// <summary>
    /// Unable to get WebResponse for {responseuri}
    /// </summary>
    internal class NoWebResponseException : ConfigurationException
    {
        /// <summary>
        /// This is the only placeholder, and it stands unquoted at the end of the text. The URI
        /// string appears there exactly as the caller formats it.
        /// </summary>
        public NoWebResponseException(string responseuriParameter) : base(ExceptionConstants.ResourceIds.NoWebResponse)
        {
            BaseDescription = "Unable to get WebResponse for {responseuri}";
            SetParameter("responseuri", responseuriParameter);
        }
        /// <summary>
        /// This is the wrapping form. The caught exception goes to the base with the NoWebResponse
        /// id before the same single responseuri parameter is set.
        /// </summary>
        public NoWebResponseException(Exception innerException, string responseuriParameter) : base(ExceptionConstants.ResourceIds.NoWebResponse, innerException)
        {
            BaseDescription = "Unable to get WebResponse for {responseuri}";
            SetParameter("responseuri", responseuriParameter);
        }
    }
    /// <summary>
    /// The search request failed. Check the syntax of the search or refine your criteria.
    /// </summary>
    internal class InvalidSearchSyntaxException : ConfigurationException
    {
        /// <summary>
        /// Only the trailing {reason} varies. The two fixed sentences before it are identical for
        /// every instance of this error.
        /// </summary>
        public InvalidSearchSyntaxException(string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidSearchSyntax)
        {
            BaseDescription = "Your search request failed. Check the syntax of the search or refine your criteria. {reason}";
            SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// This is the wrapping variant. The caught exception reaches the base with the
        /// InvalidSearchSyntax id, and the reason is set under the same key as above.
        /// </summary>
        public InvalidSearchSyntaxException(Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidSearchSyntax, innerException)
        {
            BaseDescription = "Your search request failed. Check the syntax of the search or refine your criteria. {reason}";
            SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    /// Filter fields does not support the specified search operator.
    /// </summary>
    internal class InvalidSearchOperatorForFilterFieldException : ConfigurationException
    {
        /// <summary>
        /// The permitted operators arrive as one string, so the caller joins the list itself.
        /// Passing "A, B", for example, ends the text with "Use one of the following operators: A,
        /// B".
        /// </summary>
        public InvalidSearchOperatorForFilterFieldException(string searchoperatorParameter, string operatorsParameter) : base(ExceptionConstants.ResourceIds.InvalidSearchOperatorForFilterField)
        {
            BaseDescription = "Filter fields does not support the search operator {searchoperator}. Use one of the following operators: {operators}";
            SetParameter("searchoperator", searchoperatorParameter);
            SetParameter("operators", operatorsParameter);
        }
        /// <summary>
        /// This is the wrapping form. The caught exception comes first and is passed with the
        /// InvalidSearchOperatorForFilterField id, then the two keys are set as above.
        /// </summary>
        public InvalidSearchOperatorForFilterFieldException(Exception innerException, string searchoperatorParameter, string operatorsParameter) : base(ExceptionConstants.ResourceIds.InvalidSearchOperatorForFilterField, innerException)
        {
            BaseDescription = "Filter fields does not support the search operator {searchoperator}. Use one of the following operators: {operators}";
            SetParameter("searchoperator", searchoperatorParameter);
            SetParameter("operators", operatorsParameter);
        }
    }
    /// <summary>
    /// An unexpected system failure occurred in the plug-in host system.
    /// </summary>
    internal class PluginHostFailureException : ConfigurationException
    {
        /// <summary>
        /// Here the reason is wrapped in escaped quotes at the end of the text, unlike the unquoted
        /// trailing {reason} in the classes above this one. A caller passing the message of another
        /// error should not add its own quotes.
        /// </summary>
        public PluginHostFailureException(string reasonParameter) : base(ExceptionConstants.ResourceIds.PluginHostFailure)
        {
            BaseDescription = "An unexpected system failure occurred in the plug-in host system. \"{reason}\"";
            SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// This is the wrapping variant. The caught exception goes to the base with the
        /// PluginHostFailure id, and the quoted reason is set as in the form above.
        /// </summary>
        public PluginHostFailureException(Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.PluginHostFailure, innerException)
        {
            BaseDescription = "An unexpected system failure occurred in the plug-in host system. \"{reason}\"";
            SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    /// Plug-in initialization failed.
    /// </summary>
    internal class PluginInitializationFailureException : ConfigurationException
    {
        /// <summary>
        /// The single quoted {reason} is the only varying part. The plug-in is not named in this
        /// text, unlike the execution and disposal errors below.
        /// </summary>
        public PluginInitializationFailureException(string reasonParameter) : base(ExceptionConstants.ResourceIds.PluginInitializationFailure)
        {
            BaseDescription = "Plug-in initialization failed. \"{reason}\"";
            SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// This is the wrapping form. The caught exception is handed to the base with the
        /// PluginInitializationFailure id before the reason is set.
        /// </summary>
        public PluginInitializationFailureException(Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.PluginInitializationFailure, innerException)
        {
            BaseDescription = "Plug-in initialization failed. \"{reason}\"";
            SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    /// The plug-in returned the following error.
    /// </summary>
    internal class PluginExecutionFailureException : ConfigurationException
    {
        /// <summary>
        /// The text names the plug-in and quotes the error it returned; both values appear inside
        /// escaped quotes. The two keys are set in the order they occur in the text.
        /// </summary>
        public PluginExecutionFailureException(string pluginnameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.PluginExecutionFailure)
        {
            BaseDescription = "The plug-in \"{pluginname}\" returned the following error: \"{reason}\"";
            SetParameter("pluginname", pluginnameParameter);
            SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// This is the wrapping variant. The caught exception precedes the name and reason and
        /// reaches the base with the PluginExecutionFailure id.
        /// </summary>
        public PluginExecutionFailureException(Exception innerException, string pluginnameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.PluginExecutionFailure, innerException)
        {
            BaseDescription = "The plug-in \"{pluginname}\" returned the following error: \"{reason}\"";
            SetParameter("pluginname", pluginnameParameter);
            SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    /// The plug-in returned the following error while disposing.
    /// </summary>
    internal class PluginDisposalFailureException : ConfigurationException
    {
        /// <summary>
        /// This has the same shape as the execution error, differing only in the words "while
        /// disposing" and its own resource id. Both placeholders are quoted.
        /// </summary>
        public PluginDisposalFailureException(string pluginnameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.PluginDisposalFailure)
        {
            BaseDescription = "The plug-in \"{pluginname}\" returned the following error while disposing: \"{reason}\"";
            SetParameter("pluginname", pluginnameParameter);
            SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// This is the wrapping form. The caught exception goes to the base with the
        /// PluginDisposalFailure id, and pluginname and reason are set as above.
        /// </summary>
        public PluginDisposalFailureException(Exception innerException, string pluginnameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.PluginDisposalFailure, innerException)
        {
            BaseDescription = "The plug-in \"{pluginname}\" returned the following error while disposing: \"{reason}\"";
            SetParameter("pluginname", pluginnameParameter);
            SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    /// The plug-in could not connect to the external system due to the following error.
    /// </summary>
    internal class PluginConnectionToExternalSystemFailureException : ConfigurationException
    {
        /// <summary>
        /// The quoted {name} placeholder opens the text, so the text begins with whatever name the
        /// caller supplies. The quoted reason follows the fixed wording about the external system.
        /// </summary>
        public PluginConnectionToExternalSystemFailureException(string nameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.PluginConnectionToExternalSystemFailure)
        {
            BaseDescription = "\"{name}\" could not connect to the external system due to the following error: \"{reason}\"";
            SetParameter("name", nameParameter);
            SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// This is the wrapping variant. The caught exception comes first and is passed with the
        /// PluginConnectionToExternalSystemFailure id, then name and reason are set.
        /// </summary>
        public PluginConnectionToExternalSystemFailureException(Exception innerException, string nameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.PluginConnectionToExternalSystemFailure, innerException)
        {
            BaseDescription = "\"{name}\" could not connect to the external system due to the following error: \"{reason}\"";
            SetParameter("name", nameParameter);
            SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    /// The plug-in received an error from the external system.
    /// </summary>
    internal class PluginIntegrationWithExternalSystemFailureException : ConfigurationException
    {
        /// <summary>
        /// This shares the two keys name and reason with the connection error above. It differs in
        /// its resource id and in wording that places the quoted reason after "Error details:".
        /// </summary>
        public PluginIntegrationWithExternalSystemFailureException(string nameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.PluginIntegrationWithExternalSystemFailure)
        {
            BaseDescription = "\"{name}\" received an error from the external system. Error details: \"{reason}\"";
            SetParameter("name", nameParameter);
            SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// This is the wrapping form. The caught exception goes to the base with the
        /// PluginIntegrationWithExternalSystemFailure id before both keys are set.
        /// </summary>
        public PluginIntegrationWithExternalSystemFailureException(Exception innerException, string nameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.PluginIntegrationWithExternalSystemFailure, innerException)
        {
            BaseDescription = "\"{name}\" received an error from the external system. Error details: \"{reason}\"";
            SetParameter("name", nameParameter);
            SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    /// Processing the XML file failed.
    /// </summary>
    internal class ProcessingXmlFailureException : ConfigurationException
    {
        /// <summary>
        /// {filepath} is quoted in the text, while {reason} trails unquoted after the sentence, so
        /// the path is passed as a plain string without surrounding quotes.
        /// </summary>
        public ProcessingXmlFailureException(string filepathParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.ProcessingXmlFailure)
        {
            BaseDescription = "Processing the XML file \"{filepath}\" failed. {reason}";
            SetParameter("filepath", filepathParameter);
            SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// This is the wrapping variant. The caught exception reaches the base with the
        /// ProcessingXmlFailure id, and the file path and reason are set as above.
        /// </summary>
        public ProcessingXmlFailureException(Exception innerException, string filepathParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.ProcessingXmlFailure, innerException)
        {
            BaseDescription = "Processing the XML file \"{filepath}\" failed. {reason}";
            SetParameter("filepath", filepathParameter);
            SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    /// The execution of background task timed out.
    /// </summary>
    internal class TaskExecutionTimeOutException : ConfigurationException
    {
        /// <summary>
        /// Seven keys fill eight placeholder slots, because {taskid} appears twice: once in the
        /// sentence and again after "tid:". Only one SetParameter call is made for it. The text
        /// states the timeout in minutes, so timeOut must already be a minute count; "15" gives
        /// "timed out after 15 minutes".
        /// </summary>
        public TaskExecutionTimeOutException(string taskidParameter, string eventTypeParameter, string timeOutParameter, string userIdParameter, string progressIdParameter, string attemptParameter, string historyIdParameter) : base(ExceptionConstants.ResourceIds.TaskExecutionTimeOut)
        {
            BaseDescription = "The execution of background task {taskid} with \"{eventType}\" timed out after {timeOut} minutes [tid:{taskid} u:{userId} p:{progressId} a:{attempt} hid:{historyId}]";
            SetParameter("taskid", taskidParameter);
            SetParameter("eventType", eventTypeParameter);
            // The keys mix letter case, with "timeOut", "eventType" and "userId" beside the
            // all-lowercase "taskid". Each key must match its placeholder's spelling exactly.
            SetParameter("timeOut", timeOutParameter);
            SetParameter("userId", userIdParameter);
            SetParameter("progressId", progressIdParameter);
            SetParameter("attempt", attemptParameter);
            SetParameter("historyId", historyIdParameter);
        }
        /// <summary>
        /// This is the wrapping variant. The caught exception precedes the seven string arguments
        /// and goes to the base with the TaskExecutionTimeOut id; the seven keys are then set in
        /// the same order.
        /// </summary>
        public TaskExecutionTimeOutException(Exception innerException, string taskidParameter, string eventTypeParameter, string timeOutParameter, string userIdParameter, string progressIdParameter, string attemptParameter, string historyIdParameter) : base(ExceptionConstants.ResourceIds.TaskExecutionTimeOut, innerException)
        {
            BaseDescription = "The execution of background task {taskid} with \"{eventType}\" timed out after {timeOut} minutes [tid:{taskid} u:{userId} p:{progressId} a:{attempt} hid:{historyId}]";
            SetParameter("taskid", taskidParameter);
            SetParameter("eventType", eventTypeParameter);
            SetParameter("timeOut", timeOutParameter);
            SetParameter("userId", userIdParameter);
            SetParameter("progressId", progressIdParameter);
            SetParameter("attempt", attemptParameter);
            SetParameter("historyId", historyIdParameter);
        }
    }
    /// <summary>
    /// The execution of background task was stopped.
    /// </summary>
    internal class TaskExecutionForceStoppedException : ConfigurationException
    {
        /// <summary>
        /// This uses the same bracketed identifier tail as the timeout error but has no duration,
        /// so it takes six arguments rather than seven. {taskid} again occurs twice and is set by a
        /// single call.
        /// </summary>
        public TaskExecutionForceStoppedException(string taskidParameter, string eventTypeParameter, string userIdParameter, string progressIdParameter, string attemptParameter, string historyIdParameter) : base(ExceptionConstants.ResourceIds.TaskExecutionForceStopped)
        {
            BaseDescription = "The execution of background task {taskid} with \"{eventType}\" was stopped [tid:{taskid} u:{userId} p:{progressId} a:{attempt} hid:{historyId}]";
            SetParameter("taskid", taskidParameter);
            SetParameter("eventType", eventTypeParameter);
            SetParameter("userId", userIdParameter);
            SetParameter("progressId", progressIdParameter);
            SetParameter("attempt", attemptParameter);
            SetParameter("historyId", historyIdParameter);
        }
        /// <summary>
        /// This is the wrapping form. The caught exception comes first and is passed with the
        /// TaskExecutionForceStopped id, then the six keys are set as above.
        /// </summary>
        public TaskExecutionForceStoppedException(Exception innerException, string taskidParameter, string eventTypeParameter, string userIdParameter, string progressIdParameter, string attemptParameter, string historyIdParameter) : base(ExceptionConstants.ResourceIds.TaskExecutionForceStopped, innerException)
        {
            BaseDescription = "The execution of background task {taskid} with \"{eventType}\" was stopped [tid:{taskid} u:{userId} p:{progressId} a:{attempt} hid:{historyId}]";
            SetParameter("taskid", taskidParameter);
            SetParameter("eventType", eventTypeParameter);
            SetParameter("userId", userIdParameter);
            SetParameter("progressId", progressIdParameter);
            SetParameter("attempt", attemptParameter);
            SetParameter("historyId", historyIdParameter);
        }
    }
    /// <summary>
    /// The background task was picked up too long ago; its lease has expired.
    /// </summary>
    internal class TaskLeaseExpiredException : ConfigurationException
    {
        /// <summary>
        /// This mirrors the timeout error, with {leaseTimeout} in place of {timeOut}. The text
        /// again speaks of minutes, so a ten-minute lease is passed as "10".
        /// </summary>
        public TaskLeaseExpiredException(string taskidParameter, string eventTypeParameter, string leaseTimeoutParameter, string userIdParameter, string progressIdParameter, string attemptParameter, string historyIdParameter) : base(ExceptionConstants.ResourceIds.TaskLeaseExpired)
        {
            BaseDescription = "The lease period for background task {taskid} with \"{eventType}\" has expired after {leaseTimeout} minutes [tid:{taskid} u:{userId} p:{progressId} a:{attempt} hid:{historyId}]";
            SetParameter("taskid", taskidParameter);
            SetParameter("eventType", eventTypeParameter);
            SetParameter("leaseTimeout", leaseTimeoutParameter);
            SetParameter("userId", userIdParameter);
            SetParameter("progressId", progressIdParameter);
            SetParameter("attempt", attemptParameter);
            SetParameter("historyId", historyIdParameter);
        }
        /// <summary>
        /// This is the wrapping variant. The caught exception reaches the base with the
        /// TaskLeaseExpired id before the seven keys, including leaseTimeout, are set.
        /// </summary>
        public TaskLeaseExpiredException(Exception innerException, string taskidParameter, string eventTypeParameter, string leaseTimeoutParameter, string userIdParameter, string progressIdParameter, string attemptParameter, string historyIdParameter) : base(ExceptionConstants.ResourceIds.TaskLeaseExpired, innerException)
        {
            BaseDescription = "The lease period for background task {taskid} with \"{eventType}\" has expired after {leaseTimeout} minutes [tid:{taskid} u:{userId} p:{progressId} a:{attempt} hid:{historyId}]";
            SetParameter("taskid", taskidParameter);
            SetParameter("eventType", eventTypeParameter);
            SetParameter("leaseTimeout", leaseTimeoutParameter);
            SetParameter("userId", userIdParameter);
            SetParameter("progressId", progressIdParameter);
            SetParameter("attempt", attemptParameter);
            SetParameter("historyId", historyIdParameter);
        }
    }
    /// <summary>
    /// Background task handler initialization failed.
    /// </summary>
    internal class BackgroundTaskHandlerInitializationFailureException : ConfigurationException
    {
        /// <summary>
        /// The quoted reason is the only varying part. The handler is not identified here, unlike
        /// in the disposal error below.
        /// </summary>
        public BackgroundTaskHandlerInitializationFailureException(string reasonParameter) : base(ExceptionConstants.ResourceIds.BackgroundTaskHandlerInitializationFailure)
        {
            BaseDescription = "Background task handler initialization failed. \"{reason}\"";
            SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// This is the wrapping form. The caught exception goes to the base with the
        /// BackgroundTaskHandlerInitializationFailure id, and the reason is set as above.
        /// </summary>
        public BackgroundTaskHandlerInitializationFailureException(Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.BackgroundTaskHandlerInitializationFailure, innerException)
        {
            BaseDescription = "Background task handler initialization failed. \"{reason}\"";
            SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    /// The background task handler returned the following error while disposing.
    /// </summary>
    internal class BackgroundTaskHandlerDisposalFailureException : ConfigurationException
    {
        /// <summary>
        /// The handler is identified by the event type string rather than by a name. That string is
        /// placed in quotes ahead of the quoted reason.
        /// </summary>
        public BackgroundTaskHandlerDisposalFailureException(string eventTypeParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.BackgroundTaskHandlerDisposalFailure)
        {
            BaseDescription = "The background task handler \"{eventType}\" returned the following error while disposing: \"{reason}\"";
            SetParameter("eventType", eventTypeParameter);
            SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// This is the wrapping variant. The caught exception precedes eventType and reason and is
        /// passed with the BackgroundTaskHandlerDisposalFailure id.
        /// </summary>
        public BackgroundTaskHandlerDisposalFailureException(Exception innerException, string eventTypeParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.BackgroundTaskHandlerDisposalFailure, innerException)
        {
            BaseDescription = "The background task handler \"{eventType}\" returned the following error while disposing: \"{reason}\"";
            SetParameter("eventType", eventTypeParameter);
            SetParameter("reason", reasonParameter);
        }
    }
    /// <summary>
    /// Review End Date has expired
    /// </summary>
    internal class ReviewEndDateExpiredException : ConfigurationException
    {
        /// <summary>
        /// This constructor is parameterless and expression-bodied: it sets only the resource id
        /// and a fixed text. There is no SetParameter call because the text holds no braces.
        /// </summary>
        public ReviewEndDateExpiredException() : base(ExceptionConstants.ResourceIds.ReviewEndDateExpired) => BaseDescription = "Review end date expired";
        /// <summary>
        /// This uses the same fixed text, with the caught exception handed to the base alongside
        /// the ReviewEndDateExpired id.
        /// </summary>
        public ReviewEndDateExpiredException(Exception innerException) : base(ExceptionConstants.ResourceIds.ReviewEndDateExpired, innerException) => BaseDescription = "Review end date expired";
    }
    /// <summary>
    /// Thumbnail could not be created for the document based on its mime-type
    /// </summary>
    internal class ThumbnailCreationFailedException : ConfigurationException
    {
        /// <summary>
        /// The single placeholder is the quoted mime type. The object itself is not named in the
        /// text.
        /// </summary>
        public ThumbnailCreationFailedException(string mimeTypeParameter) : base(ExceptionConstants.ResourceIds.ThumbnailCreationFailed)
        {
            BaseDescription = "Thumbnail creation failed for object with mime type \"{mimeType}\"";
            SetParameter("mimeType", mimeTypeParameter);
        }
        /// <summary>
        /// This is the wrapping form. The caught exception goes to the base with the
        /// ThumbnailCreationFailed id, and mimeType is set as above.
        /// </summary>
        public ThumbnailCreationFailedException(Exception innerException, string mimeTypeParameter) : base(ExceptionConstants.ResourceIds.ThumbnailCreationFailed, innerException)
        {
            BaseDescription = "Thumbnail creation failed for object with mime type \"{mimeType}\"";
            SetParameter("mimeType", mimeTypeParameter);
        }
    }
    /// <summary>
    /// Requested language/reference is not available
    /// </summary>
    internal class LanguageResolutionNotAvailableException : ConfigurationException
    {
        /// <summary>
        /// One fixed text covers both the language case and the resolution case. With no
        /// parameters, the caller cannot say which of the two was unavailable.
        /// </summary>
        public LanguageResolutionNotAvailableException() : base(ExceptionConstants.ResourceIds.LanguageResolutionNotAvailable) => BaseDescription = "The language or resolution is not available.";
        /// <summary>
        /// This is the wrapping variant with the same fixed text. The caught exception is passed
        /// with the LanguageResolutionNotAvailable id.
        /// </summary>
        public LanguageResolutionNotAvailableException(Exception innerException) : base(ExceptionConstants.ResourceIds.LanguageResolutionNotAvailable, innerException) => BaseDescription = "The language or resolution is not available.";
    }
    /// <summary>
    /// Publication output was found, but no content is available
    /// </summary>
    internal class PublicationOutputFileMissingException : ConfigurationException
    {
        /// <summary>
        /// This takes no arguments, so the fixed text cannot name which publication output lacks
        /// its file.
        /// </summary>
        public PublicationOutputFileMissingException() : base(ExceptionConstants.ResourceIds.PublicationOutputFileMissing) => BaseDescription = "No file is attached to this publication output.";
        /// <summary>
        /// This is the wrapping form. The caught exception reaches the base with the
        /// PublicationOutputFileMissing id, and the fixed text stays the same.
        /// </summary>
        public PublicationOutputFileMissingException(Exception innerException) : base(ExceptionConstants.ResourceIds.PublicationOutputFileMissing, innerException) => BaseDescription = "No file is attached to this publication output.";
    }
    /// <summary>
    /// User information not updated.
    /// </summary>
    internal class ConfirmationPasswordInvalidException : ConfigurationException
    {
        /// <summary>
        /// This is raised with no arguments, so neither password value ever enters the description
        /// text.
        /// </summary>
        public ConfirmationPasswordInvalidException() : base(ExceptionConstants.ResourceIds.ConfirmationPasswordInvalid) => BaseDescription = "The new password does not match the confirmation password. Please retry.";
        /// <summary>
        /// This is the wrapping variant. The caught exception is passed with the
        /// ConfirmationPasswordInvalid id, and the text is unchanged.
        /// </summary>
        public ConfirmationPasswordInvalidException(Exception innerException) : base(ExceptionConstants.ResourceIds.ConfirmationPasswordInvalid, innerException) => BaseDescription = "The new password does not match the confirmation password. Please retry.";
    }
    /// <summary>
    /// User information not updated.
    /// </summary>
    internal class InvalidOldPasswordException : ConfigurationException
    {
        /// <summary>
        /// This is a fixed text with no placeholders. As with the confirmation error above, no
        /// password value is placed in it.
        /// </summary>
        public InvalidOldPasswordException() : base(ExceptionConstants.ResourceIds.InvalidOldPassword) => BaseDescription = "The old password is invalid.";
        /// <summary>
        /// This is the wrapping form. The caught exception goes to the base with the
        /// InvalidOldPassword id alongside the same fixed text.
        /// </summary>
        public InvalidOldPasswordException(Exception innerException) : base(ExceptionConstants.ResourceIds.InvalidOldPassword, innerException) => BaseDescription = "The old password is invalid.";
    }
    /// <summary>
    /// A language does not exist for this object.
    /// </summary>
    internal class LanguageObjectNotFoundException : ConfigurationException
    {
        /// <summary>
        /// The text has four placeholders. {object} and {value} stand unquoted inside a sentence,
        /// while the bracketed tail pairs a parameter name with its quoted value; for example,
        /// paramname "id" and paramvalue "42" fill it as [id:"42"].
        /// </summary>
        public LanguageObjectNotFoundException(string objectParameter, string valueParameter, string paramnameParameter, string paramvalueParameter) : base(ExceptionConstants.ResourceIds.LanguageObjectNotFound)
        {
            BaseDescription = "Cannot show properties for this object. Please make sure that it has a version and a language created. The {object} {value} does not exist. [{paramname}:\"{paramvalue}\"]";
            SetParameter("object", objectParameter);
            SetParameter("value", valueParameter);
            SetParameter("paramname", paramnameParameter);
            SetParameter("paramvalue", paramvalueParameter);
        }
        /// <summary>
        /// This is the wrapping variant. The caught exception comes first and is passed with the
        /// LanguageObjectNotFound id, then the four keys are set in the same order.
        /// </summary>
        public LanguageObjectNotFoundException(Exception innerException, string objectParameter, string valueParameter, string paramnameParameter, string paramvalueParameter) : base(ExceptionConstants.ResourceIds.LanguageObjectNotFound, innerException)
        {
            BaseDescription = "Cannot show properties for this object. Please make sure that it has a version and a language created. The {object} {value} does not exist. [{paramname}:\"{paramvalue}\"]";
            SetParameter("object", objectParameter);
            SetParameter("value", valueParameter);
            SetParameter("paramname", paramnameParameter);
            SetParameter("paramvalue", paramvalueParameter);
        }
    }
    /// <summary>
    /// A version does not exist for this object.
    /// </summary>
    internal class VersionObjectNotFoundException : ConfigurationException
    {
        /// <summary>
        /// The text has two placeholders, and {value} follows the word "version", so the caller
        /// passes the missing version's identifier there. Neither placeholder is quoted.
        /// </summary>
        public VersionObjectNotFoundException(string objectParameter, string valueParameter) : base(ExceptionConstants.ResourceIds.VersionObjectNotFound)
        {
            BaseDescription = "Cannot show properties for this object. Please make sure that it has a version. The {object} does not have version {value}.";
            SetParameter("object", objectParameter);
            SetParameter("value", valueParameter);
        }
        /// <summary>
        /// This is the wrapping form. The caught exception reaches the base with the
        /// VersionObjectNotFound id before object and value are set as above.
        /// </summary>
        public VersionObjectNotFoundException(Exception innerException, string objectParameter, string valueParameter) : base(ExceptionConstants.ResourceIds.VersionObjectNotFound, innerException)
        {
            BaseDescription = "Cannot show properties for this object. Please make sure that it has a version. The {object} does not have version {value}.";
            SetParameter("object", objectParameter);
            SetParameter("value", valueParameter);
        }
    }
    #endregion Dalvovia.RalreRa.Configuration error codes
}
