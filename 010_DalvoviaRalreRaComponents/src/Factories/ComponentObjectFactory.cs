/*
 * Maps an ISHType to the matching concrete subclass at each layer of a component's object model
 * and builds it. The layers stack: a logical object and a version combine into a version object,
 * that version object and a language combine into a component object, and a component object plus
 * a Revision becomes a revision object. Each composing method reads the type from the object it is
 * given rather than from a separate argument. It then casts its inputs to that type's concrete
 * classes, so every input must belong to the same ISHType. Any type without a case throws
 * NotImplementedException instead of returning null.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.Factories
{
    /// <summary>
    /// http://www.dofactory.com/Patterns/PatternFactory.aspx
    /// "Factory is a creational pattern that lets a framework use some application-specific classes w/o knowing what". Use factory for one of the following reasons. 1) Connect class hierarchy 2) Co-hesion 3) Dependency or coupling management
    /// http://www.dofactory.com/Patterns/PatternAbstract.aspx
    /// "Abstract, AbstractFactory is very useful for standardization or infrastructure development. This pattern is useful when the object to be instantiated is supposed to be of two or more implementations. An Abstract baseclass is required. This approach introduces flexibility to the design and extends the solution based on need."
    /// </summary>
    public static class ComponentObjectFactory
    {
        /// <summary>
        /// Builds a logical object from a string element rather than a card id. Only five types are
        /// handled: ISHReusedObj has no case here, so it reaches the default and throws, while
        /// GenerateComponentLogical does accept it.
        /// </summary>
        public static ComponentLogical CreateComponentLogical(string element, ISHType ishType)
        {
            switch (ishType)
            {
                case ISHType.ISHModule:
                    return new ComponentObjects.Module.ModuleLogical(element);
                case ISHType.ISHIllustration:
                    return new ComponentObjects.Illustration.IllustrationLogical(element);
                case ISHType.ISHMasterDoc:
                    return new ComponentObjects.Master.MasterDocLogical(element);
                case ISHType.ISHLibrary:
                    return new ComponentObjects.Library.LibraryLogical(element);
                case ISHType.ISHTemplate:
                    return new ComponentObjects.Template.TemplateLogical(element);
                default:
                    // Reached for every ISHType not listed above, for example ISHPublication or
                    // ISHReusedObj; the message carries the type name so the caller can tell which
                    // one was refused.
                    throw new NotImplementedException($"You cannot create a new ComponentLogical for ISHType '{ishType.ToString()}'");
            }
        }
        /// <summary>
        /// Generates the correct ComponentVersion object for the provided ISHType.
        /// </summary>
        public static ComponentVersion GenerateComponentVersion(long cardId, ISHType ishType)
        {
            // Six types are supported here, ISHReusedObj included; the card id is passed unchanged
            // to the chosen constructor.
            switch (ishType)
            {
                case ISHType.ISHModule:
                    return new ComponentObjects.Module.ModuleVersion(cardId);
                case ISHType.ISHIllustration:
                    return new ComponentObjects.Illustration.IllustrationVersion(cardId);
                case ISHType.ISHMasterDoc:
                    return new ComponentObjects.Master.MasterDocVersion(cardId);
                case ISHType.ISHLibrary:
                    return new ComponentObjects.Library.LibraryVersion(cardId);
                case ISHType.ISHTemplate:
                    return new ComponentObjects.Template.TemplateVersion(cardId);
                case ISHType.ISHReusedObj:
                    return new ComponentObjects.ReusableObject.ReusableObjectVersion(cardId);
                default:
                    throw new NotImplementedException($"No specific ComponentVersion is available for ISHType '{ishType.ToString()}'");
            }
        }
        /// <summary>
        /// Generates the correct ComponentLogical object for the provided ISHType
        /// </summary>
        public static ComponentLogical GenerateComponentLogical(long cardId, ISHType ishType)
        {
            // Same six-way mapping as GenerateComponentVersion, giving the logical layer for a
            // card id; InformationSetFactory uses it for every non-publication card in a card
            // list.
            switch (ishType)
            {
                case ISHType.ISHModule:
                    return new ComponentObjects.Module.ModuleLogical(cardId);
                case ISHType.ISHIllustration:
                    return new ComponentObjects.Illustration.IllustrationLogical(cardId);
                case ISHType.ISHMasterDoc:
                    return new ComponentObjects.Master.MasterDocLogical(cardId);
                case ISHType.ISHLibrary:
                    return new ComponentObjects.Library.LibraryLogical(cardId);
                case ISHType.ISHTemplate:
                    return new ComponentObjects.Template.TemplateLogical(cardId);
                case ISHType.ISHReusedObj:
                    return new ComponentObjects.ReusableObject.ReusableObjectLogical(cardId);
                default:
                    throw new NotImplementedException($"No specific ComponentLogical is available for ISHType '{ishType.ToString()}'");
            }
        }
        /// <summary>
        /// Generates the correct ComponentLanguage object for the provided ISHType.
        /// </summary>
        public static ComponentLanguage GenerateComponentLanguage(long cardId, ISHType ishType)
        {
            // The language object returned here is what the card-id overload of
            // GenerateComponentObject pairs with a version object.
            switch (ishType)
            {
                case ISHType.ISHModule:
                    return new ComponentObjects.Module.ModuleLanguage(cardId);
                case ISHType.ISHIllustration:
                    return new ComponentObjects.Illustration.IllustrationLanguage(cardId);
                case ISHType.ISHMasterDoc:
                    return new ComponentObjects.Master.MasterDocLanguage(cardId);
                case ISHType.ISHLibrary:
                    return new ComponentObjects.Library.LibraryLanguage(cardId);
                case ISHType.ISHTemplate:
                    return new ComponentObjects.Template.TemplateLanguage(cardId);
                case ISHType.ISHReusedObj:
                    return new ComponentObjects.ReusableObject.ReusableObjectLanguage(cardId);
                default:
                    throw new NotImplementedException($"No specific ComponentLanguage is available for ISHType '{ishType.ToString()}'");
            }
        }
        /// <summary>
        /// Convenience overload that derives the version's type from the logical object. For a
        /// ModuleLogical and card id 42 it builds ModuleVersion(42) and then a ModuleVersionObject,
        /// so both parts share one type.
        /// </summary>
        public static ComponentVersionObject GenerateComponentVersionObject(ComponentLogical componentLogical, long cardId)
        {
            // Reading IshType from componentLogical is what keeps the casts in the other overload
            // from failing; a null componentLogical throws NullReferenceException here.
            ComponentVersion version = GenerateComponentVersion(cardId, componentLogical.IshType);
            return GenerateComponentVersionObject(componentLogical, version);
        }
        /// <summary>
        /// Generates the correct ComponentVersionObject object for the provided ISHType.
        /// </summary>
        public static ComponentVersionObject GenerateComponentVersionObject(ComponentLogical componentLogical, ComponentVersion componentVersion)
        {
            // The type comes only from componentLogical; componentVersion is not checked before
            // its cast.
            ISHType ishType = componentLogical.IshType;
            switch (ishType)
            {
                case ISHType.ISHModule:
                    // Both casts are hard casts. If componentVersion is an IllustrationVersion
                    // while componentLogical is a ModuleLogical, this line throws
                    // InvalidCastException rather than falling to the default.
                    return new ComponentObjects.Module.ModuleVersionObject((ComponentObjects.Module.ModuleLogical)componentLogical, (ComponentObjects.Module.ModuleVersion)componentVersion);
                case ISHType.ISHIllustration:
                    return new ComponentObjects.Illustration.IllustrationVersionObject((ComponentObjects.Illustration.IllustrationLogical)componentLogical, (ComponentObjects.Illustration.IllustrationVersion)componentVersion);
                case ISHType.ISHMasterDoc:
                    return new ComponentObjects.Master.MasterDocVersionObject((ComponentObjects.Master.MasterDocLogical)componentLogical, (ComponentObjects.Master.MasterDocVersion)componentVersion);
                case ISHType.ISHLibrary:
                    return new ComponentObjects.Library.LibraryVersionObject((ComponentObjects.Library.LibraryLogical)componentLogical, (ComponentObjects.Library.LibraryVersion)componentVersion);
                case ISHType.ISHTemplate:
                    return new ComponentObjects.Template.TemplateVersionObject((ComponentObjects.Template.TemplateLogical)componentLogical, (ComponentObjects.Template.TemplateVersion)componentVersion);
                case ISHType.ISHReusedObj:
                    return new ComponentObjects.ReusableObject.ReusableObjectVersionObject((ComponentObjects.ReusableObject.ReusableObjectLogical)componentLogical, (ComponentObjects.ReusableObject.ReusableObjectVersion)componentVersion);
                default:
                    throw new NotImplementedException($"No specific ComponentVersionObject is available for ISHType '{ishType.ToString()}'");
            }
        }
        /// <summary>
        /// Mirrors the version-object overload one layer up: the language is generated from the
        /// version object's own IshType and the card id, then handed to the composing overload.
        /// </summary>
        public static ComponentObject GenerateComponentObject(ComponentVersionObject componentVersionObject, long cardId)
        {
            ComponentLanguage language = GenerateComponentLanguage(cardId, componentVersionObject.IshType);
            return GenerateComponentObject(componentVersionObject, language);
        }

        /// <summary>
        /// Generates the correct ComponentObject object for the provided ISHType.
        /// </summary>
        public static ComponentObject GenerateComponentObject(ComponentVersionObject componentVersionObject, ComponentLanguage componentLanguage)
        {
            // The type is taken from componentVersionObject alone, so componentLanguage must be
            // the language class of that same type or the cast on its case throws.
            ISHType ishType = componentVersionObject.IshType;
            switch (ishType)
            {
                case ISHType.ISHModule:
                    return new ComponentObjects.Module.ModuleObject((ComponentObjects.Module.ModuleVersionObject)componentVersionObject, (ComponentObjects.Module.ModuleLanguage)componentLanguage);
                case ISHType.ISHIllustration:
                    return new ComponentObjects.Illustration.IllustrationObject((ComponentObjects.Illustration.IllustrationVersionObject)componentVersionObject, (ComponentObjects.Illustration.IllustrationLanguage)componentLanguage);
                case ISHType.ISHMasterDoc:
                    return new ComponentObjects.Master.MasterDocObject((ComponentObjects.Master.MasterDocVersionObject)componentVersionObject, (ComponentObjects.Master.MasterDocLanguage)componentLanguage);
                case ISHType.ISHLibrary:
                    return new ComponentObjects.Library.LibraryObject((ComponentObjects.Library.LibraryVersionObject)componentVersionObject, (ComponentObjects.Library.LibraryLanguage)componentLanguage);
                case ISHType.ISHTemplate:
                    return new ComponentObjects.Template.TemplateObject((ComponentObjects.Template.TemplateVersionObject)componentVersionObject, (ComponentObjects.Template.TemplateLanguage)componentLanguage);
                case ISHType.ISHReusedObj:
                    return new ComponentObjects.ReusableObject.ReusableObjectObject((ComponentObjects.ReusableObject.ReusableObjectVersionObject)componentVersionObject, (ComponentObjects.ReusableObject.ReusableObjectLanguage)componentLanguage);
                default:
                    throw new NotImplementedException($"No specific ComponentVersionObject is available for ISHType '{ishType.ToString()}'");
            }
        }

        /// <summary>
        /// Generates the correct ComponentRevisionObject object for the provided ISHType.
        /// </summary>
        public static ComponentRevisionObject GenerateComponentRevisionObject(ComponentObject componentObject, Revision revision)
        {
            // Revision is not type-specific, so only componentObject is cast; its IshType picks
            // the concrete revision class, and it must be the matching object class.
            ISHType ishType = componentObject.IshType;
            switch (ishType)
            {
                case ISHType.ISHModule:
                    return new ComponentObjects.Module.ModuleRevisionObject((ComponentObjects.Module.ModuleObject)componentObject, revision);
                case ISHType.ISHIllustration:
                    return new ComponentObjects.Illustration.IllustrationRevisionObject((ComponentObjects.Illustration.IllustrationObject)componentObject, revision);
                case ISHType.ISHMasterDoc:
                    return new ComponentObjects.Master.MasterDocRevisionObject((ComponentObjects.Master.MasterDocObject)componentObject, revision);
                case ISHType.ISHLibrary:
                    return new ComponentObjects.Library.LibraryRevisionObject((ComponentObjects.Library.LibraryObject)componentObject, revision);
                case ISHType.ISHTemplate:
                    return new ComponentObjects.Template.TemplateRevisionObject((ComponentObjects.Template.TemplateObject)componentObject, revision);
                case ISHType.ISHReusedObj:
                    return new ComponentObjects.ReusableObject.ReusableObjectRevisionObject((ComponentObjects.ReusableObject.ReusableObjectObject)componentObject, revision);
                default:
                    throw new NotImplementedException($"No specific ComponentRevisionObject is available for ISHType '{ishType.ToString()}'");
            }
        }
    }
}
