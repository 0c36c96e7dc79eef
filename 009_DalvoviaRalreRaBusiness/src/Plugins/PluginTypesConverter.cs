/*
 * Converts enum values between the business-side types and the plugin SDK types given to plugins,
 * with one method per direction for object type, level and value type, plus a copy of an EDT into
 * an SDK EdtDefinition. Each switch maps a member to the member of the same name on the other side
 * and throws RalreRaInvalidOperationException for anything it does not list. The level and
 * value-type pairs list the same members both ways, so a round trip gives back the input. The
 * SDK-to-business type method lists fewer members than the business-to-SDK one.
 */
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
    /// A static class with no fields, so calls share no state and can run in any order.
    /// </summary>
    public static class PluginTypesConverter
    {
        /// <summary>
        /// ISHFolder maps into the SDK type, and the reverse method below maps it back.
        /// </summary>
        public static IshType ConvertIshType(ISHType ishType)
        {
            // ReSharper disable once SwitchStatementMissingSomeCases
            switch (ishType)
            {
                // Thirteen types are mapped, each to the SDK member of the same name; for example
                // ISHType.ISHModule becomes IshType.ISHModule.
                case ISHType.ISHLibrary:
                    return IshType.ISHLibrary;
                case ISHType.ISHModule:
                    return IshType.ISHModule;
                case ISHType.ISHIllustration:
                    return IshType.ISHIllustration;
                case ISHType.ISHMasterDoc:
                    return IshType.ISHMasterDoc;
                case ISHType.ISHUser:
                    return IshType.ISHUser;
                case ISHType.ISHXEP:
                    return IshType.ISHXEP;
                case ISHType.ISHFolder:
                    return IshType.ISHFolder;
                case ISHType.ISHTemplate:
                    return IshType.ISHTemplate;
                case ISHType.ISHProject:
                    return IshType.ISHProject;
                case ISHType.ISHExternalPub:
                    return IshType.ISHExternalPub;
                case ISHType.ISHPublication:
                    return IshType.ISHPublication;
                case ISHType.ISHAnnotation:
                    return IshType.ISHAnnotation;
                case ISHType.ISHBaseline:
                    return IshType.ISHBaseline;
                // Any other value, including an integer cast to the enum, throws with that value
                // in the message.
                default:
                    throw new RalreRaInvalidOperationException($"IshType '{ishType}' is not supported.");
            }
        }

        /// <summary>
        /// IshType.ISHFolder is handled here as well, so a round trip through both methods works for
        /// folders.
        /// </summary>
        public static ISHType ConvertIshType(IshType ishType)
        {
            // Ten SDK types map back; ISHPublication, ISHAnnotation and ISHBaseline reach the
            // default case, so converting ISHType.ISHPublication forward and then back throws.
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
                case IshType.ISHUser:
                    return Configuration.ISHType.ISHUser;
                case IshType.ISHXEP:
                    return ISHType.ISHXEP;
                case IshType.ISHFolder:
                    return ISHType.ISHFolder;
                case IshType.ISHTemplate:
                    return ISHType.ISHTemplate;
                case IshType.ISHProject:
                    return Configuration.ISHType.ISHProject;
                case IshType.ISHExternalPub:
                    return ISHType.ISHExternalPub;
                // Unlisted SDK types throw the same exception type as the forward method.
                default:
                    throw new RalreRaInvalidOperationException($"IshType '{ishType}' is not supported.");
            }
        }

        /// <summary>
        /// Ten levels are mapped, the same ten as the reverse method, so for example ISHLevel.Reply
        /// comes back as ISHLevel.Reply after both calls.
        /// </summary>
        public static IshLevel ConvertIshLevel(ISHLevel ishLevel)
        {
            // ReSharper disable once SwitchStatementMissingSomeCases
            switch (ishLevel)
            {
                case ISHLevel.Application:
                    return IshLevel.Application;
                case ISHLevel.Logical:
                    return IshLevel.Logical;
                case ISHLevel.Version:
                    return IshLevel.Version;
                case ISHLevel.Language:
                    return IshLevel.Language;
                case ISHLevel.ManualError:
                    return IshLevel.ManualError;
                case ISHLevel.Validation:
                    return IshLevel.Validation;
                case ISHLevel.Project:
                    return IshLevel.Project;
                case ISHLevel.None:
                    return IshLevel.None;
                case ISHLevel.Annotation:
                    return IshLevel.Annotation;
                case ISHLevel.Reply:
                    return IshLevel.Reply;
                // A level outside the ten throws rather than falling back to None.
                default:
                    throw new RalreRaInvalidOperationException($"ISHLevel '{ishLevel}' is not supported.");
            }
        }

        /// <summary>
        /// The inverse of the method above, member for member.
        /// </summary>
        public static ISHLevel ConvertIshLevel(IshLevel ishLevel)
        {
            switch (ishLevel)
            {
                case IshLevel.Application:
                    return ISHLevel.Application;
                case IshLevel.Logical:
                    return ISHLevel.Logical;
                case IshLevel.Version:
                    return ISHLevel.Version;
                case IshLevel.Language:
                    return ISHLevel.Language;
                case IshLevel.ManualError:
                    return ISHLevel.ManualError;
                case IshLevel.Validation:
                    return ISHLevel.Validation;
                case IshLevel.Project:
                    return ISHLevel.Project;
                case IshLevel.None:
                    return ISHLevel.None;
                case IshLevel.Annotation:
                    return ISHLevel.Annotation;
                case IshLevel.Reply:
                    return ISHLevel.Reply;
                default:
                    throw new RalreRaInvalidOperationException($"ISHLevel '{ishLevel}' is not supported.");
            }
        }

        /// <summary>
        /// Five value types are mapped one to one; the member names are copied exactly, including
        /// the lower-case element and value.
        /// </summary>
        public static IshValueType ConvertIshValueType(Configuration.IshValueType ishValueType)
        {
            // ReSharper disable once SwitchStatementMissingSomeCases
            switch (ishValueType)
            {
                case Configuration.IshValueType.element:
                    return IshValueType.element;
                case Configuration.IshValueType.Text:
                    return IshValueType.Text;
                case Configuration.IshValueType.value:
                    return IshValueType.value;
                case Configuration.IshValueType.Expression:
                    return IshValueType.Expression;
                case Configuration.IshValueType.FloatingValue:
                    return IshValueType.FloatingValue;
                // Unlisted value types throw with the value in the message.
                default:
                    throw new RalreRaInvalidOperationException($"IshValueType '{ishValueType}' is not supported.");
            }
        }

        /// <summary>
        /// The inverse of the method above, with the same five members.
        /// </summary>
        public static Configuration.IshValueType ConvertIshValueType(IshValueType ishValueType)
        {
            switch (ishValueType)
            {
                case IshValueType.element:
                    return Configuration.IshValueType.element;
                case IshValueType.Text:
                    return Configuration.IshValueType.Text;
                case IshValueType.value:
                    return Configuration.IshValueType.value;
                case IshValueType.Expression:
                    return Configuration.IshValueType.Expression;
                case IshValueType.FloatingValue:
                    return Configuration.IshValueType.FloatingValue;
                default:
                    throw new RalreRaInvalidOperationException($"IshValueType '{ishValueType}' is not supported.");
            }
        }

        /// <summary>
        /// Builds a new EdtDefinition on each call and copies only Element, MimeType and
        /// FileExtension from the EDT.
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
