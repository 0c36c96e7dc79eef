/*
 * Wraps RalreRa component, annotation and publication objects in IshObject classes. The four typed
 * GenerateIshObjectComponent overloads choose a wrapper class from the object's IshType and cast
 * the object to the matching concrete subtype. The XPathNavigator overload chooses the wrapper
 * from an "ishtype" attribute instead. The GenerateIshObjects methods walk an information set from
 * its most specific level down to its logical level. They add an object to the caller's IshObjects
 * only when no more specific object for the same card has already been added, and they track
 * covered card ids in UniqueLongList sets. Every GenerateIshObjects run is timed through the
 * shared static log service.
 */
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.ComponentObjects.Illustration;
using Dalvovia.RalreRa.Components.ComponentObjects.Library;
using Dalvovia.RalreRa.Components.ComponentObjects.Master;
using Dalvovia.RalreRa.Components.ComponentObjects.Module;
using Dalvovia.RalreRa.Components.ComponentObjects.ReusableObject;
using Dalvovia.RalreRa.Components.ComponentObjects.Template;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Components.AnnotationObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using System.Linq;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.BorderControl.Factories
{
    /// <summary>
    /// Customized for every complex RalreRa object
    /// </summary>
    public static class IshObjectFactory
    {
        /// <summary>
        /// Shared by all GenerateIshObjects methods to begin and end their timers; it is created
        /// once, when the class is first used.
        /// </summary>
        private static ILogService _logService = Dalvovia.Utilities.Logging.LogService.Create(null);

        #region IshObject GenerateIshObjectComponent

        /// <summary>
        /// Generates the IshObjectComponent objects for this logical object
        /// </summary>
        /// <exception cref="NotImplementedException">Thrown if BorderControl does not know how to deal with this ISHType</exception>
        public static IshObjectComponent GenerateIshObjectComponent(ComponentLogical logical)
        {            
                     
            // The IshType picks both the wrapper and the cast target, so the cast assumes the
            // runtime type agrees with IshType. For example, an object reporting ISHModule that is
            // not a ModuleLogical fails with InvalidCastException instead of reaching the default
            // branch.
            switch (logical.IshType)
            {
                case ISHType.ISHModule:
                    return new IshObjectModule((ModuleLogical)logical);
                case ISHType.ISHIllustration:
                    return new IshObjectIllustration((IllustrationLogical)logical);
                case ISHType.ISHLibrary:
                    return new IshObjectLibrary((LibraryLogical)logical);
                case ISHType.ISHMasterDoc:
                    return new IshObjectMasterDoc((MasterDocLogical)logical);
                case ISHType.ISHTemplate:
                    return new IshObjectTemplate((TemplateLogical)logical);
                case ISHType.ISHReusedObj:
                    return new IshObjectReusableObject((ReusableObjectLogical)logical);
                // Any IshType other than the six component types throws, including annotation and
                // publication types, which go through their own methods further down.
                default:
                    throw new NotImplementedException(string.Format("No specific IshObjectComponent is available for ISHType '{0}'", logical.IshType.ToString()));
            }            
        }

        /// <summary>
        /// Generates the IshObjectComponent objects for this version
        /// </summary>
        /// <exception cref="NotImplementedException">Thrown if BorderControl does not know how to deal with this ISHType</exception>
        public static IshObjectComponent GenerateIshObjectComponent(ComponentVersionObject versionObject)
        {
            // Same IshType-to-wrapper mapping as the logical overload, but the casts target the
            // version-level subtypes.
            switch (versionObject.IshType)
            {
                case ISHType.ISHModule:
                    return new IshObjectModule((ModuleVersionObject)versionObject);
                case ISHType.ISHIllustration:
                    return new IshObjectIllustration((IllustrationVersionObject)versionObject);
                case ISHType.ISHLibrary:
                    return new IshObjectLibrary((LibraryVersionObject)versionObject);
                case ISHType.ISHMasterDoc:
                    return new IshObjectMasterDoc((MasterDocVersionObject)versionObject);
                case ISHType.ISHTemplate:
                    return new IshObjectTemplate((TemplateVersionObject)versionObject);
                case ISHType.ISHReusedObj:
                    return new IshObjectReusableObject((ReusableObjectVersionObject)versionObject);
                default:
                    throw new NotImplementedException(string.Format("No specific IshObjectComponent is available for ISHType '{0}'", versionObject.IshType.ToString()));
            }            
        }

        /// <summary>
        /// Generates the IshObjectComponent objects for this component object
        /// </summary>
        /// <exception cref="NotImplementedException">Thrown if BorderControl does not know how to deal with this ISHType</exception>
        public static IshObjectComponent GenerateIshObjectComponent(ComponentObject componentObject)
        {
            // Same mapping again, casting to the language-level component object subtypes.
            switch (componentObject.IshType)
            {
                case ISHType.ISHModule:
                    return new IshObjectModule((ModuleObject)componentObject);
                case ISHType.ISHIllustration:
                    return new IshObjectIllustration((IllustrationObject)componentObject);
                case ISHType.ISHLibrary:
                    return new IshObjectLibrary((LibraryObject)componentObject);
                case ISHType.ISHMasterDoc:
                    return new IshObjectMasterDoc((MasterDocObject)componentObject);
                case ISHType.ISHTemplate:
                    return new IshObjectTemplate((TemplateObject)componentObject);
                case ISHType.ISHReusedObj:
                    return new IshObjectReusableObject((ReusableObjectObject)componentObject);
                default:
                    throw new NotImplementedException(string.Format("No specific IshObjectComponent is available for ISHType '{0}'", componentObject.IshType.ToString()));
            }
        }

        /// <summary>
        /// Generates the IshObjectComponent objects for this component revision object
        /// </summary>
        /// <exception cref="NotImplementedException">Thrown if BorderControl does not know how to deal with this ISHType</exception>
        public static IshObjectComponent GenerateIshObjectComponent(ComponentRevisionObject componentRevisionObject)
        {
            // Same mapping again, casting to the revision-level subtypes.
            switch (componentRevisionObject.IshType)
            {
                case ISHType.ISHModule:
                    return new IshObjectModule((ModuleRevisionObject)componentRevisionObject);
                case ISHType.ISHIllustration:
                    return new IshObjectIllustration((IllustrationRevisionObject)componentRevisionObject);
                case ISHType.ISHLibrary:
                    return new IshObjectLibrary((LibraryRevisionObject)componentRevisionObject);
                case ISHType.ISHMasterDoc:
                    return new IshObjectMasterDoc((MasterDocRevisionObject)componentRevisionObject);
                case ISHType.ISHTemplate:
                    return new IshObjectTemplate((TemplateRevisionObject)componentRevisionObject);
                case ISHType.ISHReusedObj:
                    return new IshObjectReusableObject((ReusableObjectRevisionObject)componentRevisionObject);
                default:
                    throw new NotImplementedException(string.Format("No specific IshObjectComponent is available for ISHType '{0}'", componentRevisionObject.IshType.ToString()));
            }
        }

        /// <summary>
        /// Generates the IshObjectComponent objects for this document navigator
        /// </summary>
        /// <exception cref="NotImplementedException">Thrown if BorderControl does not know how to deal with this ISHType</exception>
        public static IshObjectComponent GenerateIshObjectComponent(XPathNavigator documentNavigator)
        {
            // Reads the attribute with an empty namespace from the navigator's current node. If
            // the attribute is absent, GetAttribute returns an empty string, no branch matches,
            // and the exception below reports an empty type name. The comparisons are exact,
            // case-sensitive string equality against each type's ToStringFast text.
            string ishType = documentNavigator.GetAttribute("ishtype", "");
            if (ishType == ISHType.ISHModule.ToStringFast())
                return new IshObjectModule(documentNavigator);
            if (ishType == ISHType.ISHIllustration.ToStringFast())
                return new IshObjectIllustration(documentNavigator);
            if (ishType == ISHType.ISHLibrary.ToStringFast())
                return new IshObjectLibrary(documentNavigator);
            if (ishType == ISHType.ISHMasterDoc.ToStringFast())
                return new IshObjectMasterDoc(documentNavigator);
            if (ishType == ISHType.ISHTemplate.ToStringFast())
                return new IshObjectTemplate(documentNavigator);
            if (ishType == ISHType.ISHReusedObj.ToStringFast())
                return new IshObjectReusableObject(documentNavigator);

            throw new NotImplementedException(string.Format("No specific IshObjectComponent is available for ISHType '{0}'", ishType));
        }

        /// <summary>
        /// Fills the caller's collection with one wrapper per card, taken at the most specific
        /// level the set provides: revisions first, then language-level objects, then versions,
        /// then logicals. An empty information set adds nothing, but the timer still runs.
        /// </summary>
        public static void GenerateIshObjects(Dalvovia.RalreRa.Components.ComponentObjects.ComponentInformationSet informationSet, ref IshObjects ishObjects)
        {
            var token = _logService.TimerBegin();

            // These three sets record which language, version and logical card ids are already
            // represented, so that the lower levels can skip them.
            UniqueLongList refLanguageCards = new UniqueLongList();
            UniqueLongList refVersionCards = new UniqueLongList();
            UniqueLongList refLogicalCards = new UniqueLongList();

            if (!informationSet.IsEmpty())
            {
                // Every revision is added unconditionally, and its language, version and logical
                // card ids are all marked as covered.
                foreach (var revision in informationSet.ComponentRevisionObjects)
                {
                    ishObjects.Add(IshObjectFactory.GenerateIshObjectComponent(revision));
                    refLanguageCards.Add(revision.Language.CardId);
                    refVersionCards.Add(revision.Version.CardId);
                    refLogicalCards.Add(revision.Logical.CardId);
                }

                foreach (var componentObject in informationSet.ComponentObjects)
                {
                    // A language-level object is skipped when a revision with the same language
                    // card was already added; only the revision loop fills the language set. When
                    // an object is added, its version and logical cards are marked so those levels
                    // skip them.
                    if (!refLanguageCards.Contains(componentObject.Language.CardId))
                    {
                        ishObjects.Add(IshObjectFactory.GenerateIshObjectComponent(componentObject));
                        refVersionCards.Add(componentObject.Version.CardId);
                        refLogicalCards.Add(componentObject.Logical.CardId);
                    }
                }

                foreach (var componentVersionObject in informationSet.ComponentVersionObjects)
                {
                    // A version is added only if its card was not already marked. It then marks
                    // its own card, so a repeated version card later in the same collection is
                    // skipped too. For example, version card 42 reached through a revision is not
                    // added a second time.
                    if (!refVersionCards.Contains(componentVersionObject.Version.CardId))
                    {
                        ishObjects.Add(IshObjectFactory.GenerateIshObjectComponent(componentVersionObject));
                        refVersionCards.Add(componentVersionObject.Version.CardId);
                        refLogicalCards.Add(componentVersionObject.Logical.CardId);
                    }
                }

                foreach (var componentLogical in informationSet.ComponentLogicals)
                {
                    // A logical is added only when no revision, language object or version
                    // belonging to it was added.
                    if (!refLogicalCards.Contains(componentLogical.CardId))
                    {
                        ishObjects.Add(IshObjectFactory.GenerateIshObjectComponent(componentLogical));
                    }
                }
            }

            _logService.TimerEnd(token);
        }

        #endregion

        #region IshObject GenerateIshObjects of AnnotationInformationSet

        /// <summary>
        /// Convenience form that builds a new collection, fills it through the overload below and
        /// returns it.
        /// </summary>
        public static IshObjects GenerateIshObjects(AnnotationInformationSet informationSet)
        {
            IshObjects returnValue = new IshObjects();
            GenerateIshObjects(informationSet, returnValue);
            return returnValue;
        }

        /// <summary>
        /// Adds annotation replies first, then the annotations that have no reply among them.
        /// </summary>
        public static void GenerateIshObjects(AnnotationInformationSet informationSet, IshObjects ishObjects)
        {
            TimerToken timerGenerateIshObjects = _logService.TimerBegin();
            if (!informationSet.IsEmpty())
            {
                var annotationCardIds = new UniqueLongList();
                // Each reply becomes its own IshObjectAnnotation, and its AnnotationCardId is
                // marked.
                foreach (var annotationReply in informationSet.AnnotationReplies)
                {
                    ishObjects.Add(new IshObjectAnnotation(annotationReply));
                    annotationCardIds.Add(annotationReply.AnnotationCardId);
                }
                // Annotations is keyed by card id, and the key is matched against the reply's
                // AnnotationCardId. An annotation with at least one reply is therefore represented
                // only through those replies. For example, annotation 7 with two replies yields
                // two objects, not three.
                foreach(Annotation annotation in informationSet.Annotations.Where(item=>!annotationCardIds.Contains(item.Key)).Select(item=>item.Value))
                {
                    ishObjects.Add(new IshObjectAnnotation(annotation));
                }

            }
            _logService.TimerEnd(timerGenerateIshObjects);
        }
        #endregion

        #region IshObject GenerateIshObjects of PublicationInformationSet

        /// <summary>
        /// Applies the same level-by-level deduplication to publications: outputs, then publication
        /// versions, then publication logicals.
        /// </summary>
        public static void GenerateIshObjects(Dalvovia.RalreRa.Components.PublicationObjects.PublicationInformationSet informationSet, ref IshObjects ishObjects)
        {
            var token = _logService.TimerBegin();

            //
            // Make sure there aren't multiple objects that represent the same Version that would end up in the IshObjects
            //      e.g. ReferenceRequired/RequiredOutput could return the same version multiple times
            //
            UniqueLongList refVersionCards = new UniqueLongList();
            UniqueLongList refLogicalCards = new UniqueLongList();

            if (!informationSet.IsEmpty())
            {
                foreach (PublicationOutputObject outputObject in informationSet.PublicationOutputObjects.Values)
                {
                    // Every output is added with a null second constructor argument, and its
                    // version and logical cards are marked as covered.
                    ishObjects.Add(new IshObjectPublicationOutput(outputObject, null));
                    refVersionCards.Add(outputObject.Version.CardId);
                    refLogicalCards.Add(outputObject.Logical.CardId);
                }
                foreach (PublicationObject publicationObject in informationSet.PublicationObjects.Values)
                {
                    // A publication version is added only when no output and no earlier
                    // publication version has used its card; it then marks that card.
                    if (!refVersionCards.Contains(publicationObject.Version.CardId))
                    {
                        ishObjects.Add(new IshObjectPublicationOutput(publicationObject));
                        refVersionCards.Add(publicationObject.Version.CardId);
                        refLogicalCards.Add(publicationObject.Logical.CardId);
                    }
                }
                foreach (PublicationLogical publicationLogical in informationSet.PublicationLogicals.Values)
                {
                    // A publication logical is added only when nothing at the output or version
                    // level was added for it.
                    if (!refLogicalCards.Contains(publicationLogical.CardId))
                    {
                        ishObjects.Add(new IshObjectPublicationOutput(publicationLogical));
                    }
                }

            }

            _logService.TimerEnd(token);
        }
        #endregion
    }
}
