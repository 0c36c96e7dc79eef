/*
 * Reads and maintains translation job templates held in a template table: retrieve all rows,
 * insert a batch, delete every template, or delete one identified by job type and alias. Each
 * write checks the system administrator privilege first and then does its table work inside a
 * required transaction scope that is completed only after all operations succeed, so an exception
 * skips Complete and this scope commits nothing. Each method wraps its body in method enter and
 * exit logging and logs, then rethrows, exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Transactions;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.IshTranslationJob;
using Dalvovia.RalreRa.BorderControl.Settings;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Components.Settings.Extension;
using Dalvovia.RalreRa.Components.TranslationJobObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Table.Depositor;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Core.Table.Selector;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging.Tokens;
using TableDef = Dalvovia.RalreRa.Components.TranslationJobObjects.TranslationTemplate;
using NotImplementedException = Dalvovia.Utilities.Common.Exceptions.NotImplementedException;

namespace Dalvovia.RalreRa.Business
{
    /// <summary>
    /// Business logic class for handling translation templates.
    /// </summary>
    public class TranslationTemplate : BusinessClass
    {
        /// <summary>
        /// Returns all translation templates.
        /// </summary>
        /// <returns>An <see cref="IshTranslationJobTemplates"/> instance containing the translation templates.</returns>
        public IshTranslationJobTemplates Retrieve()
        {
            // The token is closed in the finally block, so method exit is logged on both success
            // and failure.
            var logToken = LogService.MethodEnter(true);
            try
            {
                // Starts from an empty collection built with a null argument; rows from the table
                // are added one by one below.
                var templates = new IshTranslationJobTemplates(null);
                var tableSelector = new Core.Table.Selector.TableSelector();
                // An empty filter and empty field values select every row of the template table
                // with no narrowing.
                foreach (FilterResultSetEntry row in tableSelector.Retrieve(TableDef.TemplateTableDefinition, new Core.Table.FilterFieldValues.FilterTableFieldValues(), new TableFieldValues()))
                {
                    // Each table row is wrapped in a component object and then in the border-layer
                    // template type before being added.
                    var template = new IshTranslationJobTemplate(new Components.TranslationJobObjects.TranslationTemplate(row));
                    templates.Add(template);
                }

                return templates;
            }
            catch (Exception e)
            {
                LogService.ErrorException(null, e);
                throw;
            }
            finally
            {
                LogService.MethodExit(logToken);
            }
        }

        /// <summary>
        /// Creates a number of new translation templates.
        /// </summary>
        /// <param name="templates">The template(s) to be created.</param>
        public void Create(IshTranslationJobTemplates templates)
        {
            var logToken = LogService.MethodEnter(true);
            try
            {
                // The privilege is checked before the transaction scope opens, so a caller without
                // it fails before any insert is attempted.
                ValidateRequirePrivilegeValidationRule("VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGESYSTEMADMINISTRATOR");
                // With Required the scope joins an ambient transaction when there is one;
                // otherwise it starts its own.
                using (TransactionScope scope = GetTransactionScope(TransactionScopeOption.Required))
                {
                    var depositorService = new TableDepositor();

                    // All inserts share one scope; if any insert throws, Complete is never reached
                    // and none of the batch is committed by this scope.
                    foreach (IshTranslationJobTemplate template in templates)
                    {
                        // The template's Data bytes are handed to the depositor as a stream
                        // together with the component holding its column values.
                        depositorService.Insert(template.Component, new MemoryStream(template.Data));
                    }
                    scope.Complete();
                }

                LogService.Debug("Templates created");
            }
            catch (Exception e)
            {
                LogService.ErrorException(null, e);
                throw;
            }
            finally
            {
                LogService.MethodExit(logToken);
            }
        }

        /// <summary>
        /// Deleting all the job templates
        /// </summary>
        public void Delete()
        {
            var logToken = LogService.MethodEnter(true);
            try
            {
                ValidateRequirePrivilegeValidationRule("VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGESYSTEMADMINISTRATOR");
                using (var scope = GetTransactionScope(TransactionScopeOption.Required))
                {
                    var depositorService = new TableDepositor();
                    // An empty condition list is used here to delete every template, unlike the
                    // overload below, which narrows the delete by two columns.
                    depositorService.Delete(TableDef.TemplateTableDefinition, new List<TableFieldValue>());

                    scope.Complete();
                }

                LogService.Debug("Templates deleted");
            }
            catch (Exception e)
            {
                LogService.ErrorException(null,e); 
                throw;
            }
            finally
            {
                LogService.MethodExit(logToken);
            }
        }

        /// <summary>
        /// Deleting a specific job template
        /// </summary>
        /// <param name="translationJobType">The job type of the template</param>
        /// <param name="alias">The alias of the template</param>
        public void Delete(IshLovValue translationJobType, string alias)
        {
            var logToken = LogService.MethodEnter(true);
            try
            {
                // Same privilege check as Create, done before the scope opens so nothing is
                // deleted for an unauthorised caller.
                ValidateRequirePrivilegeValidationRule("VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGESYSTEMADMINISTRATOR");
                using (var scope = GetTransactionScope(TransactionScopeOption.Required))
                {
                    // Both column definitions come from the ISH_TRANSJOBTEMPLATE table; the job
                    // type condition uses the value's Id, not its label.
                    var colDefTranslationJobType = ProjectConfiguration.Current.GetColumnDefinition("ISH_TRANSJOBTEMPLATE", "TRANSJOBTYPE"); 
                    var colDefAlias = ProjectConfiguration.Current.GetColumnDefinition("ISH_TRANSJOBTEMPLATE", "ALIAS"); 
                    var tableFieldValueTranslationJobType = TableFieldValueFactory.GenerateTableFieldValue(colDefTranslationJobType, translationJobType.Id); 
                    var tableFieldValueAlias = TableFieldValueFactory.GenerateTableFieldValue(colDefAlias, alias); 
                    var depositorService = new TableDepositor();
                    // Both conditions are passed together, so only a template with this job type
                    // and this alias is targeted.
                    depositorService.Delete(TableDef.TemplateTableDefinition, new List<TableFieldValue>() { tableFieldValueTranslationJobType, tableFieldValueAlias });

                    scope.Complete();
                }

                LogService.Debug("Templates deleted");
            }
            catch (Exception e)
            {
                LogService.ErrorException(null,e); 
                throw;
            }
            finally
            {
                LogService.MethodExit(logToken);
            }
        }

        /// <summary>
        /// Get the IshTypeDefinition
        /// </summary>
        internal override IshTypeDefinition GetIshTypeDefinition(ISHType ishType, MetadataBindings metadataBindings, bool enableSmartTagging)
        {
            throw new NotImplementedException("IshType definition is not applicable to type " + GetType().Name);
        }

        /// <summary>
        /// Identifies the SystemFields
        /// </summary>
        /// <returns>New list containing the columns</returns>
        protected override List<string> InitializeSystemFields(crudMode crudMode)
        {
            // Templates have no system fields, so an empty list is returned instead of throwing as
            // the other business class does.
            return new List<string>() { };
        }
    }
}
