/*
 * Exposes an annotation or a reply to the plugin engine as a metadata context. Each constructor
 * copies user group, level and type from its object and keeps that object as the single backing
 * store. It then registers the level's read-only and no-access system field lists. Field writes
 * pass through ValidateField before they reach the stored object, and reads pick that object's
 * field values by level. GenerateProductDefinition turns action, type, user group and level into
 * filter conditions.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.Business.Helpers;
using Dalvovia.RalreRa.Business.Plugins.Base;
using Dalvovia.RalreRa.Components.AnnotationObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter;
using SDK = Dalvovia.RalreRa.Plugins.SDK;

namespace Dalvovia.RalreRa.Business.Plugins
{
    using Annotation = Dalvovia.RalreRa.Components.AnnotationObjects.Annotation;
    public class AnnotationContext : PluginEngineMetadataContext
    {
        /// <summary>
        /// Set only by the annotation constructor. In a reply context it stays null, and the level
        /// checks below test for that null.
        /// </summary>
        private readonly Annotation _annotation;
        /// <summary>
        /// Set only by the reply constructor, and null in an annotation context.
        /// </summary>
        private readonly Reply _reply;

        public AnnotationContext(Annotation annotation,
            CurrentAction currentAction)
            : base(currentAction)
        {
            if (annotation == null)
                throw new RequiredParameterNotFoundException(nameof(annotation), string.Empty);

            UserGroup = annotation.UserGroup.ToStringList(Configuration.IshValueType.element, true);
            IshLevel = PluginTypesConverter.ConvertIshLevel(annotation.IshLevel);
            IshType = PluginTypesConverter.ConvertIshType(annotation.IshType);
            LogicalId = annotation.Element;
            _annotation = annotation;
            // Only a positive card id is copied. With zero or a negative id, IshLogicalRef and
            // HashId keep whatever the base context gave them.
            if (annotation.CardId > 0)
            {
                IshLogicalRef = annotation.CardId;
                HashId = annotation.CardId;
            }

            // Must run after IshLevel is assigned, because the system field lists are chosen and
            // keyed by that level.
            InitializeSystemFields();
        }

        public AnnotationContext(Reply reply,
            CurrentAction currentAction)
            : base(currentAction)
        {
            if (reply == null)
                throw new RequiredParameterNotFoundException(nameof(reply), string.Empty);

            UserGroup = reply.UserGroup.ToStringList(Configuration.IshValueType.element, true);
            IshLevel = PluginTypesConverter.ConvertIshLevel(reply.IshLevel);
            IshType = PluginTypesConverter.ConvertIshType(reply.IshType);
            _reply = reply;
            // A reply copies its card id only into HashId. Unlike the annotation path, it sets
            // neither LogicalId nor IshLogicalRef.
            if (reply.CardId > 0)
                HashId = reply.CardId;

            InitializeSystemFields();
        }

        /// <summary>
        /// Longer than the reply list. Besides the shared name, date, access and user group fields,
        /// it also locks the FISHANNOTATION, FISHCONTENTOBJ and FISHPUB fields and FISHREVISIONID.
        /// </summary>
        private List<string> GetAnnotationReadOnlyFields()
        {
            var fieldsReadOnly = new List<string>
                                 {
                                     "NAME",
                                     "CREATED-ON",
                                     "MODIFIED-ON",
                                     "FISHLASTMODIFIEDON",
                                     "FISHLASTMODIFIEDBY",
                                     "FISHANNOTATIONCREATOR",
                                     "FISHANNOTATIONREPLIES",
                                     "FISHCONTENTOBJLANGUAGE",
                                     "FISHCONTENTOBJLOGICALID",
                                     "FISHCONTENTOBJVERSION",
                                     "FISHPUBLOGICALID",
                                     "FISHPUBVERSION",
                                     "READ-ACCESS",
                                     "FUSERGROUP",
                                     "FISHREVISIONID"
                                 };

            return fieldsReadOnly;
        }

        /// <summary>
        /// The seven fields that are read-only for a reply; each of them also appears in the
        /// annotation list.
        /// </summary>
        private List<string> GetReplyReadOnlyFields()
        {
            var fieldsReadOnly = new List<string>
                                 {
                                     "NAME",
                                     "CREATED-ON",
                                     "MODIFIED-ON",
                                     "FISHLASTMODIFIEDON",
                                     "FISHLASTMODIFIEDBY",
                                     "READ-ACCESS",
                                     "FUSERGROUP"
                                 };

            return fieldsReadOnly;
        }

        /// <summary>
        /// Maps the context level to the lowercase value for the ISHLevel condition. A level other
        /// than Annotation or Reply throws, so such a context cannot build a product definition.
        /// </summary>
        private List<string> GetIshLevelCondition()
        {
            switch (IshLevel)
            {
                case SDK.IshLevel.Annotation:
                    return new List<string>
                           {
                               "annotation",
                           };
                case SDK.IshLevel.Reply:
                    return new List<string>
                           {
                               "reply",
                           };
                default:
                    throw new RalreRaInvalidOperationException(string.Format("Level '{0}' is not supported.", IshLevel));
            }
        }

        private void InitializeSystemFields()
        {
            List<string> noAccess = new List<string>
                                    {
                                        "CARD-TYPE",
                                    };

            // Reply gets the reply list; every other level, not just Annotation, falls back to the
            // annotation list.
            List<string> readOnly = IshLevel == SDK.IshLevel.Reply
                                        ? GetReplyReadOnlyFields()
                                        : GetAnnotationReadOnlyFields();

            // Only the entry for the context's own level is registered, so these lists describe
            // just that level.
            SystemFieldsReadOnly.Add(IshLevel, readOnly);
            SystemFieldsNoAccess.Add(IshLevel, noAccess);
        }

        /// <summary>
        /// Level comparison relies on the enum order, so annotation is shallower than reply; a
        /// reply context holds no annotation and so may not write annotation-level fields.
        /// </summary>
        private void ValidateField(string fieldName, SDK.IshLevel level)
        {
            switch (level)
            {
                case SDK.IshLevel.Annotation:
                case SDK.IshLevel.Reply:
                    {
                        // For example, in a context whose IshLevel is Annotation, asking for Reply
                        // fails here. In one whose IshLevel is Reply, asking for Annotation passes
                        // this check but fails the next because _annotation is null.
                        if (level > IshLevel)
                            throw new RalreRaInvalidOperationException(string.Format("Requested level ('{0}') is deeper than the current level ('{1}')", level, IshLevel));
                        if (level == SDK.IshLevel.Annotation && _annotation == null)
                            throw new RalreRaInvalidOperationException(string.Format("Requested level ('{0}') is not available in the current level ('{1}')", level, IshLevel));
                        break;
                    }
                default:
                    throw new RalreRaInvalidOperationException(string.Format("Level '{0}' is not supported.", IshLevel));
            }

            // The level checks come first, so the base write check only sees levels this context
            // can serve.
            ValidateFieldOnWrite(fieldName, level);
        }

        /// <summary>
        /// Looks only at the wrapped object: the reply when there is one, otherwise the annotation.
        /// A Create or Update status counts as changed, and any other status does not.
        /// </summary>
        public override bool IsObjectChanged()
        {
            if (_reply != null)
            {
                if (_reply.LevelCardStatus == LevelCardStatus.Create ||
                    _reply.LevelCardStatus == LevelCardStatus.Update)
                    return true;
            }
            else if (_annotation.LevelCardStatus == LevelCardStatus.Create ||
                _annotation.LevelCardStatus == LevelCardStatus.Update)
                return true;
            return false;
        }

        protected override bool IsLevelAvailable(SDK.IshLevel level)
        {
            switch (level)
            {
                case SDK.IshLevel.Annotation:
                case SDK.IshLevel.Reply:
                    // Same rule as the checks in ValidateField, but it returns false instead of
                    // throwing. For example, with IshLevel Reply, Reply yields true and Annotation
                    // yields false because no annotation is held.
                    return level <= IshLevel && (level != SDK.IshLevel.Annotation || _annotation != null);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Writing at the annotation level from a reply context fails validation, as the
        /// annotation backing field is null in that context.
        /// </summary>
        protected override void SetFieldValueByLevel(string name, SDK.IshLevel level, FieldValue fieldValue)
        {
            // Validation runs before the switch, so an unavailable level throws before any object
            // is touched.
            ValidateField(name, level);
            switch (level)
            {
                case SDK.IshLevel.Annotation:
                    _annotation.SetFieldValue(fieldValue);
                    break;
                case SDK.IshLevel.Reply:
                    _reply.SetFieldValue(fieldValue);
                    break;
                default:
                    throw new RalreRaInvalidOperationException(string.Format("Level '{0}' is not supported.", level));
            }
        }

        protected override FieldValues GetFieldValuesByLevel(SDK.IshLevel level)
        {
            switch (level)
            {
                case SDK.IshLevel.Annotation:
                    // Reads check the annotation's presence here rather than through
                    // ValidateField. A reply context asking for annotation fields gets the same
                    // message a write would.
                    if (_annotation == null)
                        throw new RalreRaInvalidOperationException(string.Format("Requested level ('{0}') is not available in the current level ('{1}')", level, IshLevel));
                    return _annotation.FieldValues;
                case SDK.IshLevel.Reply:
                    return _reply.FieldValues;
                default:
                    throw new RalreRaInvalidOperationException(string.Format("Level '{0}' is not supported.", level));
            }
        }

        protected override ProductDefinition GenerateProductDefinition()
        {
            var conditions = new Dictionary<string, List<string>>();

            // The action condition is left out when the action equals CurrentAction.Empty, and the
            // type condition when the type is ISHNone. ISHLevel is always added.
            if (!CurrentAction.Equals(CurrentAction.Empty))
            {
                conditions.Add(
                    "CurrentAction",
                    new List<string>
                    {
                        CurrentAction.ToString(),
                    });
            }
            
            if (IshType != SDK.IshType.ISHNone)
                conditions.Add("ISHType",
                               new List<string>
                               {
                                   IshType.ToString(),
                               });

            if (UserGroup != null)
                conditions.Add(UserGroupConditionKey, UserGroup);
            
            conditions.Add("ISHLevel", GetIshLevelCondition());

            // For instance, an annotation context with a non-empty action, a type and a non-null
            // user group yields four keys: CurrentAction, ISHType, the user group key, and
            // ISHLevel with the value annotation.
            return new ProductDefinition(conditions);
        }
    }
}
