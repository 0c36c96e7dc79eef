using System;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.Common.Exceptions;
using IshValueType = Dalvovia.RalreRa.Plugins.SDK.IshValueType;

namespace Dalvovia.RalreRa.Business.Plugins
{
    using EDT = Dalvovia.RalreRa.Components.EDT;
    /// <summary>
    /// Converts in both directions between configuration enums and plugin SDK enums; any value not
    /// listed throws rather than mapping to a default.
    /// </summary>
    public static class PluginTypesConverter
    {
        /// <summary>
        /// Only the types that the SDK knows are mapped; any other type throws.
        /// </summary>
        public static IshType ConvertIshType(ISHType ishType)
        {
            // ReSharper disable once SwitchStatementMissingSomeCases
            switch (ishType)
            {
                case ISHType.ISHLibrary:
                    return IshType.ISHLibrary;
                case ISHType.ISHModule:
                    return IshType.ISHModule;
                case ISHType.ISHIllustration:
                    return IshType.ISHIllustration;
                case ISHType.ISHMasterDoc:
                    return IshType.ISHMasterDoc;
                case ISHType.ISHTemplate:
                    return IshType.ISHTemplate;
                case ISHType.ISHProject:
                    return IshType.ISHProject;
                case ISHType.ISHPublication:
                    return IshType.ISHPublication;
                case ISHType.ISHAnnotation:
                    return IshType.ISHAnnotation;
                case ISHType.ISHBaseline:
                    return IshType.ISHBaseline;
                default:
                    throw new RalreRaInvalidOperationException($"IshType '{ishType}' is not supported.");
            }
        }

        /// <summary>
        /// Maps the SDK types back; any other type throws.
        /// </summary>
        public static ISHType ConvertIshType(IshType ishType)
        {
            switch (ishType)
            {
                case IshType.ISHLibrary:
                    return ISHType.ISHLibrary;
                case IshType.ISHModule:
                    return ISHType.ISHModule;
                case IshType.ISHIllustration:
                    return ISHType.ISHIllustration;
                case IshType.ISHMasterDoc:
                    return ISHType.ISHMasterDoc;
                case IshType.ISHTemplate:
                    return ISHType.ISHTemplate;
                case IshType.ISHProject:
                    return Configuration.ISHType.ISHProject;
                case IshType.ISHPublication:
                    return ISHType.ISHPublication;
                case IshType.ISHAnnotation:
                    return ISHType.ISHAnnotation;
                case IshType.ISHBaseline:
                    return ISHType.ISHBaseline;
                default:
                    throw new RalreRaInvalidOperationException($"IshType '{ishType}' is not supported.");
            }
        }

        /// <summary>
        /// Every SDK level maps; any other configuration level throws.
        /// </summary>
        public static IshLevel ConvertIshLevel(ISHLevel ishLevel)
        {
            // ReSharper disable once SwitchStatementMissingSomeCases
            switch (ishLevel)
            {
                case ISHLevel.None:
                    return IshLevel.None;
                case ISHLevel.Logical:
                    return IshLevel.Logical;
                case ISHLevel.Version:
                    return IshLevel.Version;
                case ISHLevel.Language:
                    return IshLevel.Language;
                case ISHLevel.Project:
                    return IshLevel.Project;
                case ISHLevel.Annotation:
                    return IshLevel.Annotation;
                case ISHLevel.Reply:
                    return IshLevel.Reply;
                default:
                    throw new RalreRaInvalidOperationException($"ISHLevel '{ishLevel}' is not supported.");
            }
        }

        public static ISHLevel ConvertIshLevel(IshLevel ishLevel)
        {
            switch (ishLevel)
            {
                case IshLevel.None:
                    return ISHLevel.None;
                case IshLevel.Logical:
                    return ISHLevel.Logical;
                case IshLevel.Version:
                    return ISHLevel.Version;
                case IshLevel.Language:
                    return ISHLevel.Language;
                case IshLevel.Project:
                    return ISHLevel.Project;
                case IshLevel.Annotation:
                    return ISHLevel.Annotation;
                case IshLevel.Reply:
                    return ISHLevel.Reply;
                default:
                    throw new RalreRaInvalidOperationException($"ISHLevel '{ishLevel}' is not supported.");
            }
        }

        /// <summary>
        /// The SDK IshValueType is aliased in the usings, so unqualified names here are SDK values
        /// and Configuration-qualified names are configuration values.
        /// </summary>
        public static IshValueType ConvertIshValueType(Configuration.IshValueType ishValueType)
        {
            // ReSharper disable once SwitchStatementMissingSomeCases
            switch (ishValueType)
            {
                case Configuration.IshValueType.element:
                    return IshValueType.element;
                case Configuration.IshValueType.value:
                    return IshValueType.value;
                default:
                    throw new RalreRaInvalidOperationException($"IshValueType '{ishValueType}' is not supported.");
            }
        }

        public static Configuration.IshValueType ConvertIshValueType(IshValueType ishValueType)
        {
            switch (ishValueType)
            {
                case IshValueType.element:
                    return Configuration.IshValueType.element;
                case IshValueType.value:
                    return Configuration.IshValueType.value;
                default:
                    throw new RalreRaInvalidOperationException($"IshValueType '{ishValueType}' is not supported.");
            }
        }

        /// <summary>
        /// Only Element, MimeType and FileExtension are copied; edt must not be null, because it is
        /// dereferenced without a check.
        /// </summary>
        public static EdtDefinition ConvertEdtDefinition(EDT edt)
        {
            return new EdtDefinition
            {
                Element = edt.Element,
                MimeType = edt.MimeType,
                FileExtension = edt.FileExtension
            };
        }
    }
}
