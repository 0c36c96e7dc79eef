/*
 * Reads field and card type rows from the database and builds two linked collections: field
 * definitions, and card type definitions that hold their fields. Both constructors run the same
 * steps in the same order: load fields, load card types, attach fields to each card type, attach
 * member card types to fields, then mark minimal fields by card type element. The order matters.
 * Attaching fields needs both collections loaded, and attaching possible members looks card types
 * up by id, so card types must exist first. The constructors differ only in where a LOV field gets
 * its LOV definition: the project configuration or a LOV setup object.
 */
using System.Collections.Generic;
using System.Data;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Factories;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Common;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.LOV;

namespace Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup
{
    /// <summary>
    /// Initialize the field and cardtype definitions and store them in a dedicated cardtype field setup object.
    /// </summary>
    internal class CardTypeFieldSetup : ICardTypeFieldSetup
    {
        /// <summary>
        /// Logging helper object
        /// </summary>
        private static readonly ILogService LogService = Dalvovia.Utilities.Logging.LogService.Create((string)null);

        /// <summary>
        /// Property containing the field definitions
        /// </summary>
        public FieldDefinitions FieldDefinitions { get; private set; }

        /// <summary>
        /// Property containing the cardtype definitions
        /// </summary>
        public CardTypeDefinitions CardTypeDefinitions { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        internal CardTypeFieldSetup(IProjectConfiguration projectConfiguration)
        {
            this.FieldDefinitions = new FieldDefinitions();
            this.CardTypeDefinitions = new CardTypeDefinitions();
            // The concrete data access object comes from the factory, based on the project's
            // database configuration; every later step reads through this one instance.
            CardTypeFieldSetupData fieldSetupData = DatabaseFactory.GenerateFieldSetupData(projectConfiguration.DatabaseConfiguration);
            // The steps are order-dependent. CompleteCardTypeDefinitions and
            // CompleteFieldDefinitions look up by id in both collections, and
            // InitializeMinimalFields checks fields already attached to each card type, so it must
            // run last.
            InitializeFieldDefinitions(fieldSetupData, projectConfiguration);
            InitializeCardTypeDefinitions(fieldSetupData);
            CompleteCardTypeDefinitions(fieldSetupData);
            CompleteFieldDefinitions(fieldSetupData);
            InitializeMinimalFields();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CardTypeFieldSetup(CardTypeFieldSetupData fieldSetupData, ILOVSetup lovSetup)
        {
            this.FieldDefinitions = new FieldDefinitions();
            this.CardTypeDefinitions = new CardTypeDefinitions();
            // Same sequence as the other constructor, but the caller supplies the data object, and
            // LOV definitions are resolved through lovSetup instead of a project configuration.
            InitializeFieldDefinitions(fieldSetupData, lovSetup);
            InitializeCardTypeDefinitions(fieldSetupData);
            CompleteCardTypeDefinitions(fieldSetupData);
            CompleteFieldDefinitions(fieldSetupData);
            InitializeMinimalFields();
        }

        /// <summary>
        /// Initializes all fields by reading the system information
        /// </summary>
        /// <param name="fieldSetupData">Underlying data access</param>
        /// <param name="projectConfiguration">Project configurations</param>
        private void InitializeFieldDefinitions(CardTypeFieldSetupData fieldSetupData, IProjectConfiguration projectConfiguration)
        {
            // Each call starts from a fresh collection, so fields from an earlier load are
            // discarded, not merged.
            FieldDefinitions = new FieldDefinitions();
            // If the field data set fails validation, the method returns with the collection still
            // empty. Later steps then attach no fields and only log the ids they cannot resolve.
            if (!DatabaseCommand.ValidateDataSet(fieldSetupData.GetFields(projectConfiguration), out _, out DataRowCollection dataRowCollection))
            {
                return;
            }
            foreach (DataRow dataRow in dataRowCollection)
            {
                // Each row describes one field. The id and the value counts are converted from
                // database values, the text columns are taken with ToString, and the flags are
                // parsed from their string form.
                long fieldId = IshConverter.ToLong("FieldId", dataRow["FIELDID"]);
                string fieldElement = dataRow["FIELDELEMENT"].ToString();
                string fieldName = dataRow["FIELDNAME"].ToString();
                string fieldDescription = dataRow["FIELDDESCRIPTION"].ToString();
                FieldType fieldType = Enumerations.ToFieldType(dataRow["FIELDTYPE"].ToString());
                int fieldMinNoOfValues = IshConverter.ToInteger("FIELDMINNOOFVALUES", dataRow["FIELDMINNOOFVALUES"]);
                int fieldMaxNoOfValues = IshConverter.ToInteger("FIELDMAXNOOFVALUES", dataRow["FIELDMAXNOOFVALUES"]);
                bool indexable = IshConverter.ToBoolean(dataRow["INDEXABLE"].ToString());
                bool isSystem = IshConverter.ToBoolean(dataRow["ISSYSTEM"].ToString());
                bool isPublic = IshConverter.ToBoolean(dataRow["ISPUBLIC"].ToString());
                IFieldDefinition fieldDefinition;
                // LOV fields use the constructor that takes a LOV definition instead of a field
                // type; the definition is looked up in the project configuration by the row's
                // LOVID. All other field types pass their parsed FieldType.
                if (fieldType == FieldType.LOV)
                {
                    LOVDefinition lovDefinition = projectConfiguration.GetLOVDefinition(IshConverter.ToInteger("LovId", dataRow["LOVID"]));
                    fieldDefinition = new FieldDefinition(fieldId, fieldElement, fieldName, fieldDescription, fieldMinNoOfValues, fieldMaxNoOfValues, indexable, isSystem, isPublic, lovDefinition);
                }
                else
                {
                    fieldDefinition = new FieldDefinition(fieldId, fieldElement, fieldName, fieldDescription, fieldType, fieldMinNoOfValues, fieldMaxNoOfValues, indexable, isSystem, isPublic);
                }
                FieldDefinitions.Add(fieldDefinition);
            }
        }

        /// <summary>
        /// Completes all fields by marking possible members.
        /// </summary>
        /// <param name="fieldSetupData">Underlying data access</param>
        private void CompleteFieldDefinitions(CardTypeFieldSetupData fieldSetupData)
        {
            // Each possible-member row pairs a FIELDID with a MEMBERID, the id of a card type the
            // field may refer to.
            if (!DatabaseCommand.ValidateDataSet(fieldSetupData.GetPossibleMembers(), out _, out DataRowCollection dataRowCollection))
            {
                return;
            }

            foreach (DataRow dataRow in dataRowCollection)
            {
                long fieldId = IshConverter.ToLong("FieldId", dataRow["FIELDID"]);
                // Nothing here catches lookup failures. An unknown MEMBERID makes the
                // CardTypeDefinitions id indexer throw MissingCardTypeDefinitionException, which
                // propagates out of the constructor. This differs from
                // CompleteCardTypeDefinitions, which logs and skips unknown ids.
                IFieldDefinition fieldDefinition = FieldDefinitions[fieldId];
                CardType cardType = CardTypeDefinitions[IshConverter.ToLong("MemberCardId", dataRow["MEMBERID"])].CardType;
                fieldDefinition.AddPossibleMember(cardType);
            }
        }

        /// <summary>
        /// Initializes the cardtypes
        /// </summary>
        /// <param name="fieldSetupData">Underlying data access</param>
        private void InitializeCardTypeDefinitions(CardTypeFieldSetupData fieldSetupData)
        {
            // Replaces any earlier collection, so duplicate handling below applies to this load
            // only.
            this.CardTypeDefinitions = new CardTypeDefinitions();
            if (!DatabaseCommand.ValidateDataSet(fieldSetupData.GetCardTypes(), out _, out DataRowCollection dataRowCollection))
            {
                return;
            }

            foreach (DataRow dataRow in dataRowCollection)
            {
                long cardTypeId = IshConverter.ToLong("CardTypeId", dataRow["CARDTYPEID"]);
                string cardTypeElement = dataRow["CARDTYPENAME"].ToString();
                // A card type id that repeats in the result set keeps only its first row.
                // CardTypeDefinitions.Add also silently skips a second definition with an element
                // already present.
                if (!this.CardTypeDefinitions.ContainsKey(cardTypeId))
                {
                    // Every definition is created as the full definition type, with the
                    // cascade-delete flag derived from the element name. InitializeMinimalFields
                    // depends on this when it casts each entry back.
                    CardTypeFullDefinition cardTypeDefinition = new CardTypeFullDefinition(cardTypeId, cardTypeElement, InitializeCascadeDeleteReferences(cardTypeElement));
                    this.CardTypeDefinitions.Add(cardTypeDefinition);
                }
            }
        }

        /// <summary>
        /// Completes the cardtypes by marking the mandatory and possible fields
        /// </summary>
        /// <param name="fieldSetupData">Underlying data access</param>
        private void CompleteCardTypeDefinitions(CardTypeFieldSetupData fieldSetupData)
        {
            DataSet cardTypeFields = fieldSetupData.GetCardTypeFields();
            // Unlike the other steps, a failed validation only logs a warning and does not return.
            // The loop below still runs against the first table of the data set.
            if (!DatabaseCommand.ValidateDataSet(cardTypeFields, out _, out _))
            {
                LogService.Warn("DataSet contains no rows or card types.");
            }
            DataRow[] rows;
            foreach (CardTypeDefinition cardTypeDefinition in this.CardTypeDefinitions)
            {
                // The filter is built from the numeric id. For a card type with Id 42 it becomes
                // "CARDTYPEID=42" and selects only that card type's field rows.
                rows = cardTypeFields.Tables[0].Select(@"CARDTYPEID=" + cardTypeDefinition.Id);
                foreach (DataRow dataRow in rows)
                {
                    long fieldId = IshConverter.ToLong("FieldId", dataRow["FIELDID"]);
                    // A field id that cannot be resolved is logged at info level and skipped, so
                    // the card type is still built with the rest of its fields.
                    // CardTypeDefinition.Add also ignores a field whose element is already
                    // attached.
                    try
                    {
                        IFieldDefinition fieldDefinition = this.FieldDefinitions[fieldId];
                        cardTypeDefinition.Add(fieldDefinition);
                    }
                    catch (KeyNotFoundException)
                    {
                        LogService.Info("Unable to find field with id '" + fieldId + "' for card type '" + cardTypeDefinition.Element + "'");
                    }
                    catch (InvalidObjectException)
                    {
                        LogService.Info("Unable to find field with id '" + fieldId + "' for card type '" + cardTypeDefinition.Element + "'");
                    }
                }
            }
        }

        /// <summary>
        /// Mark the minimal fields that are required for cardtypes.
        /// </summary>
        private void InitializeMinimalFields()
        {
            // The loop variable casts each entry to CardTypeFullDefinition. This holds because
            // InitializeCardTypeDefinitions only adds that type. With no card types loaded the
            // loop does nothing.
            foreach (CardTypeFullDefinition cardTypeFullDefinition in this.CardTypeDefinitions)
            {
                InitializeMinimalFields(cardTypeFullDefinition);
            }
        }

        /// <summary>
        /// Mark the minimal fields that are required for cardtypes.
        /// </summary>
        /// <param name="cardTypeFullDefinition">cardtype full definition</param>
        private static void InitializeMinimalFields(CardTypeFullDefinition cardTypeFullDefinition)
        {
            // FUSERGROUP is marked only when the card type actually has that field. The names in
            // the switch below are added without any such check.
            if (cardTypeFullDefinition.Definitions.Exists("FUSERGROUP"))
            {
                cardTypeFullDefinition.MinimalFields.Add("FUSERGROUP"); // For ISHSecurity
            }

            // In this function, we cannot validate which fields exist in which cardtype or not
            switch (cardTypeFullDefinition.Element)
            {
                #region Baseline and output format preconfigured
                case "CTBASELINE":
                    cardTypeFullDefinition.MinimalFields.Add("FISHDOCUMENTRELEASE");    //Release
                    cardTypeFullDefinition.MinimalFields.Add("FISHLABELRELEASED");      //LabelReleased
                    cardTypeFullDefinition.MinimalFields.Add("FISHBASELINEACTIVE");     //Active
                    break;
                case "CTOUTPUTFORMAT":
                    cardTypeFullDefinition.MinimalFields.Add("FISHOUTPUTFORMATNAME");   //FISHOUTPUTFORMATNAME
                    break;
                #endregion Baseline and output format preconfigured

                #region System Objects (Categories, Published output ...)
                case "CTDOCMAP":
                    cardTypeFullDefinition.MinimalFields.Add("FDOCUMENTTYPE");    //FDocumentType 
                    cardTypeFullDefinition.MinimalFields.Add("FNAME");            //FName
                    cardTypeFullDefinition.MinimalFields.Add("NAME");             //Name
                    break;
                case "CTUSERGROUP":
                    cardTypeFullDefinition.MinimalFields.Add("FISHUSERGROUPNAME");    //FISHUSERGROUPNAME
                    break;
                case "CTUSERROLE":
                    cardTypeFullDefinition.MinimalFields.Add("FISHUSERROLENAME");    //ROLE NAME
                    break;
                case "USER":
                    cardTypeFullDefinition.MinimalFields.Add("USERNAME"); //Username
                    cardTypeFullDefinition.MinimalFields.Add("RIGHTS"); //Rights
                    cardTypeFullDefinition.MinimalFields.Add("FISHUSERROLES"); //User Roles
                    cardTypeFullDefinition.MinimalFields.Add("FISHUSERLANGUAGE"); // default LANG
                    break;
                case "EDT":
                    cardTypeFullDefinition.MinimalFields.Add("FISHEDTNAME"); // EDTNAME
                    cardTypeFullDefinition.MinimalFields.Add("EDT-FILE-EXTENSION"); // FileExtension
                    cardTypeFullDefinition.MinimalFields.Add("EDT-MIME-TYPE"); // MimeType
                    break;
                #endregion System Objects (Categories, Published output ...)

                #region Repository Elements
                // Each listed version-level card type shares one rule: only VERSION is minimal.
                case "CTREUSEOBJV":
                case "CTIMGV":
                case "CTTEMPLATEV":
                case "CTLIBV":
                case "CTMAPV":
                case "CTMASTERV":
                    cardTypeFullDefinition.MinimalFields.Add("VERSION");  //RepeltRev
                    break;
                // The image language level differs from the other language levels listed below
                // only by the extra FRESOLUTION field.
                case "CTIMGL":
                    cardTypeFullDefinition.MinimalFields.Add("DOC-LANGUAGE");  //Language
                    cardTypeFullDefinition.MinimalFields.Add("FRESOLUTION");  //Resolution
                    cardTypeFullDefinition.MinimalFields.Add("FSOURCELANGUAGE");  //Sourcelanguage
                    break;
                case "CTREUSEOBJL":
                case "CTTEMPLATEL":
                case "CTLIBL":
                case "CTMAPL":
                case "CTMASTERL":
                    cardTypeFullDefinition.MinimalFields.Add("DOC-LANGUAGE");  //Language
                    cardTypeFullDefinition.MinimalFields.Add("FSOURCELANGUAGE");  //Sourcelanguage
                    break;
                #endregion Repository Elements

                #region Publication Elements
                case "CTPUBLICATIONV":
                    cardTypeFullDefinition.MinimalFields.Add("VERSION");  //PublicationVersion
                    cardTypeFullDefinition.MinimalFields.Add("FISHBASELINE");  //FishPublicationBaseline
                    break;
                case "CTPUBLICATIONOUTPUT":
                    cardTypeFullDefinition.MinimalFields.Add("DOC-LANGUAGE");  //Language
                    cardTypeFullDefinition.MinimalFields.Add("FISHOUTPUTFORMATREF");  //OutputFormatRef
                    cardTypeFullDefinition.MinimalFields.Add("FISHPUBLNGCOMBINATION");  //LanguageCombination
                    break;
                #endregion Publication Elements

                #region Workflow Elements
                case "CTTRANSJOB":
                    cardTypeFullDefinition.MinimalFields.Add("NAME"); //Name
                    cardTypeFullDefinition.MinimalFields.Add("FNAME"); //FName
                    break;
                case "CTPROJECTASSIGNEE":
                    cardTypeFullDefinition.MinimalFields.Add("FISHASSIGNEE");  //Source
                    break;
                    #endregion Workflow Elements
            }
        }

        /// <summary>
        /// Mark cardtypes that need cascading deletes
        /// </summary>
        private static bool InitializeCascadeDeleteReferences(string cardTypeElement)
        {
            // Returns true only for the listed elements, matched exactly. These cover the base,
            // version and language levels of the repository types, the publication levels, and
            // internal annotations with their replies; every other element returns false.
            switch (cardTypeElement)
            {
                case "CTIMG":
                case "CTLIB":
                case "CTMAP":
                case "CTMASTER":
                case "CTREUSEOBJ":
                case "CTTEMPLATE":
                case "CTIMGV":
                case "CTIMGL":
                case "CTLIBV":
                case "CTLIBL":
                case "CTMAPV":
                case "CTMAPL":
                case "CTMASTERV":
                case "CTMASTERL":
                case "CTREUSEOBJV":
                case "CTREUSEOBJL":
                case "CTTEMPLATEV":
                case "CTTEMPLATEL":
                case "CTPUBLICATION":
                case "CTPUBLICATIONV":
                case "CTPUBLICATIONOUTPUT":
                case "CTANNOTATIONINTERNAL":
                case "CTANNOTATIONINTERNALREPLY":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Initializes all fields by reading the system information
        /// </summary>
        /// <param name="fieldSetupData">Underlying data access</param>
        /// <param name="lovSetup">LOV access</param>
        private void InitializeFieldDefinitions(CardTypeFieldSetupData fieldSetupData, ILOVSetup lovSetup)
        {
            // Same row mapping as the overload that takes a project configuration; only the LOV
            // lookup and the GetFields overload it calls are different.
            FieldDefinitions = new FieldDefinitions();
            if (!DatabaseCommand.ValidateDataSet(fieldSetupData.GetFields(lovSetup), out _, out DataRowCollection dataRowCollection))
            {
                return;
            }
            foreach (DataRow dataRow in dataRowCollection)
            {
                long fieldId = IshConverter.ToLong("FieldId", dataRow["FIELDID"]);
                string fieldElement = dataRow["FIELDELEMENT"].ToString();
                string fieldName = dataRow["FIELDNAME"].ToString();
                string fieldDescription = dataRow["FIELDDESCRIPTION"].ToString();
                FieldType fieldType = Enumerations.ToFieldType(dataRow["FIELDTYPE"].ToString());
                int fieldMinNoOfValues = IshConverter.ToInteger("FIELDMINNOOFVALUES", dataRow["FIELDMINNOOFVALUES"]);
                int fieldMaxNoOfValues = IshConverter.ToInteger("FIELDMAXNOOFVALUES", dataRow["FIELDMAXNOOFVALUES"]);
                bool indexable = IshConverter.ToBoolean(dataRow["INDEXABLE"].ToString());
                bool isSystem = IshConverter.ToBoolean(dataRow["ISSYSTEM"].ToString());
                bool isPublic = IshConverter.ToBoolean(dataRow["ISPUBLIC"].ToString());

                IFieldDefinition fieldDefinition;
                if (fieldType == FieldType.LOV)
                {
                    // LOVID is read as an int and widened to long, because this indexer of the LOV
                    // definitions is keyed by a long id.
                    LOVDefinition lovDefinition = lovSetup.LovDefinitions[(long)IshConverter.ToInteger("LovId", dataRow["LOVID"])];
                    fieldDefinition = new FieldDefinition(fieldId, fieldElement, fieldName, fieldDescription, fieldMinNoOfValues, fieldMaxNoOfValues, indexable, isSystem, isPublic, lovDefinition);
                }
                else
                {
                    fieldDefinition = new FieldDefinition(fieldId, fieldElement, fieldName, fieldDescription, fieldType, fieldMinNoOfValues, fieldMaxNoOfValues, indexable, isSystem, isPublic);
                }
                FieldDefinitions.Add(fieldDefinition);
            }
        }
    }
}
