using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.MetadataBindingObjects;
using Dalvovia.RalreRa.Business.MetadataBindingObjects.Helpers;
using Dalvovia.RalreRa.Business.Plugins;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.MetadataBinding;
using Dalvovia.RalreRa.BorderControl.Settings;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Extensions;
using Dalvovia.RalreRa.Components.Settings;
using Dalvovia.RalreRa.Components.Settings.Extension;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;
using Dalvovia.Utilities.Common.Exceptions;
using NotImplementedException = Dalvovia.Utilities.Common.Exceptions.NotImplementedException;

namespace Dalvovia.RalreRa.Business
{
    /// <summary>
    /// MetadataBinding business class
    /// </summary>
    public class MetadataBinding : BusinessClass, IMetadataBinding
    {
        /// <summary>
        /// Smart tags the specified fields.
        /// </summary>
        /// <param name="ishFieldTags"></param>
        /// <param name="language"></param>
        /// <param name="edt"></param>
        /// <param name="data"></param>
        /// <param name="objectName">Name of the object.</param>
        /// <param name="dataLanguage">Language of the data.</param>
        /// <param name="overwrite">if set to <c>true</c> [overwrite].</param>
        /// <returns></returns>
        public IshSmartTagResult SmartTag(IshFieldTags ishFieldTags, string language, string edt, byte[] data, string objectName, string dataLanguage, bool overwrite = false)
        {
            try
            {
                LogService.MethodEnter(false);
                // A null or empty EDT name is allowed and maps to a null EDT, not to a lookup
                // failure. The smart-tagging feature check and the language default both happen in
                // the internal overload.
                Components.EDT edtObject = string.IsNullOrEmpty(edt) ? null : Components.EDT.Get(edt);
                return SmartTag(ishFieldTags, language, edtObject, data, objectName, dataLanguage, overwrite);
            }
            catch (System.Exception ex)
            {
                // Every failure is logged here, including wrapped handler failures, and then
                // rethrown unchanged so the caller still sees the original exception type.
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }
        
        /// <summary>
        /// Resolves the inputted ids to their labels
        /// </summary>
        /// <param name="ishFieldTags"></param>
        /// <param name="language"></param>
        public IshResolveIdsResult ResolveIds(IshFieldTags ishFieldTags, string language)
        {
            try
            {
                LogService.MethodEnter(false);
                language = InitializeLanguage(language);
                IshResolveIdsResult ishResolveIdsResult = new IshResolveIdsResult();
                foreach (IshFieldTag ishFieldTag in ishFieldTags.List)
                {
                    string fieldName = ishFieldTag.IshFieldName;
                    Lazy<IHandler> handler = null;
                    MetadataBindingHandlerFactory metadataBindingHandlerFactory = null;
                    try
                    {
                        handler = CreateAndInitializeHandler(fieldName, out string handlerName, out metadataBindingHandlerFactory);

                        // Only the tag ids are passed on, so the labels to resolve come entirely
                        // from the handler.
                        ResolveIdsContext resolveIdsContext = ResolveIdsContext.Create(ishFieldTag.Tags.List.Select(x => x.Id).ToList(), language);
                        try
                        {
                            IResolveIdsResult resolveIdsResult = handler.Value.ResolveIds(resolveIdsContext);
                            ishResolveIdsResult.Add(fieldName, resolveIdsResult);
                        }
                        catch (System.Exception exceptionByExtension)
                        {
                            // Unlike RetrieveTags, RetrieveTagStructure and Validate, a handler
                            // failure here does not end the call: it is logged as a warning and
                            // recorded against this field, and the loop goes on to the remaining
                            // fields.
                            MetadataBindingHandlerExecutionFailureException metadataBindingHandlerExecutionFailureException =
                                new MetadataBindingHandlerExecutionFailureException(exceptionByExtension, handlerName, exceptionByExtension.Message);
                            // Logged as a warning, not an error, because the call as a whole still
                            // succeeds.
                            LogService.WarnException(null, metadataBindingHandlerExecutionFailureException);
                            ishResolveIdsResult.Add(fieldName, metadataBindingHandlerExecutionFailureException);
                        }
                    }
                    finally
                    {
                        // Release only happens when creation returned a handler. If
                        // CreateAndInitializeHandler throws, handler stays null and nothing is
                        // released; that exception is not wrapped and reaches the outer catch.
                        if(handler != null)
                            metadataBindingHandlerFactory.Release(handler);
                    }
                }
                return ishResolveIdsResult;
            }
            catch (System.Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Retrieves the value options (the full tag structure is flattened) for a specific field. e.g. MetadataBinding.RetrieveTags('PR_DOMAIN') returns a list of all tags in the structure below PR_DOMAIN
        /// </summary>
        /// <param name="fieldName">The fieldname for which the tags have to be found</param>
        /// <param name="fieldLevel"></param>
        /// <param name="inputFilter">Input with which the returned tags are searched e.g. Carmode returns Camden, Carmode, CEO_Carmode</param>
        /// <param name="fieldsFilter">Defines which fields are optionally given as additional input to narrow the range of tags being returned. No filter results in calling handlers with empty value for the filtered fields.</param>
        /// <param name="language"></param>
        /// <param name="maxTagsToReturn"></param>
        public IshRetrieveTagsResult RetrieveTags(string fieldName, ISHLevel fieldLevel, string inputFilter, IFieldsFilter fieldsFilter, string language, long maxTagsToReturn)
        {
            try
            {
                LogService.MethodEnter(false);
                language = InitializeLanguage(language);
                Lazy<IHandler> handler = null;
                MetadataBindingHandlerFactory metadataBindingHandlerFactory = null;
                try
                {
                    handler = CreateAndInitializeHandler(fieldName, out string handlerName, out metadataBindingHandlerFactory);
                    RetrieveTagsContext retrieveTagsContext = RetrieveTagsContext.Create(fieldName, fieldLevel, inputFilter, fieldsFilter, language, maxTagsToReturn);
                
                    IRetrieveTagsResult retrieveTagsResult;
                    try
                    {
                        retrieveTagsResult = handler.Value.RetrieveTags(retrieveTagsContext);
                    }
                    catch (System.Exception exceptionByExtension)
                    {
                        // Converted to dalvovia exception since the finally clause must be able to communicate with the calling client whether the exception came from
                        // the extension library or from the Smart Tagging framework. Some clients' behavior in the event of an extension exception may differ from a SmartTag exception.
                        throw new MetadataBindingHandlerExecutionFailureException(exceptionByExtension, handlerName, exceptionByExtension.Message);
                    }

                    return new IshRetrieveTagsResult(fieldName, fieldLevel, retrieveTagsResult);
                }
                finally
                {
                    if (handler != null)
                        metadataBindingHandlerFactory.Release(handler);
                }
            }
            catch (System.Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Retrieves the tag hierarchy for a specific field. e.g. MetadataBinding.RetrieveTagStructure("PR_DOMAIN") returns a list of all tag elements below PR_DOMAIN with their parent-child relations
        /// </summary>
        /// <param name="fieldName">The fieldname for which the tags have to be found</param>
        /// <param name="fieldLevel"></param>
        /// <param name="fieldsFilter">Defines which fields are optionally given as additional input to narrow the range of tags being returned</param>
        /// <param name="language"></param>
        public IshRetrieveTagStructureResult RetrieveTagStructure(string fieldName, ISHLevel fieldLevel, IFieldsFilter fieldsFilter, string language)
        {
            try
            {
                LogService.MethodEnter(false);
                language = InitializeLanguage(language);
                Lazy<IHandler> handler = null;
                MetadataBindingHandlerFactory metadataBindingHandlerFactory = null;
                try
                {
                    handler = CreateAndInitializeHandler(fieldName, out string handlerName, out metadataBindingHandlerFactory);
                    RetrieveTagStructureContext retrieveTagStructureContext = RetrieveTagStructureContext.Create(fieldName, fieldLevel, fieldsFilter, language);

                    IRetrieveTagStructureResult retrieveTagStructureResult;
                    try
                    {
                        retrieveTagStructureResult = handler.Value.RetrieveTagStructure(retrieveTagStructureContext);
                    }
                    catch (System.Exception exceptionByExtension)
                    {
                        // Converted to dalvovia exception since the finally clause must be able to communicate with the calling client whether the exception came from
                        // the extension library or from the Smart Tagging framework. Some clients' behavior in the event of an extension exception may differ from a SmartTag exception.
                        throw new MetadataBindingHandlerExecutionFailureException(exceptionByExtension, handlerName, exceptionByExtension.Message);
                    }

                    // Only a result that has at least one relation is checked; a null result or
                    // one with no relations is passed on unvalidated. Every non-empty FromId and
                    // every ToId must name a tag in Tags, or the call fails with
                    // SystemFailureException.
                    if (retrieveTagStructureResult?.Relations != null && retrieveTagStructureResult.Relations.Count() > 0)
                    {
                        if (retrieveTagStructureResult.Tags == null || !retrieveTagStructureResult.Tags.Any())
                            throw new SystemFailureException("IshRetrieveTagStructureResult contains relations but there are no tag definitions'.");

                        // Only the keys are used, for lookup. ToDictionary throws if two tags
                        // share an Id, so duplicate tag ids fail here before any relation is
                        // checked.
                        Dictionary<string, string> tagDictionary = retrieveTagStructureResult.Tags.ToDictionary(o => o.Id, o => "");
                        foreach (ITagRelation tagRelation in retrieveTagStructureResult.Relations)
                        {
                            // An empty or null FromId is allowed and skips the check, so a
                            // relation without a FromId passes as long as its ToId is defined.
                            if (!string.IsNullOrEmpty(tagRelation.FromId) && !tagDictionary.ContainsKey(tagRelation.FromId))
                                throw new SystemFailureException(
                                    string.Format(CultureInfo.InvariantCulture, "IshRetrieveTagStructureResult contains a relation with FromId '{0}' but there is no tag definition for '{0}'.", tagRelation.FromId));
                            if (!tagDictionary.ContainsKey(tagRelation.ToId))
                                throw new SystemFailureException(
                                    string.Format(CultureInfo.InvariantCulture, "IshRetrieveTagStructureResult contains a relation with ToId '{0}' but there is no tag definition for '{0}'.", tagRelation.ToId));
                        }
                    }

                    return new IshRetrieveTagStructureResult(fieldName, fieldLevel, retrieveTagStructureResult);
                }
                finally
                {
                    if (handler != null)
                        metadataBindingHandlerFactory.Release(handler);
                }
            }
            catch (System.Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Validates the inputted fields to see if field values are correct
        /// </summary>
        /// <param name="ishFields">Contains the fields on which the validation will operate</param>
        /// <param name="fieldsFilter">Defines which fields are optionally given as additional input to narrow the range of validations to be applied</param>
        /// <param name="language"></param>
        public IshValidateResult Validate(IshFields ishFields, IshFields fieldsFilter, string language)
        {
            try
            {
                LogService.MethodEnter(false);
                language = InitializeLanguage(language);
                IshValidateResult ishValidateResult = new IshValidateResult();
                foreach (IshField ishField in ishFields)
                {
                    string fieldName = ishField.Element;
                    Lazy<IHandler> handler = null;
                    MetadataBindingHandlerFactory metadataBindingHandlerFactory = null;
                    try
                    {
                        handler = CreateAndInitializeHandler(fieldName, out string handlerName, out metadataBindingHandlerFactory);
                        // Only the ishvalue form of the field value is passed to the handler.
                        ValidateContext validateContext = ValidateContext.Create(fieldName, ishField.IshLevel, fieldsFilter, ishField.FieldValue.ToStringList(IshValueType.value, false), language);
                        IValidateResult validateResult;
                        try
                        {
                            validateResult = handler.Value.Validate(validateContext);
                        }
                        catch (System.Exception exceptionByExtension)
                        {
                            // Converted to dalvovia exception since the finally clause must be able to communicate with the calling client whether the exception came from
                            // the extension library or from the Smart Tagging framework. Some clients' behavior in the event of an extension exception may differ from a SmartTag exception.
                            throw new MetadataBindingHandlerExecutionFailureException(exceptionByExtension, handlerName, exceptionByExtension.Message);
                        }
                        // This line runs only when the handler returned. A handler exception is
                        // rethrown wrapped, which stops the loop, so fields after it are not
                        // validated and the caller gets no partial result.
                        ishValidateResult.Add(fieldName, Dalvovia.RalreRa.Configuration.Enumerations.GetISHLevelAttribute(ishField.IshLevel), validateResult);
                    }
                    finally
                    {
                        if (handler != null)
                            metadataBindingHandlerFactory.Release(handler);
                    }
                }
                return ishValidateResult;
            }
            catch (System.Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }
        #region non-Interface functions]

        /// <summary>
        /// Returns the ISHType definition, this is not applicable to this business class.
        /// </summary>
        /// <param name="ishType"></param>
        /// <param name="metadataBindings"></param>
        /// <param name="enableSmartTagging"></param>
        /// <returns></returns>
        internal override IshTypeDefinition GetIshTypeDefinition(ISHType ishType, MetadataBindings metadataBindings, bool enableSmartTagging)
        {
            // This class has no ISHType definition, so any call here throws.
            throw new NotImplementedException("IshType definition is not applicable to type " + GetType().Name);
        }

        internal static IshSmartTagResult SmartTag(IshFieldTags ishFieldTags, string language, Components.EDT edt, byte[] data, string objectName, string dataLanguage, bool overwrite = false)
        {
            // This runs before any handler is created, so with smart tagging disabled the call
            // fails with FeatureNotEnabledException and no plugin is touched.
            CheckSmartTaggingFeatureEnabled();
            language = InitializeLanguage(language);

            IshSmartTagResult ishSmartTagResult = new IshSmartTagResult();
            // Fields are grouped by their configured source, so one handler instance and one
            // SmartTag call serve every field that shares a source.
            var sourceCollection = ExtensionConfiguration.Get().XmlConfiguration.GetSources(ishFieldTags.List.Select(x => x.IshFieldName));
            foreach (KeyValuePair<Source, IEnumerable<string>> source in sourceCollection)
            {
                // The handler is created outside the try, so an exception during creation
                // propagates at once and skips both the per-source wrapping and Release.
                var handler = MetadataBindingHelper.CreateAndInitializeBindingWithTaggingHandler(source.Key, out MetadataBindingWithTaggingHandlerFactory metadataBindingHandlerFactory);
                try
                {
                    
                    List<ITargetField> targetFields = new List<ITargetField>();
                    foreach (string ishField in source.Value)
                    {
                        // First throws if no entry has this name. The names passed to GetSources
                        // come from this same list, so a match is expected; with duplicate field
                        // names only the first entry's level and tags are used.
                        IshFieldTag ishFieldTag = ishFieldTags.List.First(x => x.IshFieldName == ishField);
                        targetFields.Add(new TargetField(ishField, PluginTypesConverter.ConvertIshLevel(Dalvovia.RalreRa.Configuration.Enumerations.ConvertToISHLevel(ishFieldTag.IshFieldLevel)), ishFieldTag.Tags.List.Select(x => x.Id)));
                    }

                    // The MIME type is passed only when an EDT was given; a null or empty EDT name
                    // in the public overload gives a null MIME type here.
                    SmartTagContext smartTagContext = new SmartTagContext(targetFields, objectName, language, data, edt?.MimeType, dataLanguage, overwrite);
                    try
                    {
                        ISmartTagResult result = handler.Value.SmartTag(smartTagContext);
                        ishSmartTagResult.Add(result);
                    }
                    catch (Exception exceptionByExtension)
                    {
                        // A failed handler call marks every target field of this source with the
                        // same exception, so the result still holds an entry for each requested
                        // field and the other sources still run.
                        MetadataBindingHandlerExecutionFailureException metadataBindingHandlerExecutionFailureException =
                            new MetadataBindingHandlerExecutionFailureException(exceptionByExtension, source.Key.Handler, exceptionByExtension.Message);
                        LogService.WarnException(null, metadataBindingHandlerExecutionFailureException);
                        foreach (ITargetField targetField in targetFields)
                            ishSmartTagResult.Add(targetField.FieldName, targetField.FieldLevel.ToString(), metadataBindingHandlerExecutionFailureException);
                    }
                }
                finally
                {
                    if (handler != null)
                        metadataBindingHandlerFactory.Release(handler);
                }
            }
            return ishSmartTagResult;
        }

        protected override List<string> InitializeSystemFields(crudMode crudMode)
        {
            // This class has no system fields, so this throws for every crudMode.
            throw new NotImplementedException("");
        }

        /// <summary>
        /// This looks up the configured source for the field and returns its handler name for the
        /// error messages. The caller must release the handler through the returned factory once it
        /// is done.
        /// </summary>
        private static Lazy<IHandler> CreateAndInitializeHandler(string fieldName, out string handlerName, out MetadataBindingHandlerFactory metadataBindingHandlerFactory)
        {
            Source extensionSource = ExtensionConfiguration.Get().XmlConfiguration.GetSource(fieldName);
            handlerName = extensionSource.Handler;
            return MetadataBindingHelper.CreateAndInitializeHandler(extensionSource, out metadataBindingHandlerFactory);
        }

        /// <summary>
        /// A null or empty language falls back to the current user's language. Every public entry
        /// point does this before building a context, so handlers always get a language.
        /// </summary>
        private static string InitializeLanguage(string language)
        {
            if (!string.IsNullOrEmpty(language))
                return language;
            else
                return Authorization.Current.UserLanguage;
        }


        private static void CheckSmartTaggingFeatureEnabled()
        {
            // The flag is read from the current configuration card on every call, so a change to
            // the setting applies from the next call.
            if (!ConfigurationCard.Get(out InformationSet dataSchema).EnableSmartTagging)
                throw new FeatureNotEnabledException("Smart Tagging");
        }
        #endregion
    }
}
