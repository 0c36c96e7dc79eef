using System;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.Utilities.Common.Exceptions;
using NotImplementedException = Dalvovia.Utilities.Common.Exceptions.NotImplementedException;
namespace Dalvovia.RalreRa.Components.Base {
    /// <summary>
    /// The system card is a special card type that simulates an overall card property which also has an additional name property to make runtime card management easier.
    /// </summary>
    public abstract class SystemCard : NoneCard {
        /// <summary>
        /// An empty string means the Active flag has not been read yet. Once read, the value is
        /// cached from the original field value, so later edits to the Active field do not change
        /// IsActive on this instance.
        /// </summary>
        private string _isActive = string.Empty;
        /// <summary>
        /// This is filled lazily by the LovValue getter, or directly by the new-card constructor so
        /// that the freshly flushed value is reused.
        /// </summary>
        private LovValue _lovValue;
        // ========================================================================
        // INFRASTRUCTURE PROPERTIES: Filled upon constructor and available to customer code
        // ========================================================================
        /// <summary>
        /// The LOV list from which you could pick allowed values.
        /// </summary>
        protected LOVDefinition LovDefinition { get; private set; }
        /// <summary>
        /// The FieldDefinition for the Name field
        /// </summary>
        protected IFieldDefinition NameFieldDefinition { get; private set; }
        /// <summary>
        /// The FieldDefinition for the Active field
        /// </summary>
        protected IFieldDefinition ActiveFieldDefinition { get; private set; }

        // ========================================================================
        // DATA PROPERTIES: Filled after parent constructor base() and filled after custom code into Values{} dictionary
        // ========================================================================

        /// <summary>
        /// The Name LOV field
        /// </summary>
        public LOVFieldValue LovFieldValue { get { return (LOVFieldValue)FieldValues[NameFieldDefinition.Element]; } }

        /// <summary>
        /// By lazy initialization filled out with LovValue
        /// </summary>
        public LovValue LovValue {
            // The value is generated on first access from the card's Element and then cached, so
            // every later access returns the same LovValue instance.
            get {
                if (_lovValue != null) return _lovValue;
                _lovValue = LovValueFactory.GenerateLovValue(LovDefinition, Element, true);
                return _lovValue;
            }
        }
        /// <summary>
        /// The Name field of the card
        /// </summary>
        public string Name {
            get { return LovValue.Value; }
        }
        /// <summary>
        /// The IsActive property to easily verify if this card is marked as Active.
        /// </summary>
        /// <example>
        /// ERS: SystemCard with Active true for the "MyERS" name means user can assign this extended reuse structure to his reuse scenario.
        /// </example>
        public bool IsActive {
            // Only the exact element "TRUE" counts as active. Any other element, such as "FALSE"
            // or a different casing, yields false.
            get {
                if (_isActive == string.Empty) {
                    LOVFieldValue activeFieldValue = (LOVFieldValue)FieldValues[ActiveFieldDefinition.Element];
                    _isActive = activeFieldValue.OriginalValue.Element;
                }
                return _isActive=="TRUE";
            }
        }

        /// <summary>
        /// Constructor of an existing SystemCard
        /// </summary>
        /// <param name="cardId">The id of the known SystemCard</param>
        /// <param name="cardType">The type of the card, based on LOGICCARDTYPE id</param>
        /// <param name="nameField">The name property associated to this SystemCard</param>
        /// <param name="activeField">The active property to easily disable this SystemCard</param>
        /// <param name="projectConfiguration">Solve the settings via alternate projectConfig or ProjectConfiguration.Current</param>
        protected SystemCard(long cardId, CardTypeElement cardType, string nameField, string activeField, IProjectConfiguration projectConfiguration = null) : base(cardId, cardType, projectConfiguration) {
            // This must run before any property access, because Name, IsActive and LovFieldValue
            // all depend on the field definitions set by Initialize.
            Initialize(nameField, activeField, projectConfiguration);
        }

        /// <summary>
        /// Constructor of a new SystemCard
        /// </summary>
        /// <param name="element">The fixed element to reference this object independent of GUID in logical card.</param>
        /// <param name="name">The name property to associate with this SystemCard</param>
        /// <param name="cardType">The type of the card, based on LOGICCARDTYPE id</param>
        /// <param name="nameField">The name property associated to this SystemCard</param>
        /// <param name="activeField">The active property to easily disable this SystemCard</param>
        protected SystemCard(string element, string name, CardTypeElement cardType, string nameField, string activeField) : base(element, cardType, null) {
            Initialize(nameField, activeField);
            // Creation writes both the LovValue and the card, so both writes need to share an
            // ambient transaction. Without one, creation is refused before anything is flushed.
            if(System.Transactions.Transaction.Current==null) {
                throw new NotImplementedException("Creating the SystemCard is only implemented when a transaction was already started!");
                // basically we need to commit both the LovValue and the baseline so it needs a transaction
            }
            // Create the LovValue for this SystemCard
            _lovValue = LovValueFactory.GenerateLovValue(LovDefinition, Element, name, string.Empty);
            // The LovValue is flushed before the Name field is set, because the Name field value
            // is built from this LovValue.
            _lovValue.Flush(); // so we have an element/cardId/version next line of code (also commit when finished)
            // The name field has a special materialized lov, make sure you set that one first
            FieldValueFactory fieldFactory = new FieldValueFactory();
            // These calls go to base.SetFieldValue, which skips the override's LovValue update
            // logic. Because the card status is still New, the override would pass them through
            // anyway.
            base.SetFieldValue(fieldFactory.CreateFieldValue(NameFieldDefinition, _lovValue));
            // Store the NAME field too
            base.SetFieldValue(fieldFactory.CreateFieldValue(ProjectConfiguration.Current.GetFieldDefinition("NAME"),
                name));

            // A new system card always starts active.
            base.SetFieldValue(fieldFactory.CreateFieldValue(ActiveFieldDefinition, "TRUE", true));
        }

