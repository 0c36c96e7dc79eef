namespace Dalvovia.RalreRa.Components
{
    using Dalvovia.RalreRa.Components.Base;
    using Dalvovia.RalreRa.Components.Factories;
    using Dalvovia.RalreRa.Configuration;
    using Dalvovia.RalreRa.Core;
    using Dalvovia.RalreRa.Core.FieldValueObjects;
    using Dalvovia.RalreRa.Core.Management;
    using Dalvovia.RalreRa.Core.Services.Selector;
    using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
    using Dalvovia.Utilities.Common.Exceptions;

    /// <summary>
    /// Output format card: a system card named by its output-format-name LOV value (the card element is
    /// the element of that value) with an ObjectActive flag, the EDT of the output it produces and the
    /// resolutions it publishes.
    /// </summary>
    public class OutputFormat : SystemCard
    {
        /// <summary>
        /// The object name used in messages.
        /// </summary>
        private const string CardName = "outputformat";
        private const string OutputFormatNameField = "FISHOUTPUTFORMATNAME";
        private const string OutputEdtField = "FISHOUTPUTEDT";
        private const string ResolutionsField = "FISHRESOLUTIONS";

        private EDT _edt;

        /// <summary>
        /// FISHOUTPUTFORMATNAME: the name of the output format (DOUTPUTFORMATNAME list).
        /// </summary>
        public LOVFieldValue OutputFormatName
        {
            get { return (LOVFieldValue)this.FieldValues[OutputFormatNameField]; }
        }

        /// <summary>
        /// FISHOUTPUTEDT: the EDT card of the output this format produces.
        /// </summary>
        public CardFieldValue OutputEDType
        {
            get { return (CardFieldValue)this.FieldValues[OutputEdtField]; }
        }

        /// <summary>
        /// FISHRESOLUTIONS: the resolutions published by this output format.
        /// </summary>
        public MultiLOVFieldValue Resolutions
        {
            get { return (MultiLOVFieldValue)this.FieldValues[ResolutionsField]; }
        }

        /// <summary>
        /// The EDT of the output (read once from FISHOUTPUTEDT, which must be filled).
        /// </summary>
        public EDT EDT
        {
            get
            {
                if (_edt == null)
                {
                    _edt = EDT.Get(OutputEDType.Value.Id);
                }
                return _edt;
            }
        }

        /// <summary>
        /// Construct existing output format.
        /// </summary>
        /// <param name="cardId">Card id</param>
        public OutputFormat(long cardId)
            : base(cardId, CardTypeElement.CTOUTPUTFORMAT, OutputFormatNameField, CardTypeDictionary.FieldId.ObjectActive)
        {
        }

        /// <summary>
        /// Create new output format; its element is a new guid, its name the given name.
        /// </summary>
        /// <param name="outputFormatName">Output format name.</param>
        public OutputFormat(string outputFormatName)
            : base(ElementStandard.GenerateGUID(nameof(outputFormatName)), outputFormatName, CardTypeElement.CTOUTPUTFORMAT, OutputFormatNameField, CardTypeDictionary.FieldId.ObjectActive)
        {
        }

        #region Static Methods
        /// <summary>
        /// Get one output format card using its id (element).
        /// </summary>
        /// <param name="outputFormatId">Element external id of the output format</param>
        /// <param name="informationSet">Information set holding the output format</param>
        /// <returns>Component output format</returns>
        public static OutputFormat Get(string outputFormatId, out InformationSet informationSet)
        {
            informationSet = new InformationSet();

            ObjectFilterResultSet cardResultSet;
            OutputFormatSelectorService selector = new OutputFormatSelectorService();

            selector.Filter(out cardResultSet, outputFormatId);
            if (cardResultSet.Count == 0)
            {
                throw new InvalidObjectException(CardName, outputFormatId, CatalogDictionary.Attribute.ExternalRef, outputFormatId);
            }

            OutputFormat outputFormat = new OutputFormat(cardResultSet[0].NoneCardId);
            informationSet.Add(outputFormat);
            informationSet.Validate();

            if (!informationSet.IsValid(outputFormat))
            {
                throw new InvalidObjectException(CardName, outputFormatId, CatalogDictionary.Attribute.ExternalRef, outputFormatId);
            }

            return outputFormat;
        }

        /// <summary>
        /// The card value of the output format with the given name; the card element is the element of
        /// the name's list value.
        /// </summary>
        /// <param name="outputFormatName">The DOUTPUTFORMATNAME list value</param>
        public static CardValue GetCardValue(LOVValue outputFormatName)
        {
            return CardValueManagement.Create(CardTypeElement.CTOUTPUTFORMAT).GetCardValue(outputFormatName.Element);
        }
        #endregion // #Static Methods
    }
}
