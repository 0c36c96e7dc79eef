/*
 * Reads the background task configuration XML and answers questions about services, which are
 * selected by role, and handlers, which are selected by event type. The constructor parses the
 * text once. Handler elements become HandlerDefinition objects on first use of HandlerDefinitions,
 * while service elements are wrapped in a fresh ServiceDefinition on each role query. Both
 * definition types read their values from their XML element each time a property is read, parse
 * timespans with the invariant culture, and log and throw on bad values.
 * HandlerDefinitions.Validate also brings the event type list of values in line with the
 * configured handlers, inside an ambient transaction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using Dalvovia.RalreRa.Components.Settings.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Extensions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Components.Settings.BackgroundTask
{
    /// <summary>
    /// Keeps no parsed service state. Each role-based method looks the service up again, so every
    /// call rescans the services element and writes an Info log entry.
    /// </summary>
    public class BackgroundTaskXmlConfiguration
    {
        private const string ServicesElementName = "services";
        private static readonly ILogService _logService = LogService.Create();

        /// <summary>
        /// Parsed document, read-only after construction and shared by every query.
        /// </summary>
        readonly XDocument _xml;
        HandlerDefinitions _handlerDefinitions;

        /// <summary>
        /// Built on first access and cached for this instance. Building constructs every handler,
        /// so a handler without an activator/net element, or a repeated event type, makes this
        /// first access throw rather than the constructor.
        /// </summary>
        public HandlerDefinitions HandlerDefinitions => _handlerDefinitions ?? ( _handlerDefinitions = new HandlerDefinitions(_xml.Root?.Element("handlers")) );
        /// <summary>
        /// Null when the root has no services element; otherwise every service element in document
        /// order.
        /// </summary>
        public IEnumerable<XElement> ServiceDefinitions => _xml.Root?.Element(ServicesElementName)?.Elements("service");

        public BackgroundTaskXmlConfiguration(string backgroundTaskConfiguration)
        {
            // Null or empty text is rejected before parsing; malformed XML makes XDocument.Parse
            // throw an XmlException.
            if( string.IsNullOrEmpty(backgroundTaskConfiguration) )
            {
                throw new RequiredParameterNotFoundException("BackgroundTaskConfiguration");
            }
            // Whitespace is preserved so that handler parameter values read later with
            // ReadInnerXml keep their original spacing and line breaks.
            _xml = XDocument.Parse(backgroundTaskConfiguration, LoadOptions.PreserveWhitespace);
        }

        public XElement GetService(string role)
        {
            // Materialised so the count can be checked and the first element returned without
            // enumerating twice.
            var services = FindService(role).ToList();
            // Exactly one service must carry the role. Zero matches and two or more matches both
            // log an error and throw ConfigurationRequiredParameterValueNotCorrectException.
            if (services.Count != 1)
            {
                var exception = new ConfigurationRequiredParameterValueNotCorrectException("role", role, string.Empty);
                _logService.ErrorException("Getting the background task service configuration failed", exception);
                throw exception;
            }
            _logService.Info("Using service configuration with role[{0}]", role);
            return services.First();
        }
        
        public bool IsPollerEnabled(string role)
        {
            // Each of these role accessors repeats the lookup and wraps the element in a new
            // ServiceDefinition, so an unknown or duplicated role throws before the value is read.
            var service = new ServiceDefinition(GetService(role));
            return service.IsPollerEnabled();
        }

        public TimeSpan GetPollerInterval(string role)
        {
            var service = new ServiceDefinition(GetService(role));
            return service.PollerInterval;
        }

        public bool IsLeaseRecoveryEnabled(string role)
        {
            var service = new ServiceDefinition(GetService(role));
            return service.IsLeaseRecoveryEnabled();
        }

        public TimeSpan GetLeaseRecoveryInterval(string role)
        {
            var service = new ServiceDefinition(GetService(role));
            return service.LeaseRecoveryInterval;
        }

        public bool IsAggregationRecoveryEnabled(string role)
        {
            var service = new ServiceDefinition(GetService(role));
            return service.IsAggregationRecoveryEnabled();
        }

        public TimeSpan GetAggregationRecoveryInterval(string role)
        {
            var service = new ServiceDefinition(GetService(role));
            return service.AggregationRecoveryInterval;
        }

        public int GetAggregationRecoveryMaximumRetries(string role)
        {
            var service = new ServiceDefinition(GetService(role));
            return service.AggregationRecoveryMaximumRetries;
        }

        public TimeSpan GetAggregationRecoveryGracePeriod(string role)
        {
            var service = new ServiceDefinition(GetService(role));
            return service.AggregationRecoveryGracePeriod;
        }

        public HandlerDefinition GetHandlerDefinition(string eventTypeName)
        {
            // Lookup is by the handler's eventType attribute. An event type with no handler throws
            // InvalidParameterException rather than returning null.
            if (!HandlerDefinitions.TryGetValue(eventTypeName, out var handlerDefinition))
            {
                throw new InvalidParameterException("eventType", eventTypeName, "Make sure a handler with the eventType is configured in the Background Task Configuration XML");
            }

            return handlerDefinition;
        }

        public BackgroundTaskIsolationLevel GetIsolationLevel(string eventTypeName)
        {
            // The per-event accessors below share this lookup, so each throws the same exception
            // for an unknown event type before reading its value.
            var handlerDefinition = GetHandlerDefinition(eventTypeName);
            return handlerDefinition.IsolationLevel;
        }

        public TimeSpan GetExecutionTimeout(string eventTypeName)
        {
            var handlerDefinition = GetHandlerDefinition(eventTypeName);
            return handlerDefinition.ExecutionTimeout;
        }

        public ActivatorType GetHandlerActivatorType(string eventTypeName)
        {
            var handlerDefinition = GetHandlerDefinition(eventTypeName);
            return handlerDefinition.ActivatorType;
        }

        public bool ExecuteSynchronously(string eventTypeName)
        {
            var handlerDefinition = GetHandlerDefinition(eventTypeName);
            return handlerDefinition.ExecuteSynchronously;
        }

        public long GetMaximumRetries(string eventTypeName)
        {
            var handlerDefinition = GetHandlerDefinition(eventTypeName);
            return handlerDefinition.MaximumRetries;
        }

        public bool RetryOnError(string eventTypeName, long errorNumber)
        {
            var handlerDefinition = GetHandlerDefinition(eventTypeName);
            return handlerDefinition.RetryOnError(errorNumber);
        }

        public TimeSpan GetRetryDelay(string eventTypeName, long errorNumber)
        {
            var handlerDefinition = GetHandlerDefinition(eventTypeName);
            return handlerDefinition.GetRetryDelay(errorNumber);
        }

        public string GetAggregator(string eventTypeName)
        {
            var handlerDefinition = GetHandlerDefinition(eventTypeName);
            return handlerDefinition.Aggregator;
        }

        public Dictionary<string, TimeSpan> GetLeaseTimeoutPerHandler()
        {
            var leaseTimeoutPerHandler = new Dictionary<string, TimeSpan>();
            foreach( var handler in HandlerDefinitions )
            {
                // Keys cannot collide, because HandlerDefinitions refuses duplicate event types.
                // Each value is the execution timeout plus the recovery grace period, and any
                // handler with an unparsable value makes the whole call throw.
                leaseTimeoutPerHandler.Add(handler.EventType, handler.GetLeaseTimeout());
            }

            return leaseTimeoutPerHandler;
        }

        /// <summary>
        /// Compares the role attribute as a string. The cast yields null for a service without a
        /// role attribute, so such a service matches only a null role. The chain gives null when
        /// the services element is absent.
        /// </summary>
        IEnumerable<XElement> FindService(string role)
        {
            return _xml.Root?.Element(ServicesElementName)
                            ?.Elements("service")
                            .Where(service => (string) service.Attribute("role") == role);
        }

        /// <summary>
        /// Only logs warnings for unreplaced %...% placeholders in handler parameters; it throws
        /// nothing for them and reads no other settings.
        /// </summary>
        public void ValidateConfigurationVariables()
        {
            foreach( var handlerDefinition in HandlerDefinitions )
            {
                handlerDefinition.ValidateConfigurationVariables();
            }
        }
    }

    /// <summary>
    /// Wraps one handler element. Only EventType and ActivatorType are captured at construction;
    /// every other property re-reads the XML on each access.
    /// </summary>
    public class HandlerDefinition
    {
        internal const string ElementName = "handler";
        private static readonly ILogService _logService = LogService.Create();

        private const string EventTypeAttribute = "eventType";
        private const string SchedulerElementName = "scheduler";
        private const string ExecuteSynchronouslyAttribute = "executeSynchronously";
        private const string ExecutionElementName = "execution";
        private const string ExecutionTimeOutAttribute = "timeout";
        private const string ExecutionRecoveryGracePeriodAttribute = "recoveryGracePeriod";
        private const string ExecutionIsolationLevelAttribute = "isolationLevel";
        private const string ActivatorElementName = "activator";

        private const string NetHandlerElementName = "net";
        private const string NetHandlerNameAttribute = "name";
        private const string NetHandlerParametersElementName = "parameters";
        private const string NetHandlerParameterElementName = "parameter";
        private const string NetHandlerParameterNameAttributeName = "name";

        private const string ErrorHandlerDefinitionElementName = "errorHandler";
        private const string ErrorHandlerMaximumRetriesAttribute = "maximumRetries";
        private const string ErrorHandlersElementName = "actions";
        private const string ErrorHandlerElementName = "add";
        private const string ErrorNumberAttribute = "errorNumber";
        private const string ErrorHandlerActionAttribute = "action";
        private const string ErrorHandlerDelayAttribute = "delay";

        private const string AggregationElementName = "aggregation";
        private const string AggregatorAttribute = "aggregator";

        public XElement Xml { get; }
        public string EventType { get; }

        #region xml element reading
        /// <summary>
        /// Null when the handler has no execution element. IsolationLevel, ExecutionTimeout and
        /// ExecutionRecoveryGracePeriod dereference it without a check, so those getters need the
        /// element to exist.
        /// </summary>
        private XElement Execution => Xml.Element(ExecutionElementName);

        public BackgroundTaskIsolationLevel IsolationLevel =>
            Dalvovia.RalreRa.Components.Settings.BackgroundTask.Enumerations.ToBackgroundTaskIsolationLevel(Execution.Attribute(ExecutionIsolationLevelAttribute)?.Value, ExecutionIsolationLevelAttribute, _logService, EventType);

        public TimeSpan ExecutionTimeout
        {
            get
            {
                var executionTimeOut = Execution.Attribute(ExecutionTimeOutAttribute)?.Value;
                // Uses the invariant-culture timespan format: '00:05:00' is five minutes,
                // '1.02:00:00' is one day and two hours, and a bare '30' is thirty days. A missing
                // attribute gives null, which fails to parse and throws just like bad text.
                if (!TimeSpan.TryParse(executionTimeOut, CultureInfo.InvariantCulture, out var timeout))
                {
                    var exception = new ConfigurationRequiredParameterValueNotCorrectException(ExecutionTimeOutAttribute, executionTimeOut, $"The value '{executionTimeOut}' is not a valid timespan");
                    _logService.ErrorException($"Getting the execution time out for \"{EventType}\" failed", exception);
                    throw exception;
                }

                return timeout;
            }
        }

        public TimeSpan ExecutionRecoveryGracePeriod
        {
            get
            {
                var recoveryGracePeriod = Execution.Attribute(ExecutionRecoveryGracePeriodAttribute)?.Value;
                // Parses and fails the same way as ExecutionTimeout; both values feed
                // GetLeaseTimeout.
                if (!TimeSpan.TryParse(recoveryGracePeriod, CultureInfo.InvariantCulture, out var recoveryPeriod))
                {
                    var exception = new ConfigurationRequiredParameterValueNotCorrectException(ExecutionRecoveryGracePeriodAttribute, recoveryGracePeriod, $"The value '{recoveryGracePeriod}' is not a valid timespan");
                    _logService.ErrorException($"Getting the recovery grace period for handler \"{EventType}\" failed", exception);
                    throw exception;
                }

                return recoveryPeriod;
            }
        }

        /// <summary>
        /// A missing scheduler element or attribute gives null, which converts to false. Text other
        /// than true or false, in any letter case, throws FormatException.
        /// </summary>
        public bool ExecuteSynchronously => Convert.ToBoolean(Xml.Element(SchedulerElementName)?.Attribute(ExecuteSynchronouslyAttribute)?.Value);

        public string Aggregator
        {
            get
            {
                // No aggregation element gives an empty string, but an aggregation element without
                // an aggregator attribute gives null, so callers see two different values for no
                // aggregator.
                var aggregationElement = Xml.Element(AggregationElementName);
                if (aggregationElement != null)
                {
                    return aggregationElement.Attribute(AggregatorAttribute)?.Value;
                }

                return string.Empty;
            }
        }

        private XElement ErrorHandlerDefinition => Xml.Element(ErrorHandlerDefinitionElementName);

        public long MaximumRetries
        {
            get
            {
                try
                {
                    // No errorHandler element means zero retries. A missing or unconvertible
                    // maximumRetries attribute also ends in zero, because any exception from the
                    // conversion is caught.
                    return ErrorHandlerDefinition == null
                        ? 0
                        : IshConverter.ToLong(ErrorHandlerMaximumRetriesAttribute, ErrorHandlerDefinition.Attribute(ErrorHandlerMaximumRetriesAttribute)?.Value);
                }
                catch
                {
                    return 0;
                }
            }
        }
        #endregion


        /// <summary>
        /// Set only by InitializeActivatorType during construction.
        /// </summary>
        public ActivatorType ActivatorType { get; private set; }

        internal HandlerDefinition(XElement xml)
        {
            Xml = xml;
            // EventType is null when the eventType attribute is missing. The activator check runs
            // here, so a handler element without activator/net cannot become an object.
            EventType = Xml.Attribute(EventTypeAttribute)?.Value;
            InitializeActivatorType();
        }

        public TimeSpan GetLeaseTimeout()
        {
            // Example: a timeout of '00:10:00' and a grace period of '00:05:00' give a lease
            // timeout of fifteen minutes. If either value fails to parse, this throws.
            return ExecutionTimeout.Add(ExecutionRecoveryGracePeriod);
        }

        public NetBackgroundTaskActivatorInformation GetNetActivatorInformation()
        {
            if (ActivatorType != ActivatorType.Net)
            {
                throw new RalreRaInvalidOperationException($"Cannot retrieve .Net handler Information from activator with type {ActivatorType}");
            }

            // Missing net or parameters elements are not errors: the result is returned partly
            // filled, with a null Name or an empty Parameters dictionary.
            var netInformation = new NetBackgroundTaskActivatorInformation();
            var activator = Xml.Element(ActivatorElementName);
            var netHandler = activator?.Element(NetHandlerElementName);
            if (netHandler == null)
            {
                return netInformation;
            }

            netInformation.Name = netHandler.Attribute(NetHandlerNameAttribute)?.Value;

            var netHandlerParameters = netHandler.Element(NetHandlerParametersElementName);
            if (netHandlerParameters == null)
            {
                return netInformation;
            }

            foreach (var netParameter in netHandlerParameters.Elements(NetHandlerParameterElementName))
            {
                var reader = netParameter.CreateReader();
                // Positions the reader on the parameter element itself, so ReadInnerXml returns
                // its content instead of an empty string.
                reader.MoveToContent();

                var innerXml = reader.ReadInnerXml();
                netInformation.Parameters.Add(netParameter.Attribute(NetHandlerParameterNameAttributeName).Value, innerXml);
            }

            return netInformation;
        }

        public bool RetryOnError(long errorNumber)
        {
            try
            {
                // An exact errorNumber entry is preferred over the '*' entry, and only an action
                // of RETRY, in any letter case, returns true. No matching entry, no action
                // attribute, or any exception all give false, and the exception is logged only at
                // debug level.
                if (!TryGetErrorHandler(errorNumber, out var errorHandler))
                {
                    return false;
                }

                var action = errorHandler.Attribute(ErrorHandlerActionAttribute)?.Value;
                return string.Equals(action, "RETRY", StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception ex)
            {
                _logService.DebugException($"Checking for the retry action for handler {EventType} and error number {errorNumber} failed", ex);
                return false;
            }
        }

        public TimeSpan GetRetryDelay(long errorNumber)
        {
            try
            {
                // Errors are swallowed here, so a bad delay string yields zero at run time.
                // Validate calls the private overload directly, so the same string throws there.
                if (!TryGetErrorHandler(errorNumber, out var errorHandler))
                {
                    return TimeSpan.Zero;
                }

                return GetRetryDelay(errorHandler);
            }
            catch (Exception ex)
            {
                _logService.DebugException($"Checking for the retry delay for handler {EventType} and error number {errorNumber} failed", ex);
                return TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Checks the two execution timespans and every error handler delay, throwing on the first
        /// unparsable value. Unlike the public GetRetryDelay, the private overload used here lets
        /// the exception through.
        /// </summary>
        public void Validate()
        {
            // when the value can't be parsed these property getter will throw an exception
            var executionTimeout = ExecutionTimeout;
            var recoveryPeriod = ExecutionRecoveryGracePeriod;
            
            var errorHandlers = ErrorHandlerDefinition?.Element(ErrorHandlersElementName);
            if (errorHandlers == null)
            {
                return;
            }

            foreach (var errorHandler in errorHandlers.Elements(ErrorHandlerElementName))
            {
                // when the value can't be parsed these methods will throw an exception
                GetRetryDelay(errorHandler);
            }
        }

        public override string ToString()
        {
            return Xml.ToString();
        }

        private void InitializeActivatorType()
        {
            // Only the .NET activator is recognised, so ActivatorType ends up as Net or
            // construction throws.
            var netActivator = Xml.Element(ActivatorElementName)?.Element(NetHandlerElementName);
            if (netActivator == null)
            {
                throw new RalreRaInvalidOperationException("Activator type could not be detected");
            }

            ActivatorType = ActivatorType.Net;
        }

        private bool TryGetErrorHandler(long errorNumber, out XElement errorHandler)
        {
            errorHandler = null;
            // Matches entries by comparing the errorNumber attribute text with
            // IshConverter.ToString(errorNumber); if none match, the first entry whose errorNumber
            // is '*' is used. Example: with entries '-105' and '*', error -105 takes the '-105'
            // entry and error 42 takes '*'. With only '-105', error 42 returns false.
            var errorHandlerDefinition = ErrorHandlerDefinition;
            if (errorHandlerDefinition == null)
            {
                return false;
            }

            var errorHandlers = errorHandlerDefinition.Element(ErrorHandlersElementName);
            var handlers = (errorHandlers
                ?.Elements(ErrorHandlerElementName)
                .Where(error => (string)error.Attribute(ErrorNumberAttribute) == IshConverter.ToString(errorNumber)))
                .EnsureEnumerated();
            if (handlers.Any() == false)
            {
                var wildcardHandlers = (errorHandlers
                    ?.Elements(ErrorHandlerElementName)
                    .Where(error => (string) error.Attribute(ErrorNumberAttribute) == "*"))
                    .EnsureEnumerated();

                if (wildcardHandlers.Any() == false)
                {
                    return false;
                }

                errorHandler = wildcardHandlers.First();
            }
            else
            {
                // Only the first matching entry is used; later entries with the same error number
                // are ignored.
                errorHandler = handlers.First();
            }

            return true;
        }

        private TimeSpan GetRetryDelay(XElement errorHandler)
        {
            // A missing delay attribute means retry immediately (zero); a delay that is present
            // but unparsable logs and throws.
            var delayAttribute = errorHandler.Attribute(ErrorHandlerDelayAttribute);
            if (delayAttribute == null)
            {
                return TimeSpan.Zero;
            }

            var delayValue = delayAttribute.Value;
            if (!TimeSpan.TryParse(delayValue, CultureInfo.InvariantCulture, out var delay))
            {
                var exception = new ConfigurationRequiredParameterValueNotCorrectException(ErrorHandlerDelayAttribute, delayValue, $"The value '{delayValue}' is not a valid timespan");
                _logService.ErrorException($"Getting the retry delay for handler \"{EventType}\" failed", exception);
                throw exception;
            }

            return delay;
        }

        public void ValidateConfigurationVariables()
        {
            // Only the activator/net/parameters subtree is inspected, so a handler without it
            // produces no warnings.
            var parentElement = Xml.Element(ActivatorElementName)?.Element(NetHandlerElementName)?.Element(NetHandlerParametersElementName);
            if (parentElement != null)
            {
                ValidateConfigurationVariables(parentElement);
            }
        }

        private static void ValidateConfigurationVariables(XElement parentElement)
        {
            // Text nodes cover element content at any depth, including CDATA, since XCData derives
            // from XText.
            foreach (var text in parentElement.DescendantNodes().OfType<XText>())
            {
                ValidateConfigurationVariables(text.Value);
            }

            // DescendantsAndSelf includes the parameters element itself, so its own attributes and
            // every parameter's name attribute are checked as well.
            foreach (var element in parentElement.DescendantsAndSelf())
            {
                foreach (var attribute in element.Attributes())
                {
                    ValidateConfigurationVariables(attribute.Value);
                }
            }
        }

        private static void ValidateConfigurationVariables(string value)
        {
            // The greedy pattern matches any value with two percent signs anywhere, such as
            // '%DATA_DIR%/in' or 'a%b%c'; a match only logs a warning.
            var containsVariablesRegex = new Regex("%.*%");
            if (containsVariablesRegex.IsMatch(value))
            {
                _logService.Warn($"Value [{value}] seem to contain a variable that was not replaced. " +
                                 $"Please make sure you define the replacement value in the configuration file of the background task service.");
            }
        }
    }

    /// <summary>
    /// Maps each event type to its handler definition, filled once in the constructor in document
    /// order.
    /// </summary>
    public class HandlerDefinitions : ContainerElement<HandlerDefinition>
    {
        internal const string ElementName = "handlers";
        private LOVDefinition _eventTypeLOVDefinition;

        /// <summary>
        /// The DEVENTTYPE list-of-values definition is fetched from the current project
        /// configuration on first use and cached.
        /// </summary>
        public LOVDefinition EventTypeLOVDefinition => _eventTypeLOVDefinition ?? (_eventTypeLOVDefinition = ProjectConfiguration.Current.GetLOVDefinition("DEVENTTYPE"));

        internal HandlerDefinitions(XElement xml) : base(xml)
        {
            foreach (var definitionElement in Xml.Elements(HandlerDefinition.ElementName))
            {
                var definition = new HandlerDefinition(definitionElement);
                // Duplicate event types are rejected with XMLParseErrorException, which keeps the
                // event-type keys unique for GetLeaseTimeoutPerHandler and FillEventTypes.
                if (ContainsKey(definition.EventType))
                {
                    throw new XMLParseErrorException("BackgroundTask Configuration XML", $"Duplicate handler definition '{definition.EventType}'");
                }
                Add(definition.EventType, definition);
            }
        }

        public void Validate()
        {
            // Every handler is validated before FillEventTypes writes anything, so an invalid
            // handler stops validation before the list of values is changed.
            foreach (var handler in this)
            {
                handler.Validate();
            }
            FillEventTypes();
        }

        private void FillEventTypes()
        {
            // Requires an ambient System.Transactions transaction and throws this library's
            // NotImplementedException without one.
            if (System.Transactions.Transaction.Current == null)
            {
                throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("Filling EventTypes is only implemented when a transaction was already started!");
            }

            var management = new LOVValueManagement(null);
            // Synchronises the stored event types with the handlers. Example: with handlers A and
            // B, and stored entries A inactive and C active, A is reactivated, B is created with a
            // generated element name, and C is deactivated. Entries already in the wanted state
            // are not flushed.
            var existingLOVValues = management.GetLOVValues(EventTypeLOVDefinition.Id);
            foreach (var handler in this)
            {
                if (existingLOVValues.TryGetValue(handler.EventType, false, out var existingLOVValue))
                {
                    // Already in DB
                    if (existingLOVValue.IsActive == false)
                    {
                        existingLOVValue.IsActive = true;
                        management.Flush(existingLOVValue);
                    }
                }
                else
                {
                    var elementName = Factories.LovValueFactory.GenerateLovValueElementName(EventTypeLOVDefinition.Element, handler.EventType);
                    existingLOVValue = new LOVValue(EventTypeLOVDefinition.Id, elementName, handler.EventType, string.Empty);
                    management.Flush(existingLOVValue);
                }
            }
            // Runs over the values read before the loop above, so entries created there are not
            // revisited.
            foreach (var lovValue in existingLOVValues)
            {
                if (lovValue.IsActive==true && TryGetValue(lovValue.Value, out _)==false)
                {
                    lovValue.IsActive = false;
                    management.Flush(lovValue);
                }
            }
        }
    }

    public class NetBackgroundTaskActivatorInformation
    {
        public string Name { get; set; }

        public IDictionary<string, string> Parameters { get; } = new Dictionary<string, string>();
    }

    /// <summary>
    /// Wraps one service element. Like HandlerDefinition, it holds only the element and reads every
    /// setting on demand.
    /// </summary>
    public class ServiceDefinition
    {
        internal const string ElementName = "service";
        internal const string RoleAttribute = "role";

        public const string MatrixElementName = "matrix";
        public const string GroupElementName = "group";
        public const string GroupNameAttribute = "name";
        public const string GroupMaximumNumberOfExecutionsAttribute = "maxExecutions";
        public const string HandlersElementName = "handlers";
        public const string HandlerReferenceElementName = "add";
        public const string HandlerReferenceReferenceAttribute = "ref";

        private const string PollerElementName = "poller";
        private const string PollerEnabledAttribute = "isEnabled";
        private const string PollerIntervalAttribute = "interval";
        private const string LeaseRecoveryElementName = "leaseRecovery";
        private const string LeaseRecoveryIntervalAttribute = "interval";
        private const string LeaseRecoveryEnabledAttribute = "isEnabled";
        private const string AggregationRecoveryElementName = "aggregationRecovery";
        private const string AggregationRecoveryIntervalAttribute = "interval";
        private const string AggregationRecoveryEnabledAttribute = "isEnabled";
        private const string AggregationRecoveryGracePeriodAttribute = "gracePeriod";
        private const string AggregationRecoveryMaximumRetriesAttribute = "maximumRetries";
        private static readonly ILogService _logService = LogService.Create();

        public XElement Xml { get; }

        public string Role => Xml.Attribute(RoleAttribute)?.Value;

        #region xml element reading
        /// <summary>
        /// Null without a poller element. PollerInterval and IsPollerEnabled dereference it
        /// unchecked, so both need it present.
        /// </summary>
        private XElement Poller => Xml.Element(PollerElementName);
        
        public TimeSpan PollerInterval
        {
            get
            {
                var pollerIntervalValue = Poller.Attribute(PollerIntervalAttribute)?.Value;
                // Follows the same invariant-culture timespan rules as the handler timeouts; a
                // missing attribute also fails and throws.
                if (!TimeSpan.TryParse(pollerIntervalValue, CultureInfo.InvariantCulture, out var pollerInterval))
                {
                    var exception = new ConfigurationRequiredParameterValueNotCorrectException(PollerIntervalAttribute, pollerIntervalValue, $"The value '{pollerIntervalValue}' is not a valid timespan");
                    _logService.ErrorException("Getting the poller interval failed", exception);
                    throw exception;
                }

                return pollerInterval;
            }
        }

        /// <summary>
        /// LeaseRecoveryInterval and IsLeaseRecoveryEnabled dereference this unchecked, so they
        /// need the element present.
        /// </summary>
        private XElement LeaseRecovery => Xml.Element(LeaseRecoveryElementName);

        public TimeSpan LeaseRecoveryInterval
        {
            get
            {
                var leaseRecoveryIntervalValue = LeaseRecovery.Attribute(LeaseRecoveryIntervalAttribute)?.Value;
                if (!TimeSpan.TryParse(leaseRecoveryIntervalValue, CultureInfo.InvariantCulture, out var leaseRecoveryInterval))
                {
                    var exception = new ConfigurationRequiredParameterValueNotCorrectException(LeaseRecoveryIntervalAttribute, leaseRecoveryIntervalValue, string.Empty);
                    _logService.ErrorException("Getting the lease recovery interval failed", exception);
                    throw exception;
                }

                return leaseRecoveryInterval;
            }
        }

        /// <summary>
        /// The interval, grace period and maximum retries getters dereference this unchecked,
        /// whereas IsAggregationRecoveryEnabled tolerates its absence and returns false.
        /// </summary>
        private XElement AggregationRecovery => Xml.Element(AggregationRecoveryElementName);

        public TimeSpan AggregationRecoveryInterval
        {
            get
            {
                var aggregationRecoveryIntervalValue = AggregationRecovery.Attribute(AggregationRecoveryIntervalAttribute)?.Value;
                if (!TimeSpan.TryParse(aggregationRecoveryIntervalValue, CultureInfo.InvariantCulture, out var aggregationRecoveryInterval))
                {
                    var exception = new ConfigurationRequiredParameterValueNotCorrectException(AggregationRecoveryIntervalAttribute, aggregationRecoveryIntervalValue, string.Empty);
                    _logService.ErrorException("Getting the aggregation recovery interval failed", exception);
                    throw exception;
                }

                return aggregationRecoveryInterval;
            }
        }

        public TimeSpan AggregationRecoveryGracePeriod
        {
            get
            {
                var aggregationRecoveryGracePeriodValue = AggregationRecovery.Attribute(AggregationRecoveryGracePeriodAttribute)?.Value;
                if (!TimeSpan.TryParse(aggregationRecoveryGracePeriodValue, CultureInfo.InvariantCulture, out var aggregationRecoveryGracePeriod))
                {
                    var exception = new ConfigurationRequiredParameterValueNotCorrectException(AggregationRecoveryGracePeriodAttribute, aggregationRecoveryGracePeriodValue, $"The value '{aggregationRecoveryGracePeriodValue}' is not a valid timespan");
                    _logService.ErrorException("Getting the aggregation recovery grace period failed", exception);
                    throw exception;
                }

                return aggregationRecoveryGracePeriod;
            }
        }

        public int AggregationRecoveryMaximumRetries
        {
            get
            {
                var aggregationRecoveryMaximumRetriesValue = AggregationRecovery.Attribute(AggregationRecoveryMaximumRetriesAttribute)?.Value;
                // Conversion failures are not caught here, unlike
                // HandlerDefinition.MaximumRetries, which falls back to zero.
                return IshConverter.ToInteger(AggregationRecoveryMaximumRetriesAttribute, aggregationRecoveryMaximumRetriesValue);
            }
        }
        #endregion

        internal ServiceDefinition(XElement xml)
        {
            Xml = xml;
        }

        public bool IsPollerEnabled()
        {
            // Converts the same way as ExecuteSynchronously: a missing attribute gives false, and
            // text other than true or false throws.
            return Convert.ToBoolean(Poller.Attribute(PollerEnabledAttribute)?.Value);
        }

        public bool IsLeaseRecoveryEnabled()
        {
            return Convert.ToBoolean(LeaseRecovery.Attribute(LeaseRecoveryEnabledAttribute)?.Value);
        }

        public bool IsAggregationRecoveryEnabled()
        {
            return Convert.ToBoolean(Xml.Element(AggregationRecoveryElementName)?.Attribute(AggregationRecoveryEnabledAttribute)?.Value);
        }

        #region validation and iterators
        public void Validate()
        {
            // An enabled poller without a matrix fails first. Then the four timespans are parsed
            // whatever the enabled flags say, so each element and attribute must be present and
            // valid.
            var pollerEnabled = IsPollerEnabled();
            var matrix = Xml.Element(MatrixElementName);
            if (pollerEnabled && matrix == null)
            {
                throw new XMLParseErrorException("BackgroundTask Configuration XML", $"Matrix element is not provided for the service role '{Role}'. " +
                                                                                     "Configure the matrix or disable the poller for this service");
            }

            // when the value can't be parsed these property getter will throw an exception
            var pollerInterval = PollerInterval;
            var leaseRecovery = LeaseRecoveryInterval;
            var aggregationRecovery = AggregationRecoveryInterval;
            var aggregationGracePeriod = AggregationRecoveryGracePeriod;
        }

        public IEnumerable<XElement> GetAllHandlerReferences()
        {
            var matrix = Xml.Element(MatrixElementName);
            if (matrix == null)
            {
                return Enumerable.Empty<XElement>();
            }
            // Flattens the add elements of every group's handlers element in document order, and
            // returns an empty sequence rather than null when there is no matrix.
            return matrix.Elements(GroupElementName).Elements(HandlersElementName).Elements(HandlerReferenceElementName);
        }
        #endregion
    }
}
