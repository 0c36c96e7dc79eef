/*
 * Represents one version of a publication, typed ISHPublication, with typed getters for its
 * baseline, master, resources, languages, resolutions, context, release flag and output
 * references. New language outputs created here are remembered until UpdateRelationFields sets
 * their FANCESTOR to this version's card value. The object name has the form logical id, '=',
 * version number, '=='.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects;

namespace Dalvovia.RalreRa.Components.PublicationObjects
{
    public class PublicationVersion : VersionCard
    {
        /// <summary>
        /// Holds outputs created since the last UpdateRelationFields. The list is cleared after
        /// they have been given their ancestor.
        /// </summary>
        private List<PublicationOutput> _newLanguageCards = new List<PublicationOutput>();

        public PublicationVersion(long cardId) : base(cardId, ISHType.ISHPublication)
        {
        }

        public PublicationVersion(long cardId, IProjectConfiguration configuration) : base(cardId, ISHType.ISHPublication, configuration)
        {
        }

        internal PublicationVersion(IshVersionNumber versionNumber) : base(ISHType.ISHPublication, versionNumber)
        {
            // A new version links to its logical parent through FANCESTOR, so the field is
            // registered as a relation field.
            RelationFields.Add("FANCESTOR");
        }

        internal PublicationLogical Ancestor { get; set; }

        public string BaselineId
        {
            get { return BaselineFieldValue.Value.Element; }
        }

        public CardFieldValue BaselineFieldValue
        {
            get { return (CardFieldValue)FieldValues["FISHBASELINE"]; }
        }

        public CardFieldValue MasterFieldValue
        {
            get { return (CardFieldValue)FieldValues["FISHMASTERREF"]; }
        }

        public MultiCardFieldValue ResourcesFieldValue
        {
            get { return (MultiCardFieldValue)FieldValues["FISHRESOURCES"]; }
        }

        public LOVFieldValue SourceLanguage
        {
            get { return (LOVFieldValue)FieldValues["FISHPUBSOURCELANGUAGES"]; }
        }

        public LOVFieldValue SourceResolution
        {
            get { return (LOVFieldValue)FieldValues["FISHREQUIREDRESOLUTIONS"]; }
        }

        public StringFieldValue Context
        {
            get { return (StringFieldValue)FieldValues["FISHPUBCONTEXT"]; }
        }

        public DateFieldValue ModifiedOn
        {
            get { return (DateFieldValue)FieldValues["FISHMODIFIEDON"]; }
        }

        public bool IsReleased
        {
            // Only the exact, case-sensitive element "TRUE" counts as released.
            get { return ((LOVFieldValue)FieldValues["FISHISRELEASED"]).Value.Element == "TRUE"; }
        }

        public MultiCardFieldValue PublicationOutputReferences
        {
            get { return (MultiCardFieldValue)FieldValues["LNG-VERSION"]; }
        }

        public PublicationOutput CreateNewLanguage(string logicalId, CardValue outputFormat, string languageCombination, LOVValues language)
        {
            var publicationOutput = new PublicationOutput(logicalId, outputFormat, languageCombination, language);
            AppendSubCard("LNG-VERSION", publicationOutput);
            // The output is tracked so its FANCESTOR can be set in UpdateRelationFields, where
            // CardValue is used.
            _newLanguageCards.Add(publicationOutput);
            return publicationOutput;
        }

        public override void UpdateRelationFields()
        {
            if (_newLanguageCards.Count > 0)
            {
                foreach (PublicationOutput publicationOutput in _newLanguageCards)
                {
                    publicationOutput.SetFieldValue(new FieldValueFactory((IProjectConfiguration)null).CreateFieldValue("FANCESTOR", CardValue, (LevelCard)null));
                }
                // Clearing makes sure each output gets its ancestor set only once, even if
                // relation fields are updated again.
                _newLanguageCards.Clear();
            }
            base.UpdateRelationFields();
        }

        protected override string GetObjectName()
        {
            try
            {
                if (Ancestor == null)
                {
                    // Without a logical ancestor the base name is used. Any exception while
                    // building the name also falls back to it.
                    return base.GetObjectName();
                }
                return GetObjectName(Ancestor.Element, Version.ToString());
            }
            catch
            {
                return base.GetObjectName();
            }
        }

        public static string GetObjectName(string logicalId, string versionNumber)
        {
            // Logical id "L1" and version "2" give "L1=2==".
            return logicalId + "=" + versionNumber + "==";
        }
    }
}
