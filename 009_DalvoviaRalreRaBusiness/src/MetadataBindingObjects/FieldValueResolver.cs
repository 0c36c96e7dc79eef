using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Business.MetadataBindingObjects.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Business.MetadataBindingObjects
{
    /// <summary>
    /// BusinessRules implementation for the <see cref="IFieldValueResolver"/> interface.
    /// </summary>
    [Export(typeof(IFieldValueResolver))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FieldValueResolver : IFieldValueResolver
    {
        /// <summary>
        /// Maps handler id to a tag id -&gt; label map, filled by LoadTagLabels and read by
        /// TryResolve.
        /// </summary>
        private readonly IDictionary<string, IDictionary<string, string>> _tagLabels = new Dictionary<string, IDictionary<string, string>>();
        /// <summary>
        /// Maps field element name to handler id; entries persist across LoadFields calls on the
        /// same instance.
        /// </summary>
        private readonly IDictionary<string, string> _fieldHandlers = new Dictionary<string, string>();

        /// <summary>
        /// Proceses <see cref="IshRequestedFields"/> so that IDs for requested fields of type <see cref="IshValueType.ReferenceRepository"/> are translated into labels.
        /// </summary>
        /// <param name="ishFields">Fields to use as source.</param>
        /// <param name="requestedFields">Requested fields to process.</param>
        public void LoadFields(IshFields ishFields, IshRequestedFields requestedFields)
        {
            //populate the fieldHandlers dictionary with relevant mappings
            PopulateFieldHandlers(requestedFields);

            //iterate through the requestedFields and for all requested fields of type reference,
            //store the corresponding handler id and the id of the tag to resolve in the 'toProcess'
            //dictionary. the handler id is the key and the value is a HashSet with unique tag ids.
            Dictionary<string, HashSet<string>> toProcess = new Dictionary<string, HashSet<string>>();
            // The dictionary is created here and filled in place, so ids from this call are
            // grouped per handler before any handler runs.
            GetHandlersWithTagIdsToResolve(ishFields, requestedFields, ref toProcess);

            //based on the tag ids, resolve the labels for the tags and store them in the _tagLabels dictionary.
            //for every handler id that is found in the 'toProcess' dictionary, all tag ids are passed to the
            //ResolveIds method of the handler.
            LoadTagLabels(toProcess);
        }

        /// <summary>
        /// Proceses <see cref="IshRequestedFields"/> so that IDs for requested fields of type <see cref="IshValueType.ReferenceRepository"/> are translated into labels.
        /// </summary>
        /// <param name="ishObjects">Ish Objects to use as source</param>
        /// <param name="requestedFields">Requested fields to process.</param>
        public void LoadFields(IshObjects ishObjects, IshRequestedFields requestedFields) {
            //populate the fieldHandlers dictionary with relevant mappings
            PopulateFieldHandlers(requestedFields);

            //iterate through the requestedFields and for all requested fields of type reference,
            //store the corresponding handler id and the id of the tag to resolve in the 'toProcess'
            //dictionary. the handler id is the key and the value is a HashSet with unique tag ids.
            //for every handler id that is found in the 'toProcess' dictionary, resolve the labels for
            //the tags and store them in the _tagLabels dictionary. all tag ids are passed to the ResolveIds method of the handler.
            var toProcess = GetHandlersWithTagIdsToResolve(ishObjects, requestedFields);
            // Each handler is called once with the merged ids from all objects, not once per
            // object.
            LoadTagLabels(toProcess);
        }

        /// <summary>
        /// Translates the specified <paramref name="fieldValue"/> with type <see cref="IshValueType.ReferenceRepository"/> into a concatenated string with labels.
        /// </summary>
        /// <param name="fieldValue">field value to resolve</param>
        /// <param name="valueType">value type of the field</param>
        /// <param name="tagLabels">Variable to store a concatenated string with resolved labels.</param>
        /// <returns>false if no labels found</returns>
        public bool TryResolve(FieldValue fieldValue, IshValueType valueType, out string tagLabels) {
            List<string> translations;
            if (TryResolve(fieldValue, valueType, out translations)) {
                // The translations are concatenated using the multi-value separator configured in the RalreRa Authorization context
                tagLabels = String.Join(Authorization.Current.MultiValueSeparator, translations);
                return true;
            }
            tagLabels = null;
            return false;
        }

        /// <summary>
        /// Translates the specified <paramref name="fieldValue"/> with type <see cref="IshValueType.ReferenceRepository"/> 
        /// into a concatenated string with its tag labels.
        /// </summary>
        /// <param name="fieldValue">Field value to resolve</param>
        /// <param name="valueType">Value type of the field</param>
        /// <param name="tagLabels">Variable to store the resolved labels.</param>
        /// <returns>false if no labels found</returns>
        public bool TryResolve(FieldValue fieldValue, IshValueType valueType, out List<string> tagLabels) {
            // The list is always non-null, even when false is returned.
            tagLabels = new List<string>();

            // Only field values of the qualified types are considered. 
            if (valueType == IshValueType.ReferenceRepository || valueType == IshValueType.Repository || valueType == IshValueType.value) {
                string handlerName;
                IDictionary<string, string> labels;

                // Retrieve the handler name and the cached list of tags - both are indexed by the field name.
                if (_fieldHandlers.TryGetValue(fieldValue.FieldDefinition.Element, out handlerName) && _tagLabels.TryGetValue(handlerName, out labels)) {
                    foreach (var fieldValueString in fieldValue.ToStringList()) {
                        string tagLabel;
                        if (labels.TryGetValue(fieldValueString, out tagLabel)) {
                            tagLabels.Add(tagLabel);
                        }
                        else {
                            // An id the handler did not resolve is kept as the raw id, so the
                            // output has the same count and order as the input values.
                            tagLabels.Add(fieldValueString);
                        }
                    }
                    // True only means a handler and a cache were found, not that every id was
                    // resolved.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Merges into the caller's dictionary so that ids from several field sets build up per
        /// handler; the HashSet drops duplicate ids.
        /// </summary>
        private void GetHandlersWithTagIdsToResolve(IshFields ishFields, IshRequestedFields requestedFields, ref Dictionary<string, HashSet<string>> handlerTagIds)
        {
            //iterate through the requested fields and check for each requested field if its it of type IshValueType.ReferenceRepository
            foreach (IshRequestedField rf in requestedFields)
            {
                if (rf.IshValueType == IshValueType.ReferenceRepository 
                    || rf.IshValueType == IshValueType.value
                    || rf.IshValueType == IshValueType.Repository)
                {
                    string fieldName = rf.Element;
                    string handlerId;
                    IshField field;

                    //if _fieldHandlers contains the requested element, directly check the ishFields for that field...
                    if (_fieldHandlers.TryGetValue(fieldName, out handlerId) 
                        && ishFields.TryGetValue(rf.Element, rf.IshLevel, out field))
                    {
                        //save the handler id and the tag ids in a dictionary (if necessary, initialize everything first)
                        HashSet<string> ids;
                        // Creates the id set lazily, so a handler only appears in the dictionary
                        // when at least one matching field was found.
                        if (!handlerTagIds.TryGetValue(handlerId, out ids))
                        {
                            ids = new HashSet<string>();
                            handlerTagIds[handlerId] = ids;
                        }
                        foreach (string str in field.FieldValue.ToStringList())
                            ids.Add(str);
                    }
                }
            }
        }

        private void PopulateFieldHandlers(IshRequestedFields requestedFields)
        {
            //iterate the requested fields, check for fields of type IshValueType.ReferenceRepository,
            //attempt to find a handler that provides the metadata binding for this field and store the mapping.
            foreach (IshRequestedField rf in requestedFields)
            {
                if (rf.IshValueType == IshValueType.ReferenceRepository
                    || rf.IshValueType == IshValueType.value
                    || rf.IshValueType == IshValueType.Repository)
                {
                    string fieldName = rf.Element;
                    string handlerId;
                    // Fields with no handler are skipped and are never resolved later.
                    if (MetadataBindingHelper.TryGetHandlerIdForField(fieldName, out handlerId))
                        _fieldHandlers[fieldName] = handlerId;
                }
            }
        }

        /// <summary>
        /// Collects ids across all objects into one dictionary, so each handler is invoked once per
        /// LoadFields call.
        /// </summary>
        private IDictionary<string, HashSet<string>> GetHandlersWithTagIdsToResolve(IshObjects ishObjects, IshRequestedFields requestedFields) {
            Dictionary<string, HashSet<string>> handlerTagIds = new Dictionary<string, HashSet<string>>();
            foreach (var item in ishObjects) {
                GetHandlersWithTagIdsToResolve(item.IshFields, requestedFields, ref handlerTagIds);
            }
            return handlerTagIds;
        }

        private void LoadTagLabels(IDictionary<string, HashSet<string>> handlersWithTagIds)
        {
            // Read once, so every handler gets the same user language.
            var authorization = Authorization.Current;
            foreach (var dic in handlersWithTagIds)
            {
                //create a handler for each handler id and call the ResolveIds method of every handler. the handler has to
                //return a list of tags that contains the IDs and the labels of the tags. store them in the _tagLabels dictionary.
                string handlerName = dic.Key;

                //create the context with the parameters for the handler and call it
                var context = ResolveIdsContext.Create(dic.Value, authorization.UserLanguage);
                // Declared outside the try so the finally block can release the handler.
                MetadataBindingHandlerFactory factory = null;
                Lazy<IHandler> handler = null;
                try {
                    handler = MetadataBindingHelper.CreateAndInitializeHandler(handlerName, out factory);
                    // The label dictionary is only created when a tag is returned; an empty result
                    // leaves no cache entry for that handler.
                    foreach (ITag tag in handler.Value.ResolveIds(context).Tags) {
                      IDictionary<string, string> dictionary;
                      if (!_tagLabels.TryGetValue(handlerName, out dictionary))
                      {
                          dictionary = new Dictionary<string, string>();
                          _tagLabels[handlerName] = dictionary;
                      }
                      // A later tag with the same id overwrites the earlier label.
                      dictionary[tag.Id] = tag.Label;
                    }
                }
                catch (DalvoviaException) {
                    // Own exceptions pass through unchanged; any other exception is wrapped with
                    // the handler name.
                    throw;
                }
                catch (Exception exception) {
                    throw new MetadataBindingHandlerExecutionFailureException(exception, handlerName, exception.Message);
                }
                finally {
                    // Release runs on success and on failure alike; if creation threw, handler is
                    // null and nothing is released.
                    if (handler != null) factory.Release(handler);
                }
            }
        }
    }
}
