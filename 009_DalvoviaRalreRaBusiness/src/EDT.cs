using System;
using System.Collections.Generic;
using System.Transactions;

using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Factories;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.BorderControl.Settings;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.MetadataBindingObjects.Helpers;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Configuration.Setup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Services.Depositor;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Logging.Tokens;
using CardTypeSetup = Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;

namespace Dalvovia.RalreRa.Business
{
    /// <summary>
    /// Business class to interact with EDT.
    /// </summary>
    public class EDT : BusinessSystemClass, IEDT
    {
        #region mandatory data used in all EDT methods
        /// <summary>
        /// Use the EDT level as data for the <see cref="CardLevel"> card level </see> used in this business class.
        /// </summary>
        private const ISHLevel EDTLevel = ISHLevel.None;
        #endregion

        #region Public business methods
        /// <summary>
        /// To create an <code>EDT</code>
        /// </summary>
        /// <param name="edtName"></param>
        /// <param name="ishFields"></param>
        /// <returns>
        /// </returns>
        public string Create(string edtName, IshFields ishFields)
        {
            TimerToken methodTimerToken = LogService.MethodEnter(true);
            // The block timestamp set here is reset in finally on every exit path, including
            // failures. Keep the Set and Reset pair balanced.
            string blockEntryTimeStamp = BlockTimeStampHelper.Set();
            try
            {
                ValidateRequirePrivilegeValidationRule(
                    "VPRIVILEGESYSTEMADMINISTRATOR",
                    "VPRIVILEGESYSTEMADMINISTRATOR");

                long id;
                string element;

                //open scope to commit all changes
                using (TransactionScope ts = GetTransactionScope(TransactionScopeOption.Required))
                {
                    //from here on, create the new object, and save it
                    Components.EDT edt = new Components.EDT(edtName);

                    //Assign values provided in ishFields to the EDT
                    foreach (IshField ishField in ishFields)
                    {
                        // Fields are applied one at a time in caller order. The EDT name is passed
                        // on create so that field values can be resolved against the object being
                        // created; Update passes null instead.
                        edt.SetFieldValue(GetFieldValue(ishField, edt, edtName));
                    }

                    InformationSet informationSet = new InformationSet();
                    informationSet.Add(edt);

                    DepositorService depositorService = new DepositorService();
                    depositorService.Flush(informationSet);

                    // Complete is called only after Flush returns, so any failure while depositing
                    // rolls back the whole create. CardId and Element are read after Complete but
                    // still inside the scope, once the deposit has assigned them.
                    ts.Complete();

                    //save ID and CardElement as return values
                    id = edt.CardId;
                    element = edt.Element;

                }

                //log creation of Business Object and return result
                LogService.Debug("EDT '" + edtName + "' created [c:" + id.ToString() + " ce:" + element + "]");

                return element;
            } 
            catch (DalvoviaException dalvoviaException)
            {
                // Resource id -108 is translated into ObjectAlreadyExistException carrying the EDT
                // name. Every other Dalvovia error is logged and rethrown unchanged.
                if (dalvoviaException.ResourceId == ExceptionConstants.ResourceIds.DuplicateValueError)
                {
                    ObjectAlreadyExistException objectAlreadyExistException = new ObjectAlreadyExistException(dalvoviaException, edtName);
                    LogService.ErrorException(null, objectAlreadyExistException);
                    throw objectAlreadyExistException;
                }
                else
                {
                    LogService.ErrorException(null, dalvoviaException);
                    throw;
                }
            }
            catch(Exception exception)
            {
                LogService.ErrorException(null, exception);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockEntryTimeStamp);
                LogService.MethodExit(methodTimerToken);
            }
                
        }

        

