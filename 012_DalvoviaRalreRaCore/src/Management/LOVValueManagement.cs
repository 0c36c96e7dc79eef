using System;
using System.Data;
using System.Collections.Generic;

using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Core.Management {
    /// <summary>
    /// Basic LOV Value management component allows the creation, deletion and retrieval of
    /// LOVValues
    /// </summary>    
    public class LOVValueManagement {

        /// <summary>
        /// Values are cached per LOV id. Reads fill the cache; Update and Delete remove the changed
        /// value from it.
        /// </summary>
        private static readonly ILogService _logService = LogService.Create(null);
        private LOVValueManagementData _lovValueManagementData;
        private readonly LOVCache _cache;
        private readonly IProjectConfiguration _configuration;

        /// <summary>
        /// LOVValueManagementData object. 
        /// <see cref="LOVValueManagementData.Create()"/>
        /// </summary>
        private LOVValueManagementData LOVValueManagementData {
            // The data component is created on first use. Create picks the Oracle or SQL Server
            // implementation.
            get {
                if(_lovValueManagementData == null) {
                    _lovValueManagementData = LOVValueManagementData.Create();
                }
                return _lovValueManagementData;
            }
        }

        /// <summary>
        /// Helper property to either return the configured or Current <see cref="IProjectConfiguration"/>.
        /// </summary>
        private IProjectConfiguration ProjectConfiguration {
            get {
                if(_configuration != null) {
                    return _configuration;
                }                
                // Without an injected configuration, the current project configuration is read on
                // every access, not captured once.
                return Configuration.ProjectConfiguration.Current;
            }
        }

        /// <summary>
        /// Initialize the LOVValueManagement object
        /// </summary>
        /// <param name="configuration">Optional configuration for the LOV to get. If not provided will use <see cref="ProjectConfiguration.Current"/>.</param>
        public LOVValueManagement(IProjectConfiguration configuration = null) {
            _configuration = configuration;
            // With a repository context, the context's shared LOV cache is reused. Without one,
            // this instance gets its own private cache.
            if(CallContext.RepositoryContext == null) {
                _cache = new LOVCache();
            } else {
                _cache = CallContext.RepositoryContext.Cache.Lovs;
            }
        }

        /// <summary>
        /// This function retrieves a Lov based on the supplied value 'LOVElement'.
        /// </summary>
        /// <param name="lovElement">The lov element on which filtration must be done.</param>
        /// <returns>the retrieved LOV</returns>
        public LOV GetLov(String lovElement) {
            DataRowCollection rows;
            DataColumnCollection columns;
            // Throws when the element matches no LOV. Only the first row is used if several match.
            if(!DatabaseCommand.ValidateDataSet(LOVValueManagementData.GetLov(lovElement), out columns, out rows)) {
                throw new InvalidObjectException("Lov", "", "le", lovElement);
            }
            return GenerateLov(rows[0]);
        }

        /// <summary>
        /// This function retrieves a Lovs based on the supplied list of elements.
        /// </summary>
        /// <param name="lovElements">List of lovs to retrieve.</param>
        /// <returns>The list of found LOVs.</returns>
        public List<LOV> GetLovs(UniqueStringList lovElements) {
            List<LOV> lovs = new List<LOV>();

            // An empty list returns an empty result without touching the database.
            if(lovElements.Count <= 0) {
                return lovs;
            }

            List<string> confirmedLovElements = new List<string>(lovElements);
            // The loop runs at most once, because the list is cleared after the first query.
            // Elements with no matching LOV are silently missing from the result.
            while(confirmedLovElements.Count > 0) {
                DataRowCollection rows;
                DataColumnCollection columns;
                if(DatabaseCommand.ValidateDataSet(LOVValueManagementData.GetLovs(confirmedLovElements), out columns, out rows)) {
                    foreach(DataRow row in rows) {
                        lovs.Add(GenerateLov(row));
                    }
                }
                confirmedLovElements.Clear();
            }
            return lovs;
        }

        /// <summary>
        /// This function retrieves Lovs based on the supplied existence of private Lovs.
        /// </summary>
        /// <param name="includePrivateLovs">True: Also find non-public (fall-back) LOVs; False: Find only the public LOVs </param>
        /// <returns>The list of found LOVs.</returns>
        public List<LOV> GetLovs(Boolean includePrivateLovs) {
            List<LOV> lovs = new List<LOV>();

            DataRowCollection rows;
            DataColumnCollection columns;
            if(DatabaseCommand.ValidateDataSet(LOVValueManagementData.GetLovs(includePrivateLovs), out columns, out rows)) {
                foreach(DataRow row in rows) {
                    lovs.Add(GenerateLov(row));
                }
            }

            return lovs;
        }

        /// <summary>
        /// Returns a list of all <see cref="LOVValue"/> objects with no filtering.
        /// </summary>
        /// <param name="lovId">For which LOV ID</param>        
        /// <returns>The <see cref="LOVValue"/> list</returns>
        public LOVValues GetLOVValues(long lovId) {
            return GetLOVValues(lovId, ActivityFilter.None);
        }


        /// <summary>
        /// Returns a list of all <see cref="LOVValue"/> objects.
        /// </summary>
        /// <param name="lovId">For which LOV ID</param>
        /// <param name="activityFilter">Allows to filter on active, inactive or both values</param>
        /// <returns>The <see cref="LOVValue"/> list</returns>
        public Configuration.LOVValues GetLOVValues(long lovId, ActivityFilter activityFilter) {

            LOVValues lovValues = new LOVValues();

            DataRowCollection rows;
            DataColumnCollection columns;
            // Every row read here is also put in the cache, so a full listing warms it for later
            // single lookups.
            if(DatabaseCommand.ValidateDataSet(LOVValueManagementData.GetLOVValues(lovId, activityFilter), out columns, out rows)) {
                foreach(DataRow row in rows) {
                    lovValues.Add(this.GenerateAndCacheLovValue(lovId, row));
                }
            }

            return lovValues;
        }

        /// <summary>
        /// This function retrieves a lovValue based on the supplied value 'Id'.
        /// </summary>
        /// <param name="lovElement">The lov element in which the lovValue is defined.</param>
        /// <param name="valueId">The id on which filtration must be done.</param>
        /// <returns>The retrieved LOV value or NULL.</returns>
        public LOVValue GetLOVValue(String lovElement, long valueId) {
            // GetLOVDefinition resolves the element to an id from the configuration, not from the
            // database.
            long lovId = ProjectConfiguration.GetLOVDefinition(lovElement).Id;
            return GetLOVValue(lovId, valueId);
        }

        /// <summary>
        /// This function retrieves a lovValue based on:
        /// - The supplied lov element value 'LOVElement'
        /// - The supplied lovValue value 'ValueElement'
        /// </summary>
        /// <param name="lovElement">The lov element where the lovValue is defined.</param>
        /// <param name="value">The value or element of the LOV value.</param>
        /// <param name="isElement">True: Get value based on the element one; False: get value based on the value property.</param>
        /// <returns>The retrieved LOV value or NULL.</returns>
        public LOVValue GetLOVValue(String lovElement, String value, Boolean isElement) {
            long lovId = ProjectConfiguration.GetLOVDefinition(lovElement).Id;
            return GetLOVValue(lovId, value, isElement);
        }




        /// <summary>
        /// This function retrieves lovValues based on the supplied lov element value 'LOVElement' list and 'ValueElement' list.
        /// </summary>
        /// <param name="lovElement">The lov element in which the lovValue is defined.</param>
        /// <param name="valueId">The list with id's on which filtration must be done.</param>
        /// <returns>The retrieved LOVValues.</returns>
        public LOVValues GetLOVValues(String lovElement, List<long> valueId) {
            long lovId = ProjectConfiguration.GetLOVDefinition(lovElement).Id;
            return GetLOVValues(lovId, valueId);
        }

        /// <summary>
        /// This function retrieves lovValues based on the supplied lov element value 'LOVElement' list and 'value' or element list.
        /// </summary>
        /// <param name="lovElement">The lov element in which the lovValue is defined.</param>
        /// <param name="value">The list of values or element values of the LOV.</param>
        /// <param name="isElement">True: Get value based on the element one; False: get value based on the value property.</param>
        /// <returns>The retrieved LOVValues.</returns>
        public LOVValues GetLOVValues(String lovElement, List<String> value, Boolean isElement) {
            long lovId = ProjectConfiguration.GetLOVDefinition(lovElement).Id;
            return GetLOVValues(lovId, value, isElement);
        }



        /// <summary>
        /// This function retrieves a lovValue based on the supplied value 'Id'.
        /// </summary>
        /// <param name="lovId">The lov in which the lovValue is defined.</param>
        /// <param name="valueId">The id on which filtration must be done.</param>
        /// <returns>the retrieved LOVValue</returns>
        public LOVValue GetLOVValue(long lovId, long valueId) {
            // Ids of zero or below return null instead of throwing.
            if(valueId <= 0) {
                return null;
            }

            LOVValue lovValue;
            if(_cache.TryGetLovValue(lovId, valueId, out lovValue)) {
                return lovValue;
            }

            DataSet lovValueDataSet = LOVValueManagementData.GetLOVValue(lovId, valueId);
            // Throws when the id is not in the database, unlike the null returned for a
            // non-positive id.
            if(!GenerateAndCacheLovValue(lovId, lovValueDataSet, out lovValue)) {
                throw new InvalidObjectException("LovValue", "", "id", valueId.ToString());
            }
            return lovValue;
        }

        /// <summary>
        /// This function retrieves a lovValue based on:
        /// - The supplied lov element value 'LOVElement'
        /// - The supplied lovValue value 'ValueElement'
        /// </summary>
        /// <param name="lovId">The ID of the LOV where the lovValue is defined.</param>
        /// <param name="value">The value of the LOV value.</param>
        /// <returns>the retrieved LOVValue</returns>
        public LOVValue GetLOVValue(long lovId, String value) {
            // A null or empty value returns null.
            if(string.IsNullOrEmpty(value)) {
                return null;
            }

            LOVValue lovValue;
            // The cache is searched by the value string, while the database query afterwards is
            // run by value.
            if(_cache.TryGetLovValue(lovId, value, out lovValue)) {
                return lovValue;
            }

            DataSet lovValueDataSet = LOVValueManagementData.GetLOVValue(lovId, value);
            if(!GenerateAndCacheLovValue(lovId, lovValueDataSet, out lovValue)) {
                throw new InvalidObjectException("LovValue", value, "lv", value);
            }
            return lovValue;
        }

        /// <summary>
        /// This function retrieves a lovValue based on:
        /// - The supplied lov element value 'LOVElement'
        /// - The supplied lovValue value/element 'ValueElement'
        /// </summary>
        /// <param name="lovId">The lov in which the lovValue is defined.</param>
        /// <param name="value">The value or element of the LOV value.</param>
        /// <param name="isElement">True: Get value based on the element one; False: get value based on the value property.</param>
        /// <returns>the retrieved LOVValue</returns>
        public LOVValue GetLOVValue(long lovId, String value, Boolean isElement) {
            if(string.IsNullOrEmpty(value)) {
                return null;
            }

            LOVValue lovValue;
            // The cache lookup ignores isElement, so a cached entry whose value or element matches
            // this string can be returned in either mode.
            if(_cache.TryGetLovValue(lovId, value, out lovValue)) {
                return lovValue;
            }

            DataSet lovValueDataSet = LOVValueManagementData.GetLOVValue(lovId, value, isElement);
            if(!GenerateAndCacheLovValue(lovId, lovValueDataSet, out lovValue)) {
                String elementOrValue = (isElement) ? "element" : "label";
                throw new InvalidObjectException("LovValue", value, elementOrValue, value);
            }
            return lovValue;
        }

        /// <summary>
        /// This function retrieves lovValues based on the supplied value 'ValueId'list.
        /// </summary>
        /// <param name="lovId">The lov element in which the lovValue is defined.</param>
        /// <param name="valueId">The list with id's on which filtration must be done.</param>
        /// <returns>The retrieved LOVValues.</returns>
        public LOVValues GetLOVValues(long lovId, List<long> valueId) {
            if(valueId == null || valueId.Count == 0) {
                return new LOVValues();
            }

            // A single id uses the single-value path, which uses the cache and throws when the id
            // is unknown.
            if(valueId.Count == 1) {
                return new LOVValues(GetLOVValue(lovId, valueId[0]));
            }

            // Only ids missing from the cache are fetched. For example, with ids 5, 6 and 7 where
            // 6 is cached, only 5 and 7 are queried.
            List<long> idFromDatabase = new List<long>();
            LOVValue cachedLovValue;
            foreach(long id in valueId) {
                if(!_cache.TryGetLovValue(lovId, id, out cachedLovValue)) {
                    idFromDatabase.Add(id);
                }
            }
            // The loop runs at most once: one remaining id uses the single-value query, and more
            // ids use a single list query.
            while(idFromDatabase.Count > 0) {
                if(idFromDatabase.Count == 1) {
                    GenerateAndCacheLovValues(lovId, LOVValueManagementData.GetLOVValue(lovId, idFromDatabase[0]));
                    break;
                }
                GenerateAndCacheLovValues(lovId, LOVValueManagementData.GetLOVValues(lovId, idFromDatabase));
                idFromDatabase.Clear();
            }
            // The result is rebuilt from the cache in the caller's order. Duplicates are repeated,
            // and any id still missing after the fetch throws.
            LOVValues lovValues = new LOVValues();
            foreach(long id in valueId) {
                if(_cache.TryGetLovValue(lovId, id, out cachedLovValue)) {
                    lovValues.Add(cachedLovValue);
                } else {
                    throw new InvalidObjectException("LovValue", "", "id", id.ToString());
                }
            }
            return lovValues;
        }

        /// <summary>
        /// This function retrieves lovValues based on the supplied value list 'value' or element list.
        /// </summary>
        /// <param name="lovId">The lov element in which the lovValue is defined.</param>
        /// <param name="value">The list of values or element values of the LOV.</param>
        /// <param name="isElement">True: Get value based on the element one; False: get value based on the value property.</param>
        /// <returns>The retrieved LOVValues.</returns>
        public LOVValues GetLOVValues(long lovId, List<String> value, Boolean isElement) {
            LOVValues lovValue = new LOVValues();
            if(value == null || value.Count == 0) {
                return lovValue;
            }

            // Each entry is looked up on its own, so one unknown value throws for the whole list.
            // Null or empty entries add null.
            foreach(String val in value) {
                lovValue.Add(GetLOVValue(lovId, val, isElement));
            }
            return lovValue;
        }

        /// <summary>
        /// Method to flush a LovValue to the database.
        /// </summary>
        /// <param name="lovValue">The LovValue to flush.</param>
        public void Flush(LOVValue lovValue) {

            // Only New, Modified and Deleted values touch the database. Any other status is
            // ignored.
            switch(lovValue.Status) {
                case LovValueStatus.Create:
                    Create(lovValue);
                    break;
                case LovValueStatus.Updated:
                    Update(lovValue);
                    break;
                case LovValueStatus.Deleted:
                    Delete(lovValue);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Flag if the LOV Value is In Use and can't be deleted in the repository
        /// </summary>
        /// <param name="lovValue">The LOV Value to check</param>
        /// <returns>True if value is In Use, False otherwise</returns>
        public bool IsUsed(LOVValue lovValue) {
            DataRowCollection rows;
            DataColumnCollection columns;
            if(!DatabaseCommand.ValidateDataSet(LOVValueManagementData.IsUsed(lovValue.Id), out columns, out rows)) {
                return false;
            }
            // A COUNT of zero means unused. Any other count, or an empty result set, decides the
            // answer.
            return (IshConverter.ToInteger("Count", rows[0]["COUNT"]) == 0) ? false : true;
        }

        #region Private functions

        /// <summary>
        /// This function creates one database entry for the given lovValue.
        /// </summary>
        /// <param name="lovValue">The LOV value.</param>
        private void Create(LOVValue lovValue) {
            long creationId = LOVValueManagementData.Create(lovValue.LovId, lovValue.Element, lovValue.Value, lovValue.Description, lovValue.IsActive);
            // The id returned by the database is committed to the value as its new id.
            lovValue.Commit(creationId);
        }

        /// <summary>
        /// This function updatess the database entry for the given lovValueId
        /// </summary>
        /// <param name="lovValue">The identifier of the LOV value.</param>
        private void Update(LOVValue lovValue) {
            // Value and description are written together when either one changed. The active flag
            // has its own statement.
            if(lovValue.ValueUpdated || lovValue.DescriptionUpdated) {
                LOVValueManagementData.Update(lovValue.LovId, lovValue.Id, lovValue.Value, lovValue.Description);
            }
            if(lovValue.IsActiveUpdated) {
                if(lovValue.IsActive) {
                    LOVValueManagementData.MakeActive(lovValue.LovId, lovValue.Id);
                } else {
                    LOVValueManagementData.MakeInActive(lovValue.LovId, lovValue.Id);
                }
            }
            lovValue.Commit(lovValue.Id);
            // The cache entry is removed so the next read loads the stored state.
            _cache[lovValue.LovId].Remove(lovValue.Id);
        }

        /// <summary>
        /// This function deletes the database entry for the given lovValueId
        /// </summary>
        /// <param name="lovValue">The LOV value.</param>
        private void Delete(LOVValue lovValue) {
            //If used doesn't delete it
            if(this.IsUsed(lovValue)) {
                // A value still in use is never deleted. The exception is logged before it is
                // thrown.
                ObjectStillInUseException ex = new ObjectStillInUseException();
                _logService.ErrorException(null, ex);
                throw ex;
            }

            // The database row is deleted first. After that the value is committed and removed
            // from the cache.
            LOVValueManagementData.Delete(lovValue.Id);
            lovValue.Commit(lovValue.Id);
            _cache[lovValue.LovId].Remove(lovValue.Id);
        }


        /// <summary>
        /// This function converts the data retrieved from the database.
        /// </summary>
        /// <param name="lovId">The LOV the values belongs to.</param>
        /// <param name="dataSet">All the resulting data as a DataSet.</param>
        /// <param name="lovValue">The lovValue to use.</param>
        /// <returns>True is successfull, False if failed.</returns>
        private Boolean GenerateAndCacheLovValue(long lovId, DataSet dataSet, out LOVValue lovValue) {
            // lovValue stays null when the data set has no rows. The caller then throws.
            lovValue = null;
            DataRowCollection rows;
            DataColumnCollection columns;
            if(!DatabaseCommand.ValidateDataSet(dataSet, out columns, out rows)) {
                return false;
            }

            // Only the first row is used. Extra rows are ignored.
            lovValue = GenerateAndCacheLovValue(lovId, rows[0]);
            return true;
        }

        /// <summary>
        /// Turns each row of the data set into a LOV value and caches it. An empty data set adds
        /// nothing.
        /// </summary>
        private void GenerateAndCacheLovValues(long lovId, DataSet dataSet) {
            DataRowCollection rows;
            DataColumnCollection columns;
            if(!DatabaseCommand.ValidateDataSet(dataSet, out columns, out rows)) {
                return;
            }
            foreach(DataRow row in rows) {
                GenerateAndCacheLovValue(lovId, row);
            }
        }

        /// <summary>
        /// This function converts the data retrieved from the database.
        /// </summary>
        /// <param name="lovId">The id of the LOV.</param>
        /// <param name="value">All the resulting data.</param>
        /// <returns>The LOVValue containing all retrieved data.</returns>
        private LOVValue GenerateAndCacheLovValue(long lovId, DataRow value) {
            // Column names must match the aliases in InitializeRetrieveLovValueQuery: ID, ELEMENT,
            // VALUE, ROOTWORD, ISACTIVE and DESCRIPTION.
            LOVValue lovValue = new LOVValue(lovId, IshConverter.ToLong("LovValueId", value["ID"]), value["ELEMENT"].ToString(), value["VALUE"].ToString(), value["ROOTWORD"].ToString(), IshConverter.ToBoolean(value["ISACTIVE"].ToString()), value["DESCRIPTION"].ToString());
            _cache.Add(lovValue);
            return lovValue;
        }

        /// <summary>
        /// This function converts the data retrieved from the database.
        /// </summary>
        /// <param name="value">All the resulting data.</param>
        /// <returns>the LOV containing all the retrieved data.</returns>
        private LOV GenerateLov(DataRow value) {
            // Column names must match the aliases in InitializeRetrieveLovQuery: ID, ELEMENT,
            // VALUE, DESCRIPTION, ISSYSTEM and ISPUBLIC.
            long id = IshConverter.ToLong("id", value["ID"]);
            string element = value["ELEMENT"].ToString();
            string label = value["VALUE"].ToString();
            string description = value["DESCRIPTION"].ToString();
            bool isSystem = IshConverter.ToBoolean(value["ISSYSTEM"].ToString());
            bool isPublic = IshConverter.ToBoolean(value["ISPUBLIC"].ToString());

            return new LOV(id, element, label, description, isSystem, isPublic);
        }

        #endregion
    }

    /// <summary>
    /// Implementation dependent data access component. Used by <see cref="LOVValueManagement"/>.
    /// Allows the creation, deletion and retrieval of LOVValues
    /// </summary>
    internal abstract class LOVValueManagementData : Base.BaseCoreData {

        #region Abstract Methods

        /// <summary>
        /// This function retrieves a LOV based on the supplied element.
        /// </summary>
        /// <param name="lovElement">The element of the LOV.</param>
        /// <returns>A DataSet containing the LOV</returns>
        public abstract DataSet GetLov(String lovElement);

        /// <summary>
        /// This function retrieves a LOV value based on the supplied ID.
        /// </summary>
        /// <param name="lovId">The LOV for which the value needs to be retrieved.</param>
        /// <param name="valueId">The Id of the LOV value.</param>
        /// <returns>A DataSet containing the LOV Value</returns>
        public abstract DataSet GetLOVValue(long lovId, long valueId);

        /// <summary>
        /// This function retrieves a LOV value based on the supplied value or element.
        /// </summary>
        /// <param name="lovId">The LOV for which the value needs to be retrieved.</param>
        /// <param name="value">The value or element of the LOV value.</param>
        /// <param name="isElement">True: Get value based on the element one; False: get value based on the value property.</param>
        /// <returns>A DataSet containing the LOVValue</returns>
        public abstract DataSet GetLOVValue(long lovId, String value, bool isElement);

        /// <summary>
        /// This function retrieves a LOV value based on the supplied value.
        /// </summary>
        /// <param name="lovId">The LOV ID for which the value needs to be retrieved.</param>
        /// <param name="value">The LOV value to retrieve.</param>
        /// <returns>A DataSet containing the LOVValue</returns>
        public abstract DataSet GetLOVValue(long lovId, String value);

        /// <summary>
        /// This function checks if the selected LovValue is used anywhere.
        /// </summary>
        /// <param name="valueId">Id of the lovValue to check.</param>
        /// <returns>A DataSet containing a count of the LOVHelperTable</returns>
        public abstract DataSet IsUsed(long valueId);

        /// <summary>
        /// This function creates a new LOVValue.
        /// </summary>
        /// <param name="lovId">The id of the LOV where the lovValue needs a lovValue.</param>
        /// <param name="element">The element of the new lovValue.</param>
        /// <param name="value">The value of the new lovValue.</param>
        /// <param name="description">The description of the new lovValue.</param>
        /// <param name="isActive">Is the lovValue valid or not.</param>
        /// <returns>Id of the newly created LOVValue.</returns>
        public abstract long Create(long lovId, String element, String value, String description, bool isActive);

        /// <summary>
        /// This function updates a LOVValue.
        /// </summary>
        /// <param name="lovId">Id of the LOV the lovValue belongs to.</param>
        /// <param name="valueId">The id of the lovValue.</param>
        /// <param name="value">The to update value.</param>
        /// <param name="description">The to update description.</param>
        public abstract void Update(long lovId, long valueId, String value, String description);

        /// <summary>
        /// This function activates the lovValue.
        /// </summary>
        /// <param name="lovId">The id of the LOV the lovValue belongs to.</param>
        /// <param name="valueId">The id of the lovValue to activate.</param>
        public abstract void MakeActive(long lovId, long valueId);

        /// <summary>
        /// This function deactivates the lovValue.
        /// </summary>
        /// <param name="lovId">The id of the LOV the lovValue belongs to.</param>
        /// <param name="valueId">The id of the lovValue to deactivate.</param>
        public abstract void MakeInActive(long lovId, long valueId);

        /// <summary>
        /// This function deletes a LOVValue.
        /// </summary>        
        /// <param name="valueId">The id of the lovValue to delete.</param> 
        /// <returns>Number of deleted rows</returns>
        public abstract long Delete(long valueId);

        /// <summary>
        /// Create the Lov query
        /// </summary>
        /// <param name="includePrivateLovs">True: Also find non-public (fall-back) LOVs; False: Find only the public LOVs </param>
        /// <returns>Returns a database query which can be completed for the specific implementation.</returns>
        protected abstract DatabaseQuery CreateLovQuery(bool includePrivateLovs);

        /// <summary>
        /// Create the LovValue query
        /// </summary>
        /// <param name="lovId">LOVID for which the LOVValues should be retrieved</param>
        /// <param name="activityFilter">Filter to return the values on Active or Inactive</param>
        /// <returns>Returns a database query which can be completed for the specific implementation.</returns>
        protected abstract DatabaseQuery CreateLovValueQuery(long lovId, ActivityFilter activityFilter);
        #endregion

        #region Public Static methods

        /// <summary>
        /// Creates a LOVValueManagementData object, based on the selected database type.
        /// </summary>      
        /// <returns>Returns a LOVValueManagementData object based on the selected database type.</returns>
        public static LOVValueManagementData Create() {

            // The implementation is chosen by database type. Every non-Oracle database uses the
            // SQL Server implementation.
            if(IsOracleDatabase()) {
                return new LOVValueManagementDataOracle();
            } else {
                return new LOVValueManagementDataSqlServer();
            }
        }

        /// <summary>
        /// This function retrieves LOVs based on supplied filter.
        /// </summary>
        /// <param name="lovElements">The list of lov elements on which filtration must be done.</param>
        /// <remarks>
        /// LOV objects are retrieved in a dataset where the columns returned have the following name:
        /// ID, VALUE, ELEMENT, DESCRIPTION, ISSYSTEM
        /// </remarks>
        /// <returns>A DataSet</returns>
        public DataSet GetLovs(List<string> lovElements) {
            List<string> sqlParameterNames;

            // Private LOVs are always included here, so element lookups also find non-public LOVs.
            DatabaseQuery query = this.CreateLovQuery(true);
            // The element list is matched on d.is_name through a string table named "st". Its
            // parameters are filled on the next line.
            base.DatabaseCommand.AppendListToStringTable(query, "d.is_name", "st");
            base.DatabaseCommand.FillListParameters(query, lovElements, out sqlParameterNames);

            DataSet result = new DataSet();
            base.DatabaseCommand.ExecuteQuery(query, result, Configuration.Helpers.DatabaseCommentHelper.Generate());
            return result;
        }

        /// <summary>
        /// This function retrieves LOVs based on supplied filter.
        /// </summary>
        /// <param name="includeSystemLovs">True: Also find non-public (fall-back) LOVs; False: Find only the public LOVs </param>
        /// <remarks>
        /// LOV objects are retrieved in a dataset where the columns returned have the following name:
        /// ID, VALUE, ELEMENT, DESCRIPTION, ISSYSTEM
        /// </remarks>
        /// <returns>A DataSet</returns>
        public DataSet GetLovs(bool includeSystemLovs) {

            DatabaseQuery query = this.CreateLovQuery(includeSystemLovs);

            DataSet result = new DataSet();
            base.DatabaseCommand.ExecuteQuery(query, result, Configuration.Helpers.DatabaseCommentHelper.Generate());
            return result;
        }

        /// <summary>
        /// This function retrieves all LOV values for a given LOVId
        /// </summary>
        /// <param name="lovId">For which the LOV Values needs to be retrieved</param>
        /// <param name="activityFilter">The value valid filter.</param>
        /// <remarks>
        /// LOVValue objects are retrieved in a dataset where the columns returned have the following name:
        /// LOVVALUEID, LOV_VALUE, LOV_ELEMENT, LOV_DESCRIPTION, LOV_ACTIVE
        /// </remarks>
        /// <returns>A DataSet</returns>
        public DataSet GetLOVValues(long lovId, ActivityFilter activityFilter) {

            DatabaseQuery query = this.CreateLovValueQuery(lovId, activityFilter);

            DataSet result = new DataSet();
            base.DatabaseCommand.ExecuteQuery(query, result, Configuration.Helpers.DatabaseCommentHelper.Generate());

            return result;
        }

        /// <summary>
        /// This function retrieves a list of LOV values based on the supplied value ids.
        /// </summary>
        /// <param name="lovId">The LOV to be checked.</param>
        /// <param name="valueId">The values Ids to retrieve.</param>
        /// <remarks>
        /// LOVValue objects are retrieved in a dataset where the columns returned have the following name:
        /// LOVVALUEID, LOV_VALUE, LOV_ELEMENT, LOV_DESCRIPTION, LOV_ACTIVE
        /// </remarks>
        /// <returns>A DataSet</returns>
        public DataSet GetLOVValues(long lovId, List<long> valueId) {
            List<long> sqlParameterNames;

            DatabaseQuery query = this.CreateLovValueQuery(lovId);
            // Value ids are matched on av.value_id through a number table named "nt", with no
            // activity filter applied.
            base.DatabaseCommand.AppendListToNumberTable(query, "av.value_id", "nt");
            base.DatabaseCommand.FillListParameters(query, valueId, out sqlParameterNames);

            // Retrieve the object based on the ID.
            DataSet result = new DataSet();
            base.DatabaseCommand.ExecuteQuery(query, result, Configuration.Helpers.DatabaseCommentHelper.Generate());
            return result;
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// This function initializes a query to retrieve a LOV from the database.
        /// </summary>
        /// <returns>A Database query</returns>
        protected DatabaseQuery InitializeRetrieveLovQuery() {

            DatabaseQuery query = new DatabaseQuery();
            // These aliases are the column names GenerateLov reads. Renaming one here breaks that
            // mapping.
            query.Select.Append("d.domain_id ID, d.is_name ELEMENT, d.value VALUE, d.description DESCRIPTION, d.IS_SYSTEM ISSYSTEM, d.IS_PUBLIC ISPUBLIC ");
            return query;
        }

        /// <summary>
        /// This function initializes a query to retrieve a LOVValues from the database.
        /// </summary>
        /// <returns>A Database query</returns>
        protected DatabaseQuery InitializeRetrieveLovValueQuery() {

            DatabaseQuery query = new DatabaseQuery();
            // These aliases are the column names GenerateAndCacheLovValue reads. The value and
            // description come from pv, the element and active flag from av.
            query.Select.Append("av.domain_id LOVID, av.value_id ID, av.is_name ELEMENT, pv.value VALUE, pv.rootword ROOTWORD, av.active ISACTIVE, pv.description DESCRIPTION ");
            return query;
        }

        /// <summary>
        /// Create the LovValue query
        /// </summary>
        /// <param name="lovId">LOVID for which the LOVValues should be retrieved</param>
        /// <returns>Returns a database query which can be completed for the specific implementation.</returns>
        protected DatabaseQuery CreateLovValueQuery(long lovId) {
            return this.CreateLovValueQuery(lovId, ActivityFilter.None);
        }
        #endregion
    }
}
