using System;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components.Settings.Extension;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Business.MetadataBindingObjects.Helpers
{
    using MetadataBinding = Dalvovia.RalreRa.Components.Settings.Extension.MetadataBinding;
    /// <summary>
    /// Helper for common actions on metadata binding handler
    /// </summary>
    internal static class MetadataBindingHelper
    {
        /// <summary>
        /// Logger shared across all calls of this static helper.
        /// </summary>
        private static readonly ILogService Log = LogService.Create();

        /// <summary>
        /// Gets the handler identifier (from the concatenated extension settings) for the field with the given name.
        /// If no <em>MetadataBindings/Binding</em> element with a <em>Field</em> attribute equal to <paramref name="fieldName"/> is defined, <b>false</b> is returned.
        /// </summary>
        /// <param name="fieldName">The name of the field for which the Handler element Id is being sought.</param>
        /// <param name="handler">Returns the value of the handler attribute in the <em>MetadataBindings/Binding</em> element with a <em>Field</em> attribute equal to <paramref name="fieldName"/>.</param>
        /// <returns><b>True</b> if the field is found in the metadata bindings, otherwise <b>false</b>.</returns>
        public static bool TryGetHandlerIdForField(string fieldName, out string handler)
        {
            // Set before any return, so the out value is null whenever false is returned.
            handler = null;
            // Fields that are not bound return false before the extension configuration is read.
            if (!Dalvovia.RalreRa.BorderControl.Helpers.MetadataBindingHelper.IsFieldBound(fieldName))
            {
                return false;
            }

            if (ExtensionConfiguration.Get().XmlConfiguration.MetadataBindings.TryGetValue(fieldName, out MetadataBinding metadataBinding))
            {
                // The handler id is the binding's SourceRef, which refers to a Source entry by its
                // id.
                handler = metadataBinding.SourceRef;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates a instance of a metadata binding handler for the handlerid; and initialize the metadata binding handler by HandlerConfiguration
        /// an instance of a metadata binding handler implenting <see cref="IHandler"/>.
        /// </summary>
        /// <param name="handlerId">Unique identifier of the metadata binding handler as defined withing a Source element.</param>
        /// <param name="metadataBindingHandlerFactory">The metadata binding handler factory used to initialize the metadata binding handler.</param>
        public static Lazy<IHandler> CreateAndInitializeHandler(string handlerId, out MetadataBindingHandlerFactory metadataBindingHandlerFactory)
        {
            // retrieve source configuration if exists
            if (!ExtensionConfiguration.Get().XmlConfiguration.Sources.TryGetValue(handlerId, out Source sourceconfiguration))
            {
                // An unknown handler id is a configuration error and is raised as an
                // initialization failure, not returned as null.
                throw new MetadataBindingHandlerInitializationFailureException($"The metadata binding handler configuration with handler Id '{handlerId}' was not found.");
            }

            return CreateAndInitializeHandler(sourceconfiguration, out metadataBindingHandlerFactory);
        }

        /// <summary>
        /// Creates a instance of a metadata binding handler for the metadata binding handler 'source' configuration; and initialize the metadata binding handler.
        /// an instance of a metadata binding handler implenting <see cref="IHandler"/>.
        /// </summary>
        /// <param name="source">The metadata binding handler configuration <see cref="Source"/>.</param>
        /// <param name="metadataBindingHandlerFactory">The metadata binding handler factory used to initialize the metadata binding handler.</param>
        public static Lazy<IHandler> CreateAndInitializeHandler(Source source, out MetadataBindingHandlerFactory metadataBindingHandlerFactory)
        {
            // A new factory is created on each call and handed out so the caller can release the
            // export through the same factory.
            metadataBindingHandlerFactory = new MetadataBindingHandlerFactory();
            Lazy<IHandler> handler = metadataBindingHandlerFactory.TryCreateHandler<IHandler>(source.Handler);

            // TryCreateHandler returns null when no export has that name; this turns that into an
            // exception.
            if (handler == null)
            {
                throw new MetadataBindingHandlerInitializationFailureException($"The metadata binding handler type with name '{source.Handler}' was not found.");
            }

            try
            {
                // initialize the handler
                var handlerConfiguration = new HandlerConfiguration(source.GetInitializeParameters());
                // Reading Value creates the handler here, so a construction failure is caught
                // below together with any failure of Initialize.
                handler.Value.Initialize(handlerConfiguration);
            }
            catch (Exception ex)
            {
                // Every failure, whatever its type, is wrapped so callers only need to catch one
                // exception type; the original is kept as the inner exception.
                throw new MetadataBindingHandlerInitializationFailureException(ex, $"Initializing metadata binding handler '{source.Handler}' failed: {ex.Message}");
            }

            return handler;
        }

        /// <summary>
        /// Same steps as CreateAndInitializeHandler, but it resolves
        /// IMetadataBindingAndTaggingHandler exports through the tagging factory.
        /// </summary>
        public static Lazy<IMetadataBindingAndTaggingHandler> CreateAndInitializeBindingWithTaggingHandler(Source source, out MetadataBindingWithTaggingHandlerFactory metadataBindingHandlerFactory)
        {
            metadataBindingHandlerFactory = new MetadataBindingWithTaggingHandlerFactory();
            Lazy<IMetadataBindingAndTaggingHandler> handler = metadataBindingHandlerFactory.TryCreateHandler<IMetadataBindingAndTaggingHandler>(source.Handler);

            if (handler == null)
            {
                throw new MetadataBindingHandlerInitializationFailureException($"The metadata binding and tagging handler type with name '{source.Handler}' was not found.");
            }

            try
            {
                // initialize the handler
                var handlerConfiguration = new HandlerConfiguration(source.GetInitializeParameters());
                // Creation and initialization failures are wrapped below, just as for plain
                // handlers.
                handler.Value.Initialize(handlerConfiguration);
            }
            catch (Exception ex)
            {
                throw new MetadataBindingHandlerInitializationFailureException(ex, $"Initializing metadata binding handler '{source.Handler}' failed: {ex.Message}");
            }

            return handler;
        }
        
        /// <summary>
        /// Gets the metadata binding properties for the field derived from the parameter "metadataBindings" 
        /// </summary>
        /// <param name="metadataBindings">The metadata bindings causing the metadata value expansion for the field.</param>
        /// <param name="fieldDefinition">The field to check for SmartTagging capabilities</param>
        /// <param name="enableSmartTagging">Configuration setting indicating whether SmartTagging is enabled for the caller.</param>
        /// <param name="ishType">Instancetype on which the field will be present, SmartTagging is only supported for <see cref="ISHType.ISHModule"/></param>
        /// <returns>
        /// The metadata binding properties of the field. <em>AllowOnSmartTagging</em> is <em>false</em> if there are no metadata bindings, the field isn't bound,
        /// SmartTagging is not enabled for the client or the ishType doesn't support SmartTagging.
        /// </returns> 
        internal static MetadataBindingProperties GetMetadataBindingProperties(MetadataBindings metadataBindings, IFieldDefinition fieldDefinition, bool enableSmartTagging, ISHType ishType)
        {
            // A fresh object with AllowOnSmartTagging false and SourceRef null is returned as the
            // default when nothing is bound.
            MetadataBindingProperties metadataBindingProperties = new MetadataBindingProperties();

            // Check collection
            if (metadataBindings == null)
                return metadataBindingProperties;

            // Check the field
            if (!metadataBindings.TryGetValue(fieldDefinition.Element, out MetadataBinding metadataBinding))
                return metadataBindingProperties;

            // The binding's smart-taggable flag is only a precondition: the application setting
            // and the object type must also allow it.
            bool allowOnSmartTagging = metadataBinding.IsSmartTaggable;
            if (allowOnSmartTagging)
            {
                // Check enable smart tagging
                if (!enableSmartTagging)
                {
                    Log.Debug($"The metadata binding for field '{fieldDefinition.Element}' is marked 'issmarttaggable', but smart tagging is not enabled for this application.");
                    allowOnSmartTagging = false;
                }
                // Check instancetype
                else if (ishType != ISHType.ISHModule) // Support only Metatdata Edit scenario
                {
                    // For example, a binding marked smart-taggable on any type other than
                    // ISHModule still comes back with AllowOnSmartTagging false, but with its
                    // SourceRef filled in.
                    Log.Debug($"The metadata binding for field '{fieldDefinition.Element}' is marked 'issmarttaggable', but smart tagging is not supported for type {ishType}.");
                    allowOnSmartTagging = false;
                }
            }
            metadataBindingProperties.AllowOnSmartTagging = allowOnSmartTagging;
            // SourceRef is returned whenever a binding exists, whether or not smart tagging is
            // allowed.
            metadataBindingProperties.SourceRef = metadataBinding.SourceRef;
            return metadataBindingProperties;
        }
    }

    /// <summary>
    /// Wrapping class container for the metadata binding settings for a field
    /// </summary>
    internal class MetadataBindingProperties
    {
        public bool AllowOnSmartTagging { get; set; }
        public string SourceRef { get; set; }
    }
}
