/*
 * Exposes output-format create, update, delete, lookup and query operations: it conforms and
 * validates string and XML inputs, passes them to the single B.OutputFormat instance built in the
 * constructor, and schema-validates the XML that comes back. Every full method follows one order.
 * MethodEnter returns a TimerToken, then InitializeMethod runs, then inside try the inputs are
 * conformed, XML is validated against a SchemaId and built into Ish field objects,
 * CheckSystemFields inspects them, and the business call runs. The catch logs the exception and
 * the arguments, and the finally pairs the token with MethodExit. The obsolete overloads only
 * forward to the value-returning forms.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API.Factories.API25;
using Dalvovia.RalreRa.API.Interfaces.API25;
using Dalvovia.RalreRa.API25.Base;
using Dalvovia.RalreRa.API25.Extensions;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using B = Dalvovia.RalreRa.Business;
using E = Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Logging.Tokens;
using ISHLevel = Dalvovia.RalreRa.Configuration.ISHLevel;

namespace Dalvovia.RalreRa.API25
{
    /// <summary>
    /// Service-facing wrapper over B.OutputFormat: every public call logs entry and exit, conforms
    /// and schema-validates its input, delegates, and rethrows any failure wrapped in
    /// RalreRaException.
    /// </summary>
    public class OutputFormat : APIClass, IOutputFormat25
    {
        /// <summary>
        /// The one business object every method calls; it is set once in the constructor, so all
        /// calls on an instance share it.
        /// </summary>
        private B.OutputFormat _outputFormat;

        /// <summary>
        /// Chains to the flagged constructor with true, so the parameterless form always passes
        /// true to APIClass.
        /// </summary>
        public OutputFormat()
            : this(true)
        {
        }

        /// <summary>
        /// The flag is passed to APIClass so callers can skip call-context setup; construction
        /// failures are logged and rethrown as RalreRaException.
        /// </summary>
        public OutputFormat(bool initializeCallContext)
            : base(initializeCallContext)
        {
            try
            {
                // Built inside the try so that a construction failure is logged through
                // LogService, with a null message, before it is wrapped and rethrown.
                _outputFormat = new B.OutputFormat();
            }
            catch (Exception ex)
            {
                BaseDisposableService.LogService.ErrorException(null, ex);
                throw new RalreRaException(ex);
            }
        }

        public string Create(string outputFormatName, string outputEDT, string xmlMetadata)
        {
            // MethodEnter receives names and values as two parallel arrays of equal length.
            // xmlMetadata is left out and goes through TraceVariables on the next line instead.
            TimerToken methodEnter = BaseDisposableService.LogService.MethodEnter(new string[2]
            {
              "outputFormatName",
              "outputEDT"
            }, new object[2]
            {
              outputFormatName,
              outputEDT
            });
            BaseDisposableService.LogService.TraceVariables("xmlMetadata", xmlMetadata);
            // InitializeMethod runs before the try, so anything it throws reaches the caller
            // unwrapped and skips the MethodExit in the finally.
            InitializeMethod();
            try
            {
                // The name goes through ValidateName while the EDT goes through
                // ConformElementName. The conformed locals feed the business call, and the
                // original parameters stay untouched for error logging.
                var outputFormatNameConformed = ValidateName("outputFormatName", outputFormatName, false);
                var outputEDTConformed = StringStandard.ConformElementName("outputEDT", outputEDT, false);
                // XSD needs to be enforced as you want to protect database
                Schema.Validate(SchemaId.ISHGeneralFields, "xmlMetadata", ref xmlMetadata, false);
                // xmlMetadata was passed to Validate by ref, so CreateIshFields and the catch
                // block both see whatever value Validate left in it.
                var ishFields = CreateIshFields(xmlMetadata);
                // The system-field check runs in Create mode before _outputFormat.Create is
                // reached, so a rejected field stops the call here.
                _outputFormat.CheckSystemFields(ishFields, B.crudMode.Create);
                // Starts as string.Empty because only the lambda assigns it, and the compiler
                // cannot treat that assignment as definite before the return.
                string createdOutputFormat = string.Empty;
                // ThrowOnException gets the business call and a factory that wraps an inner
                // exception in AdministratorRightRequiredException, keyed to
                // NotEnoughPrivilegesException. Whatever escapes is wrapped once more in
                // RalreRaException by the catch below.
                ThrowOnException<NotEnoughPrivilegesException>(
                    () => { createdOutputFormat = _outputFormat.Create(outputFormatNameConformed, outputEDTConformed, ishFields); },
                    innerException => new AdministratorRightRequiredException(innerException));
                return createdOutputFormat;
            }
            catch (Exception ex)
            {
                // The logged values are the caller's arguments, except xmlMetadata, which may hold
                // the value Schema.Validate wrote back through ref.
                BaseDisposableService.LogService.ErrorException(null, ex);
                BaseDisposableService.LogService.ErrorVariables("outputFormatName", outputFormatName);
                BaseDisposableService.LogService.ErrorVariables("outputEDT", outputEDT);
                BaseDisposableService.LogService.ErrorVariables("xmlMetadata", xmlMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                // MethodExit gets the token from MethodEnter on every path, including the rethrow.
                BaseDisposableService.LogService.MethodExit(methodEnter);
            }
        }

        public void Update(string outputFormatId, string outputEDT, string xmlMetadata)
        {
            TimerToken methodEnter = BaseDisposableService.LogService.MethodEnter(new string[2]
            {
        "outputFormatId",
        "outputEDT"
            }, new object[2]
            {
        outputFormatId,
        outputEDT
            });
            BaseDisposableService.LogService.TraceVariables("xmlMetadata", xmlMetadata);
            InitializeMethod();
            try
            {
                // The id is conformed under the label "OutputFormat". outputEDT here gets true as
                // its last argument where Create passes false, so the two methods can treat EDT
                // values differently.
                var outputFormatIdConformed = StringStandard.ConformElementName("OutputFormat", outputFormatId, false);
                var outputEDTConformed = StringStandard.ConformElementName("outputEDT", outputEDT, true);
                Schema.Validate(SchemaId.ISHGeneralFields, "xmlMetadata", ref xmlMetadata, false);
                var ishFields = CreateIshFields(xmlMetadata);
                // Update mode is passed here, matching the Create-mode check in Create.
                _outputFormat.CheckSystemFields(ishFields, B.crudMode.Update);
                // The two name fields are conformed only after the system-field check. Using the
                // mode from GetNameStringConformMode, NAME and FISHOUTPUTFORMATNAME at Language
                // level are conformed with XmlText and LovValue set together; Create runs neither
                // of these Conform calls.
                StringConformMode nameStringConformMode = GetNameStringConformMode();
                StringStandard.Conform("xmlMetadata", ishFields, "NAME", ISHLevel.Language, nameStringConformMode);
                StringStandard.Conform("xmlMetadata", ishFields, "FISHOUTPUTFORMATNAME", ISHLevel.Language, nameStringConformMode);

                // Here the factory builds a read-only-object exception naming the conformed id and
                // the "ISHOutputFormat" type, instead of Create's administrator-right exception.
                ThrowOnException<NotEnoughPrivilegesException>(() => { _outputFormat.Update(outputFormatIdConformed, outputEDTConformed, ishFields); },
                    innerException => CreateObjectIsReadOnlyException(innerException, "outputFormat", outputFormatIdConformed, "ISHOutputFormat"));
            }
            catch (Exception ex)
            {
                BaseDisposableService.LogService.ErrorException(null, ex);
                BaseDisposableService.LogService.ErrorVariables("outputFormatId", outputFormatId);
                BaseDisposableService.LogService.ErrorVariables("outputEDT", outputEDT);
                BaseDisposableService.LogService.ErrorVariables("xmlMetadata", xmlMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                BaseDisposableService.LogService.MethodExit(methodEnter);
            }
        }

        public void Delete(string outputFormatId)
        {
            TimerToken methodEnter = BaseDisposableService.LogService.MethodEnter(new string[1]
            {
        "outputFormatId"
            }, new object[1]
            {
        outputFormatId
            });
            InitializeMethod();
            try
            {
                // Conforming happens inside the lambda, so a conform failure also passes through
                // ThrowOnException. The factory receives the raw outputFormatId, not the conformed
                // one.
                ThrowOnException<NotEnoughPrivilegesException>(
                    () => { _outputFormat.Delete(StringStandard.ConformElementName("OutputFormat", outputFormatId, false)); },
                    innerException => CreateObjectIsReadOnlyException(innerException, "outputFormat", outputFormatId, "ISHOutputFormat"));
            }
            catch (Exception ex)
            {
                BaseDisposableService.LogService.ErrorException(null, ex);
                BaseDisposableService.LogService.ErrorVariables("outputFormatId", outputFormatId);
                throw new RalreRaException(ex);
            }
            finally
            {
                BaseDisposableService.LogService.MethodExit(methodEnter);
            }
        }

        public string GetOutputFormatName(string outputFormatId)
        {
            TimerToken methodEnter = BaseDisposableService.LogService.MethodEnter(new string[1]
            {
        "outputFormatId"
            }, new object[1]
            {
        outputFormatId
            });
            InitializeMethod();
            try
            {
                // The parameter is overwritten with its conformed value. If conforming succeeds
                // and the lookup then fails, the catch logs the conformed id rather than the
                // caller's original.
                outputFormatId = StringStandard.ConformElementName("OutputFormat", outputFormatId, false);
                return _outputFormat.GetOutputFormatName(outputFormatId);
            }
            catch (Exception ex)
            {
                BaseDisposableService.LogService.ErrorException(null, ex);
                BaseDisposableService.LogService.ErrorVariables("outputFormatId", outputFormatId);
                throw new RalreRaException(ex);
            }
            finally
            {
                BaseDisposableService.LogService.MethodExit(methodEnter);
            }
        }

        public string GetOutputFormatId(string outputFormatName)
        {
            TimerToken methodEnter = BaseDisposableService.LogService.MethodEnter(new string[1]
            {
        "outputFormatName"
            }, new object[1]
            {
        outputFormatName
            });
            InitializeMethod();
            try
            {
                // As in GetOutputFormatName, the parameter is replaced by the ValidateName result,
                // so a later failure logs the validated name.
                outputFormatName = ValidateName("outputFormatName", outputFormatName, false);
                return _outputFormat.GetOutputFormatId(outputFormatName);
            }
            catch (Exception ex)
            {
                BaseDisposableService.LogService.ErrorException(null, ex);
                BaseDisposableService.LogService.ErrorVariables("outputFormatName", outputFormatName);
                throw new RalreRaException(ex);
            }
            finally
            {
                BaseDisposableService.LogService.MethodExit(methodEnter);
            }
        }

        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void Get(string outputFormatId, out string xmlObjectList, out string outputEDT)
        {
            // Forwards to the two-argument Get, so logging, validation and wrapping happen once,
            // in that overload.
            xmlObjectList = Get(outputFormatId, out outputEDT);
        }

        public string Get(string outputFormatId, out string outputEDT)
        {
            TimerToken methodEnter = BaseDisposableService.LogService.MethodEnter(new string[1]
            {
        "outputFormatId"
            }, new object[1]
            {
        outputFormatId
            });
            InitializeMethod();
            try
            {
                StringStandard.ConformElementName("OutputFormat", outputFormatId, false);
                var outputEDTAsIshManaged = false;
                IshRequestedFields ishRequestedFields;
                // The business Get fills ishRequestedFields itself, and that same object tells
                // ToString which fields to serialize into the XML list.
                var xmlObjectList = _outputFormat.Get(outputFormatId, out outputEDT, out ishRequestedFields).ToString(ishRequestedFields);
                // The produced XML is validated against ISHObjectsOutputFormat before it is
                // returned. A result that fails the schema reaches the caller as a
                // RalreRaException, not as a string.
                Schema.Validate(SchemaId.ISHObjectsOutputFormat, "xmlObjectList", ref xmlObjectList, false);
                // outputEDT is the out value already set by the business call. This parse checks
                // that value, with outputEDTAsIshManaged fixed at false.
                StringParser.ParseString("outputEDT", outputEDT, false, outputEDTAsIshManaged);
                return xmlObjectList;
            }
            catch (Exception ex)
            {
                BaseDisposableService.LogService.ErrorException(null, ex);
                BaseDisposableService.LogService.ErrorVariables("outputFormatId", outputFormatId);
                throw new RalreRaException(ex);
            }
            finally
            {
                BaseDisposableService.LogService.MethodExit(methodEnter);
            }
        }

        [Obsolete("Use GetMetadata instead")]
        public void Get(string outputFormatId, string xmlRequestedMetadata, out string xmlObjectList, out string outputEDT)
        {
           // Forwards to GetMetadata, not to the two-argument Get that the other obsolete Get
           // uses.
           xmlObjectList = GetMetadata(outputFormatId, xmlRequestedMetadata, out outputEDT);
        }

        /// <summary>
        /// The false second argument to Obsolete makes use of this overload a compiler warning
        /// rather than an error.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void GetMetadata(string outputFormatId, string xmlRequestedMetadata, out string xmlObjectList, out string outputEDT)
        {
            xmlObjectList = GetMetadata(outputFormatId, xmlRequestedMetadata, out outputEDT);
        }

        public string GetMetadata(string outputFormatId, string xmlRequestedMetadata, out string outputEDT)
        {
            TimerToken methodEnter = BaseDisposableService.LogService.MethodEnter(new string[1]
            {
        "outputFormatId"
            }, new object[1]
            {
        outputFormatId
            });
            BaseDisposableService.LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
            InitializeMethod();
            try
            {
                var outputFormatIdConformed = StringStandard.ConformElementName("OutputFormat", outputFormatId, false);
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                // The validated requested-metadata XML becomes one field set, used both for the
                // system-field check and for serializing the result.
                IshRequestedFields ishRequestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
                // Requested fields go through the one-argument CheckSystemFields overload, with no
                // crud mode, as they do in every read method here.
                _outputFormat.CheckSystemFields(ishRequestedFields);
                // The same ishRequestedFields passed to the business call is reused by ToString,
                // so the XML is built from the requested fields.
                var xmlObjectList = _outputFormat.GetMetadata(outputFormatIdConformed, ishRequestedFields, out outputEDT).ToString(ishRequestedFields);
                Schema.Validate(SchemaId.ISHObjectsOutputFormat, "xmlObjectList", ref xmlObjectList, false);
                StringParser.ParseString("outputEDT", outputEDT, false, false);
                return xmlObjectList;
            }
            catch (Exception ex)
            {
                BaseDisposableService.LogService.ErrorException(null, ex);
                BaseDisposableService.LogService.ErrorVariables("outputFormatId", outputFormatId);
                BaseDisposableService.LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                BaseDisposableService.LogService.MethodExit(methodEnter);
            }
        }

        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void RetrieveMetadata(List<string> outputFormatIds, ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList)
        {
            // Forwards to the value-returning RetrieveMetadata, which does all logging and
            // validation.
            xmlObjectList = RetrieveMetadata(outputFormatIds, activityFilter, xmlMetadataFilter, xmlRequestedMetadata);
        }

        public string RetrieveMetadata(List<string> outputFormatIds, ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata)
        {
            TimerToken methodEnter = BaseDisposableService.LogService.MethodEnter(new string[2]
            {
        "outputFormatIds",
        "activityFilter"
            }, new object[2]
            {
        outputFormatIds,
        activityFilter
            });
            BaseDisposableService.LogService.TraceVariables("xmlMetadataFilter", xmlMetadataFilter);
            BaseDisposableService.LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
            InitializeMethod();
            try
            {
                // The list is first parsed with ParseStringList, then conformed as a whole under
                // the label "outputFormatIds". The raw list stays in outputFormatIds for error
                // logging.
                var outputFormatIdsAsStringList = StringStandard.ConformElementName("outputFormatIds", StringParser.ParseStringList("outputFormatIds", outputFormatIds, false, true));
                Schema.Validate(SchemaId.ISHGeneralFilterFields, "xmlMetadataFilter", ref xmlMetadataFilter, true);
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshFilterFields metadataFilter = CreateIshFilterFields(xmlMetadataFilter);
                IshRequestedFields ishRequestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
                // The filter and the requested fields each pass their own CheckSystemFields
                // overload before the query runs.
                _outputFormat.CheckSystemFields(metadataFilter);
                _outputFormat.CheckSystemFields(ishRequestedFields);
                // activityFilter is converted with ToCore for the business layer, and ToString
                // uses ishRequestedFields to pick the output fields.
                var xmlObjectList = _outputFormat.RetrieveMetadata(outputFormatIdsAsStringList, activityFilter.ToCore(), metadataFilter, ishRequestedFields).ToString(ishRequestedFields);
                // This Validate overload takes the string by value, so unlike the ref calls it
                // cannot replace xmlObjectList before it is returned.
                Schema.Validate(SchemaId.ISHObjectsOutputFormat, "xmlObjectList", xmlObjectList);
                return xmlObjectList;
            }
            catch (Exception ex)
            {
                BaseDisposableService.LogService.ErrorException(null, ex);
                BaseDisposableService.LogService.ErrorVariables("outputFormatIds", outputFormatIds);
                // activityFilter is logged through ToString here, whereas MethodEnter received the
                // value itself.
                BaseDisposableService.LogService.ErrorVariables("activityFilter", activityFilter.ToString());
                BaseDisposableService.LogService.ErrorVariables("xmlMetadataFilter", xmlMetadataFilter);
                BaseDisposableService.LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                BaseDisposableService.LogService.MethodExit(methodEnter);
            }
        }

        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void Find(ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList)
        {
            // Forwards to the value-returning Find, which does all logging and validation.
            xmlObjectList = Find(activityFilter, xmlMetadataFilter, xmlRequestedMetadata);
        }

        public string Find(ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata)
        {
            TimerToken methodEnter = BaseDisposableService.LogService.MethodEnter(new string[1]
            {
        "activityFilter"
            }, new object[1]
            {
        activityFilter
            });
            BaseDisposableService.LogService.TraceVariables("xmlMetadataFilter", xmlMetadataFilter);
            BaseDisposableService.LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
            InitializeMethod();
            try
            {
                // Find takes no id list. Besides activityFilter, the filter and requested-field
                // XML are its only inputs, and both go through the same validate, build and check
                // steps as in RetrieveMetadata.
                Schema.Validate(SchemaId.ISHGeneralFilterFields, "xmlMetadataFilter", ref xmlMetadataFilter, true);
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshFilterFields metadataFilter = CreateIshFilterFields(xmlMetadataFilter);
                IshRequestedFields ishRequestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
                _outputFormat.CheckSystemFields(metadataFilter);
                _outputFormat.CheckSystemFields(ishRequestedFields);
                var xmlObjectList = _outputFormat.Find(activityFilter.ToCore(), metadataFilter, ishRequestedFields).ToString(ishRequestedFields);
                Schema.Validate(SchemaId.ISHObjectsOutputFormat, "xmlObjectList", xmlObjectList);
                return xmlObjectList;
            }
            catch (Exception ex)
            {
                BaseDisposableService.LogService.ErrorException(null, ex);
                BaseDisposableService.LogService.ErrorVariables("activityFilter", activityFilter.ToString());
                BaseDisposableService.LogService.ErrorVariables("xmlMetadataFilter", xmlMetadataFilter);
                BaseDisposableService.LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                BaseDisposableService.LogService.MethodExit(methodEnter);
            }
        }

        /// <summary>
        /// Returns the flags combination of XmlText and LovValue. Update passes it to
        /// StringStandard.Conform for the two name fields, and as an override it is the mode
        /// GetNameStringConformMode gives for this class.
        /// </summary>
        protected override StringConformMode GetNameStringConformMode()
        {
            return
              StringConformMode.XmlText |
              StringConformMode.LovValue;
        }
    }
}
