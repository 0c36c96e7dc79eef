/*
 * Wraps the internal taxonomy configuration XML as an XmlConfiguration with expected version "1.0"
 * and the taxonomies schema resource. Create builds an instance from a field value and validates
 * it at once, while Get reads it from the configuration card and asks the populator to fill the
 * "FISHTAXONOMYCONFG" field first when the card lacks it. Validation runs the base checks and
 * then, only if the configuration is not already marked validated, rejects XML where two
 * conceptScheme elements share an id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.Settings.Base;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.Settings.InternalTaxonomy
{
    public sealed class InternalTaxonomyConfiguration : XmlConfiguration
    {
        #region Constants
        ///<summary>The expected version of the configuration xml</summary>
        public const string ExpectedVersion = "1.0";
        #endregion

        #region Constructors
        ///<summary>Constructor </summary>
        public InternalTaxonomyConfiguration(FieldValue fieldValue, IProjectConfiguration configuration) : base(ConfigurationType.IshTaxonomiesConfiguration, fieldValue, ExpectedVersion, configuration) { }
        #endregion

        #region External Configuration Implementation
        ///<inheritdoc />
        public override bool IsUsed(LovValue lovValue)
        {
            // Always false: no list-of-values value counts as used by this configuration, and the
            // add, set and remove hooks below leave the XML unchanged.
            return false;
        }

        ///<inheritdoc />
        public override void AddValue(LovValue lovValue)
        {
        }

        ///<inheritdoc />
        public override void SetValue(LovValue lovValue)
        {
        }

        ///<inheritdoc />
        public override void RemoveValue(LovValue lovValue)
        {
        }

        /// <summary>
        /// Validate the specified configuration
        /// </summary>
        /// <exception cref="XMLParseErrorException">When the validation indicates an error</exception>
        public override void Validate()
        {
            base.Validate();
            // When the base already marks the configuration as validated, the duplicate-id scan is
            // skipped.
            if (Validated)
                return;

            // Only the first repeated id is reported; for ids A, B, A, B the scan stops at the
            // second A and the message names "A".
            if(TryGetDuplicateConceptSchemeId(Xml, out string duplicateKeySequence))
                throw new XMLParseErrorException("Internal Taxonomy Configuration XML", $"There is a duplicate key sequence '{duplicateKeySequence}'. Concept scheme IDs must be unique.");
        }
        #endregion

        #region Protected methods
        ///<summary>Retrieve the XML schema for the InternalTaxonomyConfiguration</summary>
        protected override string GetSchema()
        {
            return Resources.Schema_IshTaxonomiesConfiguration;
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Method for creating and validating an internal taxonomy configuration
        /// </summary>
        public static InternalTaxonomyConfiguration Create(FieldValue fieldValue, IProjectConfiguration configuration = null)
        {
            InternalTaxonomyConfiguration configurationObject = new InternalTaxonomyConfiguration(fieldValue, configuration);
            // Validate can throw XMLParseErrorException, so Create returns no instance when a
            // check fails.
            configurationObject.Validate();
            return configurationObject;
        }

        /// <summary>
        /// Method for getting and instantiating an internal taxonomy configuration from Ish DB
        /// </summary>
        public static InternalTaxonomyConfiguration Get()
        {
            ConfigurationCard configurationCard = ConfigurationCard.Get(out InformationSet information);

            // When the card already holds this field, its configuration is returned without
            // calling the populator.
            if (configurationCard.FieldValues.ContainsKey("FISHTAXONOMYCONFG"))
                return configurationCard.InternalTaxonomyConfiguration;

            FieldSet configurationPopulateFields = new FieldSet();
            // Fill gets the information set that came back with the card and is asked for just
            // this one field of the configuration card type.
            configurationPopulateFields.Add(CardTypeElement.CTCONFIGURATION, "FISHTAXONOMYCONFG");
            PopulatorService populator = new PopulatorService();
            populator.Fill(information, configurationPopulateFields);

            return configurationCard.InternalTaxonomyConfiguration;
        }

        private static bool TryGetDuplicateConceptSchemeId(XContainer xmlDoc, out string duplicate)
        {
            // An out parameter must be set before every return, so it is assigned before the scan
            // starts.
            duplicate = string.Empty;

            var keys = new HashSet<string>();
            // Descendants searches every depth of the document; conceptScheme elements without an
            // id attribute add nothing, and the default string comparer of the HashSet makes "a"
            // and "A" distinct ids.
            var ids = xmlDoc.Descendants("conceptScheme").Attributes("id").Select(attr => attr.Value);
            foreach (var id in ids)
            {
                // HashSet.Add returns false for a value already present, so one pass finds the
                // first repeat.
                if (!keys.Add(id))
                {
                    duplicate = id;
                    return true;
                }
            }
            // With no conceptScheme ids, or all of them distinct, the result is false and
            // duplicate stays empty.
            return false;
        }

        #endregion
        
    }
}
