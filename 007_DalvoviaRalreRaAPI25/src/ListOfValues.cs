using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.API25.Base;
using Dalvovia.RalreRa.API.Interfaces.API25;
using Dalvovia.RalreRa.API25.Extensions;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.API25
{
    /// <summary>
    /// This class is the only class which can be used in Interface from outside
    /// Access to the ListOfValues
    /// </summary>
    public class ListOfValues : APIClass, IListOfValues25
    {
        #region Private member variables

        /// <summary>
        /// This is the concrete business class rather than an interface, so it cannot be replaced
        /// by injection.
        /// </summary>
        private Dalvovia.RalreRa.Business.ListOfValues _listOfValues;
        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor of ListOfValues class. Business objects are auto-created
        /// </summary>
        public ListOfValues()
            : this(true)
        { }

        /// <summary>
        /// Constructor of ListOfValues class. Business objects are auto-created
        /// </summary>
        /// <param name="initializeCallContext">Method has been added in order to improve performance.Warning 
        /// ! Initialize the Usercontext is only allowed if the API will not use it.!</param>
        public ListOfValues(bool initializeCallContext)
            : base(initializeCallContext)
        {
            try
            {
                // A failure while creating the business object is reported as RalreRaException,
                // the same as failures in the API methods.
                _listOfValues = new Dalvovia.RalreRa.Business.ListOfValues();
            }
            catch (Exception exc)
            {
                BaseDisposableService.LogService.ErrorException(exc);
                throw new RalreRaException(exc);
            }
        }
        #endregion

        #region IListOfValues25 Members

        /// <summary>
        /// This method is used for getting LOVs
        /// </summary>
        /// <param name="filterLovIds">List of LOV IDs</param>
        /// <param name="xmlLovList">Output - Output xmlLovList</param>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void RetrieveLists(List<string> filterLovIds, out string xmlLovList)
        {
            // The obsolete overload only forwards to the other one, so both behave the same and
            // wrap errors in the same way.
            xmlLovList = RetrieveLists(filterLovIds);
        }

        /// <summary>
        /// This method is used for getting LOVs
        /// </summary>
        /// <param name="filterLovIds">List of LOV IDs</param>
        /// <returns>XmlLovList</returns>
        public string RetrieveLists(List<string> filterLovIds)
        {
            TimerToken tt = BaseDisposableService.LogService.MethodEnter(new string[] { "filterLovIds" }, new object[] { filterLovIds });
            InitializeMethod();
            try
            {
                // Here the filter may be empty, with both flags true, unlike RetrieveValues; the
                // IDs are conformed as element names.
                UniqueStringList filters = StringStandard.ConformElementName("filterLovIds", StringParser.ParseStringList("filterLovIds", filterLovIds, true, true));
                string xmlLovList = _listOfValues.RetrieveLists(filters).ToString(false);
                // The result is checked against the LOV list schema before it is returned, so
                // malformed output throws instead of reaching the caller.
                Schema.Validate(SchemaId.ISHLovs, "xmlLovList", xmlLovList);
                return xmlLovList;
            }
            catch (Exception exc)
            {
                BaseDisposableService.LogService.ErrorException(exc);
                BaseDisposableService.LogService.ErrorVariables("filterLovIds", filterLovIds);
                throw new RalreRaException(exc);
            }
            finally
            {
                BaseDisposableService.LogService.MethodExit(tt);
            }
        }


        /// <summary>
        /// This method is used for getting LOV Values
        /// </summary>
        /// <param name="lovIds">LOV ID list</param>
        /// <param name="activityFilter">activity filter for which LOV values will be returned</param>
        /// <param name="xmlLovValueList">Output - Output xmlLovValueList</param>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
        public void RetrieveValues(List<string> lovIds, Dalvovia.RalreRa.API.Enumerations.API25.ActivityFilter activityFilter, out string xmlLovValueList)
        {
            xmlLovValueList = RetrieveValues(lovIds, activityFilter);
        }

        /// <summary>
        /// This method is used for getting LOV Values
        /// </summary>
        /// <param name="lovIds">LOV ID list</param>
        /// <param name="activityFilter">activity filter for which LOV values will be returned</param>
        /// <returns>XmlLovValueList</returns>
        public string RetrieveValues(List<string> lovIds, Dalvovia.RalreRa.API.Enumerations.API25.ActivityFilter activityFilter)
        {
            TimerToken tt = BaseDisposableService.LogService.MethodEnter(new string[] { "lovIds", "activityFilter" }, new object[] { lovIds, activityFilter });
            InitializeMethod();
            try
            {
                // The lovIds list may not be empty here, because the first flag is false.
                UniqueStringList filters = StringStandard.ConformElementName("lovIds", StringParser.ParseStringList("lovIds", lovIds, false, true));
                // The business result is serialized with ToString(true), while RetrieveLists uses
                // false.
                string xmlLovValueList = _listOfValues.RetrieveValues(filters, activityFilter.ToCore()).ToString(true);
                Schema.Validate(SchemaId.ISHLovValues, "xmlLovValueList", xmlLovValueList);
                return xmlLovValueList;
            }
            catch (Exception exc)
            {
                BaseDisposableService.LogService.ErrorException(exc);
                BaseDisposableService.LogService.ErrorVariables("lovIds", lovIds);
                BaseDisposableService.LogService.ErrorVariables("activityFilter", activityFilter.ToString());
                throw new RalreRaException(exc);
            }
            finally
            {
                BaseDisposableService.LogService.MethodExit(tt);
            }
        }

        /// <summary>
        /// This method is used for creating LOV Value with needed input parameters
        /// </summary>
        /// <param name="lovId">LOV id</param>
        /// <param name="lovValueId">LOV id</param>
        /// <param name="label">Label</param>
        /// <param name="description">Description</param>
        public void CreateValue(string lovId, ref string lovValueId, string label, string description)
        {
            TimerToken tt = BaseDisposableService.LogService.MethodEnter(new string[] { "lovId", "lovValueId", "label", "description" }, new object[] { lovId, lovValueId, label, description });
            InitializeMethod();
            try
            {
                string lovElement = StringStandard.ConformElementName("lovId", lovId, false);
                // The value id may be empty, because true is passed; the business layer may then
                // assign one, which is returned through ref.
                lovValueId = StringStandard.ConformElementName("lovValueId", lovValueId, true);
                // The label is conformed in the context of its LOV, so the same label rules depend
                // on lovElement.
                string lovValueName = StringStandard.ConformLovValueLabel("label", lovElement, label, false);
                // A ref parameter cannot be captured in a lambda, so a local copy is passed in and
                // copied back afterwards.
                string localLovValueId = lovValueId;
                // A missing privilege from the business layer is rethrown as
                // AdministratorRightRequiredException, which the catch below then wraps.
                ThrowOnException<NotEnoughPrivilegesException>(() => _listOfValues.CreateValue(lovElement, ref localLovValueId, lovValueName, StringParser.ParseString("description", description, true, false)),
                                                                     innerException => new AdministratorRightRequiredException(innerException));
                // The caller's lovValueId changes only when creation succeeds.
                lovValueId = localLovValueId;
            }
            catch (Exception exc)
            {
                BaseDisposableService.LogService.ErrorException(exc);
                BaseDisposableService.LogService.ErrorVariables("lovId", lovId);
                // On failure this logs the conformed value id, which may differ from what the
                // caller passed in.
                BaseDisposableService.LogService.ErrorVariables("lovValueId", lovValueId);
                BaseDisposableService.LogService.ErrorVariables("label", label);
                BaseDisposableService.LogService.ErrorVariables("description", description);
                throw new RalreRaException(exc);
            }
            finally
            {
                BaseDisposableService.LogService.MethodExit(tt);
            }
        }

        /// <summary>
        /// This method is used for updating LOV Value
        /// </summary>
        /// <param name="lovId">LOV id</param>
        /// <param name="lovValueId">LOV value id</param>
        /// <param name="label">Label</param>
        /// <param name="description">Description</param>
        /// <param name="active">Active flag</param>
        public void UpdateValue(string lovId, string lovValueId, string label, string description, bool active)
        {
            TimerToken tt = BaseDisposableService.LogService.MethodEnter(new string[] { "lovId", "lovValueId", "label", "description", "active" }, new object[] { lovId, lovValueId, label, description, active });
            InitializeMethod();
            try
            {
                string lovElement = StringStandard.ConformElementName("lovId", lovId, false);
                string lovValueElement = StringStandard.ConformElementName("lovValueId", lovValueId, false);
                string lovValueName = StringStandard.ConformLovValueLabel("label", lovElement, label, false);
                // As in CreateValue, a privilege failure is reported as needing administrator
                // rights.
                ThrowOnException<NotEnoughPrivilegesException>(() => _listOfValues.UpdateValue(lovElement, lovValueElement, lovValueName, StringParser.ParseString("description", description, true, false), active),
                                                                     innerException => new AdministratorRightRequiredException(innerException));
            }
            catch (Exception exc)
            {
                BaseDisposableService.LogService.ErrorException(exc);
                BaseDisposableService.LogService.ErrorVariables("lovId", lovId);
                BaseDisposableService.LogService.ErrorVariables("lovValueId", lovValueId);
                BaseDisposableService.LogService.ErrorVariables("label", label);
                BaseDisposableService.LogService.ErrorVariables("description", description);
                BaseDisposableService.LogService.ErrorVariables("active", active);
                throw new RalreRaException(exc);
            }
            finally
            {
                BaseDisposableService.LogService.MethodExit(tt);
            }
        }

        /// <summary>
        /// This method is used for deleting LOV Value
        /// </summary>
        /// <param name="lovId">LOV id</param>
        /// <param name="lovValueId">LOV value id</param>
        public void DeleteValue(string lovId, string lovValueId)
        {
            TimerToken tt = BaseDisposableService.LogService.MethodEnter(new string[] { "lovId", "lovValueId" }, new object[] { lovId, lovValueId });
            InitializeMethod();
            try
            {
                string lovElement = StringStandard.ConformElementName("lovId", lovId, false);
                string lovValueElement = StringStandard.ConformElementName("lovValueId", lovValueId, false);
                // Delete needs only the two conformed ids; a privilege failure is mapped in the
                // same way as for create and update.
                ThrowOnException<NotEnoughPrivilegesException>(() => _listOfValues.DeleteValue(lovElement, lovValueElement),
                                                                     innerException => new AdministratorRightRequiredException(innerException));
            }
            catch (Exception exc)
            {
                BaseDisposableService.LogService.ErrorException(exc);
                BaseDisposableService.LogService.ErrorVariables("lovId", lovId);
                BaseDisposableService.LogService.ErrorVariables("lovValueId", lovValueId);
                throw new RalreRaException(exc);
            }
            finally
            {
                BaseDisposableService.LogService.MethodExit(tt);
            }
        }
        #endregion
    }  // The end of the class
} // The end of the namespace Dalvovia.RalreRa.API25
