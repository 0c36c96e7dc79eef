using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// Maps ISH card which has level 3 and have "DOC-LANGUAGE" field.
    /// </summary>
    public class LanguageCard : LevelCard
    {
        /// <summary>
        /// LanguageCard constructor which opens a level 3 card in the information set.
        /// </summary>
        /// <param name="cardId">to load from information set.</param>
        /// <param name="ishType">expected card type</param>
        public LanguageCard(long cardId, ISHType ishType)
            : base(cardId, ishType, ISHLevel.Language)
        {
        }

        /// <summary>
        /// LanguageCard constructor which opens a level 3 card in the information set.
        /// </summary>
        /// <param name="cardId">to load from information set.</param>
        /// <param name="ishType">expected card type</param>
        /// <param name="configuration">custom configuration to resolve this card</param>
        public LanguageCard(long cardId, ISHType ishType, Configuration.Interfaces.IProjectConfiguration configuration)
            : base(cardId, ishType, ISHLevel.Language, configuration)
        {
        }

        /// <summary>
        /// LanguageCard constructor.
        /// </summary>
        /// <param name="ishType">required ISHType</param>
        /// <param name="language">required language</param>
        /// <param name="sourceLanguage">source language</param>
        /// <param name="resolution">target resolution</param>
        /// <remarks>Language is required but resolution and source language are optional</remarks>
        public LanguageCard(ISHType ishType, LOVValues language, LOVValue sourceLanguage, LOVValue resolution)
            : base(new ElementName("LanguageCard").ToString(), ishType, ISHLevel.Language)
        {
            // At least one language value is required; resolution and source language are optional
            // and left unset when null.
            if (language.Count == 0)
            {
                throw new LanguageIsMandatoryException();
            }

            var factory = new FieldValueFactory();
            this.SetFieldValue(factory.CreateFieldValue("DOC-LANGUAGE", language, this));
            // The NAME field takes the generated element name of this card.
            this.SetFieldValue(factory.CreateFieldValue("NAME", this.Element, this));
            if (null != sourceLanguage)
            {
                this.SetFieldValue(factory.CreateFieldValue("FSOURCELANGUAGE", sourceLanguage, this));
            }
            if (null != resolution)
            {
                this.SetFieldValue(factory.CreateFieldValue("FRESOLUTION", resolution, this));
            }
        }

        /// <summary>
        /// Gets the document language fields value.
        /// </summary>
        /// <value>
        /// The document language fields value.
        /// </value>
        public MultiLOVFieldValue DocumentLanguageFieldValue
        {
            get
            {
                // The cast assumes the field was created as a multi-LOV value; any other type
                // throws InvalidCastException.
                return (MultiLOVFieldValue)FieldValues["DOC-LANGUAGE"];
            }
        }

        /// <summary>
        /// Gets the document language value.
        /// </summary>
        /// <value>
        /// The document language.
        /// </value>
        public string DocumentLanguage
        {
            get             
            { 
                return this.DocumentLanguageFieldValue.ToString(); 
            }
        }

        /// <summary>
        /// Gets the resolution fields value.
        /// </summary>
        /// <value>
        /// The resolution fields value.
        /// </value>
        public virtual LOVFieldValue ResolutionFieldValue
        {
            get
            {
                // The cast assumes FRESOLUTION is an LOV value; cards created without a resolution
                // never set this field here.
                return (LOVFieldValue)this.FieldValues["FRESOLUTION"];
            }
        }

        /// <summary>
        /// Gets the resolution value.
        /// </summary>
        /// <value>
        /// The resolution.
        /// </value>
        public virtual string Resolution
        {
            get
            {
                return this.ResolutionFieldValue.ToString();
            }
        }

        /// <summary>
        /// Gets the revision with edit right on language version.
        /// </summary>
        /// <value>
        /// The current revision. Null if not been checked out.
        /// </value>
        public CardValue CurrentRevision
        {
            get
            {
                CardValue revision = null;
                FieldValue @field;
                // Null is returned both when the ED field is missing and when it is empty.
                if (this.FieldValues.TryGetValue("ED", out @field))    // TryGetValue will also load ED fieldvalue
                {
                    if (!@field.IsEmpty())
                    {
                        revision = ((CardFieldValue)@field).Value;
                    }
                }
                return revision;
            }
        }

        /// <summary>
        /// Determines whether this instance is read only because of not having a write access on its user group.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </returns>
        public override bool ReadOnly()
        {
            // Write access is judged only on the user group field; without write access there the
            // card counts as read-only.
            MultiCardFieldValue userGroup = (MultiCardFieldValue)this.FieldValues["FUSERGROUP"];
            return !Authorization.Current.HasWriteAccessOn(userGroup);
        }
    }
}
