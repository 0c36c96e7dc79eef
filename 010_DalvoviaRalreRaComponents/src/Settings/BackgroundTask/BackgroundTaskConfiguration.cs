/*
 * Wraps the stored background-task configuration XML, validates it and loads it from the
 * configuration card. Construction runs the shared base parsing first: new text gets a schema
 * check, and stored text with a different version may be transformed. It then builds a
 * BackgroundTaskXmlConfiguration from the resulting text. Create follows construction with
 * Validate, which checks the handler definitions, requires unique service roles and requires each
 * service to reference only defined handlers. Get reads the field from the card and, when the
 * loaded XML no longer matches its original text, writes it back inside a transaction.
 * List-of-values edits are ignored, but IsUsed reports event types that have a handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using System.Xml.Linq;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.Settings.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Factories;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Core.Services.Depositor;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.Settings.BackgroundTask
{
    public class BackgroundTaskConfiguration : XmlConfiguration
    {
        /// <summary>
        /// Version the XML must carry; base Validate compares the root version attribute with it,
        /// and the base constructor offers stored XML with another version to the transform.
        /// </summary>
        public const string ExpectedVersion = "3.0";

        public BackgroundTaskXmlConfiguration XmlConfiguration { get; }

        private BackgroundTaskConfiguration(Core.FieldValueObjects.Base.FieldValue fieldValue,
            IProjectConfiguration configuration,
            IXmlConfigurationTransform xmlConfigurationTransform)
            : base(ConfigurationType.IshBackgroundTaskConfiguration,
                fieldValue, ExpectedVersion,
                configuration,
                xmlConfigurationTransform)
        {
            // Built from base.ToString(), the serialized document after any version transform the
            // base constructor applied, so the handler and service views reflect the transformed
            // XML.
            XmlConfiguration = new BackgroundTaskXmlConfiguration(base.ToString());
        }

        public override bool IsUsed(LovValue lovValue)
        {
            // A LOV value counts as used only when it belongs to the event-type list named by the
            // handler definitions and its Value is a handler definition key; a value from another
            // list is never reported, even if its text matches a handler name.
            return lovValue.LovId == XmlConfiguration.HandlerDefinitions.EventTypeLOVDefinition.Id &&
                   XmlConfiguration.HandlerDefinitions.ContainsKey(lovValue.Value);
        }

        /// <summary>
        /// Left empty: adding, renaming or removing LOV values does not edit this configuration.
        /// </summary>
        public override void AddValue(LovValue lovValue)
        {
        }

        public override void SetValue(LovValue lovValue)
        {
        }

        public override void RemoveValue(LovValue lovValue)
        {
        }

        public override void Validate()
        {
            // The base check runs first: it fills in a missing version or throws on a mismatch,
            // and does nothing for stored values.
            base.Validate();

            // Validated is true when the field value had an original value, so stored
            // configurations skip the detailed checks below.
            if (Validated)
            {
                return;
            }

            XmlConfiguration.HandlerDefinitions.Validate();
            ValidateServiceRolesAreUnique();

            foreach (XElement serviceDefinitionXElement in XmlConfiguration.ServiceDefinitions)
            {
                // Each service element is wrapped afresh; its handler references are checked
                // against this configuration's handler definitions before the service checks its
                // own content.
                ServiceDefinition serviceDefinition = new ServiceDefinition(serviceDefinitionXElement);
                ValidateHandlerReferences(serviceDefinition);
                serviceDefinition.Validate();
            }
        }

        protected override string GetSchema()
        {
            return Resources.Schema_IshBackgroundTaskConfiguration;
        }

        #region Validation

        /// <summary>
        /// Validate uniquness of the Service Role values among the services in an BackgroundTask configuration.
        /// </summary>
        /// <exception cref="XMLParseErrorException">the service roles are not unique</exception>
        private void ValidateServiceRolesAreUnique()
        {
            var serviceRoles = new HashSet<string>();
            foreach (XElement serviceDefinitionXElement in XmlConfiguration.ServiceDefinitions)
            {
                // A service without a role attribute yields null, which HashSet accepts, so two
                // role-less services also fail as duplicates, with an empty role in the message.
                string role = serviceDefinitionXElement.Attribute("role")?.Value;
                if (serviceRoles.Contains(role))
                {
                    // Throws on the second occurrence; for example, roles A, B, A fail when the
                    // third service is reached.
                    throw new XMLParseErrorException("BackgroundTask Configuration XML", $"Duplicate service roles '{role}'");
                }

                serviceRoles.Add(role);
            }
        }

        /// <summary>
        /// Validate if the given service refers to handlers that are defined in the current BackgroundTask configuration.
        /// </summary>
        /// <param name="serviceDefinition"></param>
        /// <exception cref="XMLParseErrorException">the given service refers to handlers that are not defined in the current BackgroundTask configuration</exception>
        private void ValidateHandlerReferences(ServiceDefinition serviceDefinition)
        {
            var serviceRole = serviceDefinition.Role;
            var handlerRefs = new HashSet<string>();
            // The first pass rejects a handler referenced twice within the same service; the same
            // handler may still appear in different services because the set is built per call.
            foreach (XElement handlerReference in serviceDefinition.GetAllHandlerReferences())
            {
                string handlerRef = handlerReference.Attribute("ref")?.Value;
                if (handlerRefs.Contains(handlerRef))
                {
                    throw new XMLParseErrorException("BackgroundTask Configuration XML", $"Duplicate handler reference '{handlerRef}' in service role '{serviceRole}'");
                }

                handlerRefs.Add(handlerRef);
            }
            // Existence is checked only after duplicates are ruled out, so a service that
            // references an undefined handler twice reports the duplicate, not the missing
            // definition.
            foreach (string handlerRef in handlerRefs)
            {
                if (!XmlConfiguration.HandlerDefinitions.ContainsKey(handlerRef))
                {
                    throw new XMLParseErrorException("BackgroundTask Configuration XML", $"Missing handler definition '{handlerRef}' which is used in service role '{serviceRole}'");
                }
            }
        }

        #endregion

        #region Factory methods

        /// <summary>
        /// The configuration and transform default to null; the base then uses
        /// ProjectConfiguration.Current and skips version transforms. Validate runs immediately, so
        /// Create either returns a checked object or throws.
        /// </summary>
        public static BackgroundTaskConfiguration Create(FieldValue fieldValue,
            IProjectConfiguration configuration = null, IXmlConfigurationTransform xmlConfigTransform = null)
        {
            var result = new BackgroundTaskConfiguration(fieldValue, configuration, xmlConfigTransform);
            result.Validate();

            return result;
        }

        public static BackgroundTaskConfiguration Get()
        {
            // informationSet is the information set behind the configuration card; the later fills
            // and the flush all work on it.
            ConfigurationCard configCard = ConfigurationCard.Get(out var informationSet);

            FieldSet fieldSet = new FieldSet();
            CardTypes cardTypes = ConfigurationCard.GetCardTypes();
            PopulatorService populatorService = new PopulatorService();

            fieldSet.Add(cardTypes, "FISHBACKGROUNDTASKCONFIG", true);
            // Populates the background-task field into the card's information set before the
            // configuration is read from the card.
            populatorService.Fill(informationSet, fieldSet);
            // IsUpdated is false when the serialized XML equals the stored text, meaning no
            // transform or version fill-in changed it; in that case nothing is written.
            if (!configCard.BackgroundTaskConfiguration.IsUpdated())
                    {
                return configCard.BackgroundTaskConfiguration;
            }
            // The write-back runs in a required transaction scope; if an exception escapes before
            // Complete, disposing the scope rolls the transaction back.
            using (TransactionScope scope = TransactionScopeFactory.Create(TransactionScopeOption.Required))
            {
                // The information set is locked and MODIFIED-ON is read within the scope, before
                // the configuration is assigned and flushed.
                informationSet.Lock();
                fieldSet.Add(cardTypes, "MODIFIED-ON", true);
                populatorService.Fill(informationSet, fieldSet);
                // Assigns the possibly transformed configuration back to the card, so the flush
                // stores its current text.
                configCard.SetBackgroundTaskConfiguration(configCard.BackgroundTaskConfiguration);
                new DepositorService().Flush(informationSet);
                scope.Complete();
            }

            return configCard.BackgroundTaskConfiguration;
        }

        #endregion
    }
}
