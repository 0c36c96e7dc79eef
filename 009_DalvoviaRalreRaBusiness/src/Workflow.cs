/*
 * Manages status definitions, which live as values of the "DSTATUS" list of values, each paired
 * with a status type from the content object status configuration. Reads combine the
 * list-of-values entry with the configured type; update and delete pass straight to ListOfValues;
 * adding a released status also moves it in the status configuration XML and saves that XML back
 * to settings. Each status method logs entry and exit and, for errors inside its try block, logs
 * the exception and rethrows it.
 */
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Components.Settings.Extension;
using Dalvovia.RalreRa.Components.Settings.Status;
using Dalvovia.RalreRa.Components.Settings.Status.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.Utilities.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using System.Xml.Linq;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Settings;

namespace Dalvovia.RalreRa.Business
{
    public class Workflow : BusinessSystemClass, IWorkflow
    {
        public StatusConfiguration StatusConfiguration { get; private set; }

        public TargetStatus TargetStatusType { get; }

        public Workflow() : base()
        {
        }

        #region status

        public IList<IshStatusDefinition> GetStatusDefinitions()
        {
            LogService.MethodEnter(createTimer: false);
            var listIshStatusDefinition = new List<IshStatusDefinition>();

            // These lookups run before the try, so their exceptions bypass the catch and finally
            // below.
            var statusLovValues = new LOVValueManagement().GetLOVValues(ProjectConfiguration.Current.GetLOVDefinition("DSTATUS").Id, ActivityFilter.None);
            ContentObjectStatusConfiguration statusConfig = ContentObjectStatusConfiguration.Get();
            try
            {
                foreach (LOVValue lovValue in statusLovValues)
                {
                    // Each value's status type comes from the configuration entry keyed by the
                    // value's element, so every DSTATUS value needs one.
                    listIshStatusDefinition.Add(new IshStatusDefinition(statusConfig.StatusDefinitions[lovValue.Element].StatusType, new IshLovValue(new Components.LovObjects.LovValue(new LOVValue(lovValue)))));
                }
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
            return listIshStatusDefinition;
        }

        public IshStatusDefinition GetStatusDefinition(string id)
        {
            try
            {
                LogService.MethodEnter(createTimer: false);
                // Same pairing as GetStatusDefinitions, for the single value whose id is given.
                var statusLovValue = new LOVValueManagement().GetLOVValue(ProjectConfiguration.Current.GetLOVDefinition("DSTATUS").Id, id);
                ContentObjectStatusConfiguration statusConfig = ContentObjectStatusConfiguration.Get();
                return new IshStatusDefinition(statusConfig.StatusDefinitions[statusLovValue.Element].StatusType, new IshLovValue(new Components.LovObjects.LovValue(new LOVValue(statusLovValue))));
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        public void UpdateStatusDefinition(string id, string label, string description, bool active)
        {
            try
            {
                LogService.MethodEnter(createTimer: false);
                var listOfValues = new Dalvovia.RalreRa.Business.ListOfValues();
                // Only the list-of-values entry changes; the status type in the configuration XML
                // is left as it is.
                listOfValues.UpdateValue("DSTATUS", id, label, description, active);
                return;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// The new status is created as a DSTATUS value; id is passed by reference and read back
        /// afterwards, so whatever CreateValue leaves in it is the id used for the XML move.
        /// statusType defaults to Draft, and only Released changes the configuration.
        /// </summary>
        public void AddStatusDefinition(string label, ref string id, string description = null, StatusType statusType = StatusType.Draft)
        {
            try
            {
                LogService.MethodEnter(createTimer: false);
                // Complete is reached only when every step succeeds; leaving the scope without it
                // aborts the transaction.
                using (var scope = GetTransactionScope(TransactionScopeOption.Required))
                {
                    var listOfValues = new Dalvovia.RalreRa.Business.ListOfValues();
                    listOfValues.CreateValue("DSTATUS", ref id, label, description);
                    if (statusType == StatusType.Released)
                    {
                        var statusLovValueId = id;

                        #region Move newly created status from DraftStates to ReleasedStates in ContentObjectStatuses xml
                        var statusConfig = ContentObjectStatusConfiguration.Get();
                        XDocument statusDoc = statusConfig.Xml;
                        // First throws without a DraftStates element, Single throws unless exactly
                        // one ReleasedStates exists, and SingleOrDefault throws if several Status
                        // elements match the id.
                        XElement removeStatusElement = statusDoc.Descendants("DraftStates").First().Descendants("Status").SingleOrDefault(x => x.Attribute("Elm")?.Value == statusLovValueId);
                        XElement releasedStatesParentElement = statusDoc.Descendants("ReleasedStates").Single();
                        // Removing before adding makes this a move, since LINQ to XML copies an
                        // element that still has a parent. If no draft entry matched, the element
                        // is null and Add(null) adds nothing.
                        removeStatusElement?.Remove();
                        releasedStatesParentElement.Add(removeStatusElement);
                        // Set FSTATECONFIGURATION with XmlDocument from updated ContentObjectStatusConfiguration
                        Settings settings = new Settings();
                        IshFields fields = new IshFields();
                        // The whole updated configuration XML is written to the
                        // FSTATECONFIGURATION field at language level.
                        fields.Add(new IshField("FSTATECONFIGURATION", ISHLevel.Language, statusConfig.Xml.ToString(), IshValueType.element));
                        settings.SetMetadata(fields, new IshRequiredCurrentFields());
                        #endregion
                    }
                    scope.Complete();
                }
                return;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        public void DeleteStatusDefinition(string id)
        {
            try
            {
                LogService.MethodEnter(createTimer: false);
                var listOfValues = new Dalvovia.RalreRa.Business.ListOfValues();
                // Only the list-of-values entry is deleted; any Status element for it in the
                // configuration XML is left untouched.
                listOfValues.DeleteValue("DSTATUS", id);
                return;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }
        #endregion

        /// <summary>
        /// Workflow has no type definition; every call throws NotImplementedException.
        /// </summary>
        internal override IshTypeDefinition GetIshTypeDefinition(ISHType ishType, MetadataBindings metadataBindings, bool enableSmartTagging)
        {
            throw new NotImplementedException("IshType definition is not applicable to type " + GetType().Name);
        }

        protected override List<string> InitializeSystemFields(crudMode crudMode)
        {
            throw new NotImplementedException(string.Empty);
        }
    }
}