        /// <summary>
        /// To update an <code>EDT</code>
        /// </summary>
        /// <param name="edtId"></param>
        /// <param name="ishFields"></param>
        /// <param name="ishRequiredCurrentFields"></param>
        public void Update(string edtId, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields)
        {
            TimerToken methodTimerToken = LogService.MethodEnter(true);
            string blockEntryTimeStamp = BlockTimeStampHelper.Set();
            try
            {
                //first validate if objects exists (and retrieve object to be able to process ModifiedOn metadata update)
                Components.EDT edt;
                InformationSet informationSet;
                // The EDT is loaded before the privilege check, so a missing id fails here
                // whatever the caller's rights.
                edt = Components.EDT.Get(edtId, out informationSet);

                //validate privileges
                ValidateRequirePrivilegeValidationRule(
                    "VPRIVILEGESYSTEMADMINISTRATOR",
                    "VPRIVILEGESYSTEMADMINISTRATOR");

                //open scope to commit all changes
                using (TransactionScope ts = GetTransactionScope(TransactionScopeOption.Required))
                {
                    // The lock is taken inside the transaction, before any field is read, so the
                    // current-value check and the later flush both work on data no other writer
                    // can change in between.
                    informationSet.Lock();
                    // process the EDT check
                    ProcessMatchingLovField(edt.EDTName.Value, ishFields, edt.IshLevel, "FISHEDTNAME");

                    //get card type information
                    CardTypeSetup.CardTypes cardTypes = CardTypeSetup.CardTypes.Get(edt.CardType);

                    //retrieve fieldset to update
                    FieldSet fieldSetToBeUpdated = FieldSetFactory.Generate(ishFields, cardTypes);

                    //append the required current fields to the fieldset
                    FieldSetFactory.AppendToFieldSet(fieldSetToBeUpdated, ishRequiredCurrentFields, cardTypes);

                    // MODIFIED-ON is always part of the fieldset, even when the caller does not
                    // supply it, so the modification stamp is loaded along with the rest of the
                    // update.
                    if (ishFields.Exists("MODIFIED-ON", edt.IshLevel) == false)
                    {
                        fieldSetToBeUpdated.Add(cardTypes, "MODIFIED-ON", true);
                    }

                    //Fill information with information
                    PopulatorService populatorService = new PopulatorService();
                    populatorService.Fill(informationSet, fieldSetToBeUpdated);

                    //validate if current information, that should be in place, is as expected
                    ValidateCurrentMetadataIsAsRequired(edt, ishRequiredCurrentFields);

                    //Assign values provided in ishFields to the EDT
                    foreach (IshField ishField in ishFields)
                    {
                        edt.SetFieldValue(GetFieldValue(ishField, edt, null));
                    }

                    //save/depositor changes
                    DepositorService depositorService = new DepositorService();
                    depositorService.Flush(informationSet);

                    ts.Complete();

                }

                return;
            }
            catch(Exception exception)
            {
                LogService.ErrorException(null, exception);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockEntryTimeStamp);
                LogService.MethodExit(methodTimerToken);
            }

            
        }


        /// <summary>
        /// To delete an EDT
        /// </summary>
        /// <param name="edtId"></param>
        public void Delete(string edtId)
        {
            LogService.MethodEnter(false);
            string blockEntryTimeStamp = BlockTimeStampHelper.Set();
            try
            {
                //first validate if objects exists
                Components.EDT edt;
                InformationSet informationSet;
                edt = Components.EDT.Get(edtId, out informationSet);

                //validate privileges
                ValidateRequirePrivilegeValidationRule(
                    "VPRIVILEGESYSTEMADMINISTRATOR",
                    "VPRIVILEGESYSTEMADMINISTRATOR");

                //now that you control it, delete the object
                Delete(edt, null);

                return;
            }
            catch(Exception exception)
            {
                LogService.ErrorException(null, exception);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockEntryTimeStamp);
                LogService.MethodExit(null);
            }
            
        }

        /// <summary>
        /// To get the metadata of a specific EDT
        /// </summary>
        /// <param name="edtId"></param>
        /// <param name="ishFields"></param>
        /// <returns>
        ///     contains informationset of EDT
        ///     Method is public
        /// </returns>
        public IshObjects GetMetadata(string edtId, IshRequestedFields ishFields)
        {
            try
            {
                LogService.MethodEnter(false);

                //retrieve EDT information
                Components.EDT _edt;
                InformationSet _informationSet;
                _edt = Components.EDT.Get(edtId, out _informationSet);

                //retrieve required fields, and add them to the information set
                FillInformationSet(ref _informationSet, ishFields);

                //internal information is retrieved, and filled based on ishFields
                IshObjects _ishObjects = new IshObjects();
                _ishObjects.Add(new IshObjectEDT(_edt));

                return _ishObjects;
            } catch(Exception exception)
            {
                LogService.ErrorException(null, exception);
                throw;
            }
            finally
            {
                LogService.MethodExit(null);
            }

        }


        /// <summary>
        /// To find a collection of EDTs
        /// </summary>
        /// <param name="activityFilter"></param>
        /// <param name="ishFieldsMetadataFilter"></param>
        /// <param name="ishFieldsRequestedMetadata"></param>
        /// <returns>
        ///     contains metadata of all EDTs, that match all filter fields connected with an AND statement, and return the required metadata 
        ///     Method is public
        /// </returns>
        public IshObjects Find(ActivityFilter activityFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata)
        {
            try
            {
                LogService.MethodEnter(false);

                //generate internal filter with same function as overload, and call overload
                FilterFieldValues filterFieldValues = Factories.CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
                EDTSelectorService selectorService = new EDTSelectorService();

                ObjectFilterResultSet objectFilterResultSet;
                // The activity condition is added only when a filter is requested. With
                // ActivityFilter.None, active and inactive EDTs both match.
                if (activityFilter != ActivityFilter.None)
                {
                    FilterFieldValue filterFieldValue = CoreFilterFieldValueFactory.GenerateActivityFilterFieldValue(activityFilter, ISHLevel.None, filterFieldValues, "FISHOBJECTACTIVE");
                    // The activity condition goes in under key 1, so it is combined with the
                    // metadata filters generated above.
                    filterFieldValues.Add(1L, filterFieldValue);
                }
                // Filter builds the result set and Refine then narrows it with the same filter
                // values. RetrieveMetadata depends on the refined set.
                selectorService.Filter(out objectFilterResultSet, filterFieldValues);
                selectorService.Refine(ref objectFilterResultSet, filterFieldValues);

                return RetrieveMetadata(objectFilterResultSet, ishFieldsRequestedMetadata);
            } catch(Exception exception)
            {
                LogService.ErrorException(null, exception);
                throw;
            }
            finally
            {
                LogService.MethodExit(null);
            }

        }

        /// <summary>
        /// To find a collection of EDTs
        /// </summary>
        /// <param name="edtIds"></param>
        /// <param name="activityFilter"></param>
        /// <param name="ishFieldsMetadataFilter"></param>
        /// <param name="ishFieldsRequestedMetadata"></param>
        /// <returns>
        ///     contains metadata of all EDTs, that match all filter fields connected with an AND statement, and return the required metadata 
        ///     Method is public
        /// </returns>
        public IshObjects RetrieveMetadata(UniqueStringList edtIds, ActivityFilter activityFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata)
        {
            try
            {
                LogService.MethodEnter(false);

                FilterFieldValues filterFieldValues = Factories.CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
                EDTSelectorService selectorService = new EDTSelectorService();

                // Unlike Find, this overload always builds the activity condition, including for
                // ActivityFilter.None, and filters the given ids with it.
                FilterFieldValue filterFieldValue = CoreFilterFieldValueFactory.GenerateActivityFilterFieldValue(activityFilter, ISHLevel.None, filterFieldValues, "FISHOBJECTACTIVE");
                ObjectFilterResultSet objectFilterResultSet;
                selectorService.Filter(out objectFilterResultSet, edtIds, filterFieldValue);
                selectorService.Refine(ref objectFilterResultSet, filterFieldValues);

                return RetrieveMetadata(objectFilterResultSet, ishFieldsRequestedMetadata);
            } catch(Exception exception)
            {
                LogService.ErrorException(null, exception);
                throw;
            }
            finally
            {
                LogService.MethodExit(null);
            }
        }

        #endregion

        #region Private common business methods


        /// <summary>
        /// Function GetIshTypeDefinition
        /// </summary>
        /// <param name="ishType"></param>
        /// <param name="metadataBindings"></param>
        /// <param name="enableSmartTagging"></param>
        /// <returns scope="public">
        ///     Returns a IshTypeDefinition with the field properties of the current object per ishLevel casted to its associated ishType
        /// </returns>
        internal override IshTypeDefinition GetIshTypeDefinition(ISHType ishType, Dalvovia.RalreRa.Components.Settings.Extension.MetadataBindings metadataBindings, bool enableSmartTagging)
        {
            TimerToken methodTimerToken = LogService.MethodEnter("ishType", ishType.ToStringFast());
            IshTypeDefinition ishTypeDefinition = new IshTypeDefinition(ishType);
            try
            {
                List<string> privateSystemFields = GetPrivateSystemFields();
                List<string> readSystemFields = InitializeSystemFields(crudMode.Read);
                List<string> createSystemFields = InitializeSystemFields(crudMode.Create);
                List<string> updateSystemFields = InitializeSystemFields(crudMode.Update);
                FieldDefinitions minimalFieldDefinitions = GetMinimalFieldDefinitions(CardTypeElement.EDT);
                foreach (IFieldDefinition fieldDefinition in GetFieldDefinitions(CardTypeElement.EDT))
                {
                    // READ-ACCESS is excluded here and never appears in the type definition, even
                    // though InitializeSystemFields also adds it to every list.
                    if (privateSystemFields.Contains(fieldDefinition.Element) == false)
                    {
                        //Calculate extra properties of the field based on certain administration
                        bool isReadOnly = !readSystemFields.Contains(fieldDefinition.Element);
                        // A field counts as required for create when it is not in the create
                        // system-field list. Since that list holds CREATED-ON, MODIFIED-ON and
                        // READ-ACCESS, those three are the only fields reported as not required
                        // for create.
                        bool isRequiredForCreate = !createSystemFields.Contains(fieldDefinition.Element);
                        bool isRequiredForUpdate = !updateSystemFields.Contains(fieldDefinition.Element);
                        // A field is minimal when it appears in the minimal field definitions of
                        // the EDT card type.
                        bool isMinimal = minimalFieldDefinitions.Exists(fieldDefinition.Element);

                        MetadataBindingProperties metadataBindingProperties = MetadataBindingHelper.GetMetadataBindingProperties(metadataBindings, fieldDefinition, enableSmartTagging, ishType);

                        // Every EDT field is described at ISHLevel.None, with the two remaining
                        // flags always false.
                        ishTypeDefinition.Add(new IshFieldDefinition(fieldDefinition, ISHLevel.None,
                            isReadOnly, isRequiredForCreate, isRequiredForUpdate, false, isMinimal, false,
                            metadataBindingProperties.SourceRef));
                    }
                }
                return ishTypeDefinition;
            }
            catch (Exception exception)
            {
                LogService.ErrorException(null, exception);
                throw;
            }
            finally
            {
                LogService.MethodExit(methodTimerToken);
            }

        }


        /// <summary>
        /// Function GetPrivateSystemFields
        /// </summary>
        /// <returns scope="private">
        ///     Returns a string collection with all hidden/private system fields
        /// </returns>
        List<string> GetPrivateSystemFields()
        {
            return new List<string>
            {
                "READ-ACCESS",
            };
        }

        /// <summary>
        /// Function InitializeSystemFields
        /// </summary>
        /// <param name="crudMode"></param>
        ///	<returns scope="protected">
        ///		Returns a list of fields representing all FieldDefinition that are considered System-Only fields.
        ///		Do not include standard ISHLevel.None specific fields.
        ///		This is configurable through the crudMode input. 
        ///		Be sure to specify it via enumerations.
        ///	</returns>
        protected override List<string> InitializeSystemFields(crudMode crudMode)
        {
            List<string> systemFields = new List<string>();

            // add read-only system fields
            if (crudMode == crudMode.Read)
            {
                systemFields.Add("FISHEDTNAME");
                systemFields.Add("NAME");

                systemFields.Add("FISHOBJECTACTIVE");
            }

            // add oca-creatable and ocua-updatable system fields
            if (crudMode != crudMode.Read)
            {
                systemFields.Add("CREATED-ON");
                systemFields.Add("MODIFIED-ON");
            }

            // add private system fields
            foreach (string privateSystemFields in GetPrivateSystemFields())
            {
                systemFields.Add(privateSystemFields);
            }

            return systemFields;
        }

        /// <summary>
        /// Function FillInformationSet
        /// </summary>
        /// <param name="informationSet"></param>
        /// <param name="ishFields"></param>
        /// <returns scope="private">
        ///     Puts all ishFields in the information set. No internal variables are used. Informationset are a reference parameter.
        /// </returns>
        void FillInformationSet(ref InformationSet informationSet, IshRequestedFields ishFields)
        {
            //put the content with FieldSetFactory
            FieldSet fieldSet = FieldSetFactory.Generate(ishFields, ISHType.ISHEDT, true);

            PopulatorService _populatorService = new PopulatorService();
            _populatorService.Fill(informationSet, fieldSet);
        }

        /// <summary>
        /// Function RetrieveMetadata
        /// </summary>
        /// <param name="objectFilterResultSet"></param>
        /// <param name="ishFieldsRequestedMetadata"></param>
        /// <returns scope="public">
        ///     Returns the metadata of an EDT
        /// </returns>
        private IshObjects RetrieveMetadata(ObjectFilterResultSet objectFilterResultSet, IshRequestedFields ishFieldsRequestedMetadata)
        {
            InformationSet informationSet = new InformationSet();
            List<Components.EDT> edtList = new List<Components.EDT>();
            // Every hit becomes a bare EDT keyed by its card id and is added to one shared
            // information set, so all requested fields are filled in a single populator pass
            // instead of one pass per EDT.
            foreach (ObjectFilterResultSetEntry resultSetEntry in objectFilterResultSet)
            {
                Components.EDT edt = new Components.EDT(resultSetEntry.NoneCardId);
                edtList.Add(edt);
                informationSet.Add(edt);
            }
            FillInformationSet(ref informationSet, ishFieldsRequestedMetadata);

            IshObjects ishObjects = new IshObjects();
            foreach (Components.EDT edt in edtList)
            {
                // Do not return object if parent was filtered out during last refine.
                if (informationSet.LevelCards.ContainsKey(edt.CardId))
                {
                    ishObjects.Add(new IshObjectEDT(edt));
                }
            }
            return ishObjects;
        }
        #endregion

    }
}