        // ========================================================================
        // DATA FLOW METHODS
        // ========================================================================

        /// <summary>
        /// Override of SetFieldValue(fieldValue) to provide special code which updates the LovValue if the Name Field or Active Field is changed
        /// </summary>
        /// <param name="fieldValue">The fieldValue to update</param>
        public override void SetFieldValue(FieldValue fieldValue) {
            // While the card is New, its fields are stored as they are and the LovValue is not
            // touched. That LovValue is created and flushed separately by the constructor.
            if(LevelCardStatus == LevelCardStatus.Create) {
                // We're in the constructor
                base.SetFieldValue(fieldValue);
                return;
            } else if(fieldValue.FieldDefinition.Element == "NAME") {
                // Renaming changes the LovValue as well as the card, so both changes need one
                // ambient transaction.
                if(System.Transactions.Transaction.Current==null) {
                    throw new NotImplementedException("Updating the Name is only implemented when a transaction was already started!");
                    // basically we need to commit both the LovValue and the baseline so it needs a transaction
                }
                // Update the Description
                try {
                    // The new name is written to the LovValue text. Any failure here is rethrown
                    // as InvalidValueException carrying the attempted value.
                    LovValue.Value = fieldValue.ToString();
                } catch (Exception exception) { // not the most correct exception type to catch
                    throw new InvalidValueException(fieldValue.ToString(), exception.Message);
                }
            } else if (fieldValue.FieldDefinition.Element==ActiveFieldDefinition.Element) {
                // Changing the Active flag also changes the LovValue active state, so it needs an
                // ambient transaction too.
                if(System.Transactions.Transaction.Current==null) {
                    throw new NotImplementedException("Updating the '" + ActiveFieldDefinition.Element + "' field is only implemented when a transaction was already started!");
                    // basically we need to commit both the LovValue and the baseline so it needs a transaction
                }
                try {
                    bool booleanValue = true;
                    // Only the element "TRUE" activates the LovValue. Every other element
                    // deactivates it.
                    if (((LOVFieldValue)fieldValue).Value.Element!="TRUE") {
                        booleanValue = false;
                    }
                    LovValue.IsActive = booleanValue;
                } catch(Exception exception) {
                    throw new InvalidValueException(fieldValue.ToString(), exception.Message);
                }
            }

            // For existing cards, every field is stored on the card after any LovValue update has
            // succeeded. If the LovValue update threw, nothing is stored.
            base.SetFieldValue(fieldValue);
        }

        /// <summary>
        /// Before committing the object this will delete the underlying LovValue
        /// </summary>
        public override void FlagForDeletion() {
            // First delete ourself
            base.FlagForDeletion();
            // Then delete the underlying LovValue
            LovValue.FlagForDeletion();
        }
        
        /// <summary>
        /// Hooking into commit of the card.
        /// </summary>
        public override void Commit() {
            // For Exists and Flagged cards, the LovValue is flushed before the card itself is
            // committed. New cards skip this step because their LovValue was already flushed in
            // the constructor.
            switch (this.LevelCardStatus) {
                case LevelCardStatus.Update:
                    if(System.Transactions.Transaction.Current==null) {
                        throw new NotImplementedException("Updating the SystemCard is only implemented when a transaction was already started!");
                        // basically we need to commit both the LovValue and the baseline so it needs a transaction
                    }
                    LovValue.Flush();
                    break;
                case LevelCardStatus.FlaggedForDeletion:
                    if(System.Transactions.Transaction.Current==null) {
                        throw new NotImplementedException("Deleting the SystemCard is only implemented when a transaction was already started!");
                        // basically we need to commit both the LovValue and the baseline so it needs a transaction
                    }
                    LovValue.Flush();
                    break;
            }

            base.Commit();
        }

        /// <summary>
        /// Returns the element of the field that holds the name of this card, used in locks and validation rules.
        /// </summary>
        /// <returns>The element/nameoftheField that supplants the name</returns>
        public override string GetNameField() {
            return NameFieldDefinition.Element;
        }

        /// <summary>
        /// Common initialization
        /// </summary>
        /// <param name="nameField">The namefield to work with</param>
        /// <param name="activeField">The activefield to work with</param>
        /// <param name="projectConfiguration">Solve the settings via alternate projectConfig or ProjectConfiguration.Current</param>
        private void Initialize(string nameField, string activeField, IProjectConfiguration projectConfiguration = null) {
            // When no configuration is passed, ProjectConfiguration.Current is used instead.
            IProjectConfiguration config = projectConfiguration ?? ProjectConfiguration.Current;
            NameFieldDefinition = config.GetFieldDefinition(nameField);
            LovDefinition = NameFieldDefinition.LovDefinition;
            ActiveFieldDefinition = config.GetFieldDefinition(activeField);
            // This marks the card as a system card for the base class.
            SystemCardType = true;
        }
    }
}
