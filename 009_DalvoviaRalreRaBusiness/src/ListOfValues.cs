/*
 * Reads lists of values (LOVs) and their values, and creates, updates and deletes single values.
 * Reads go through LOVValueManagement or LovValueFactory and wrap the result in IshLovs or
 * IshLovValue. Each write first checks the privilege rule and then ValidateLovWriteAccess, and
 * only then touches data. The write is done inside a TransactionScope that is completed after
 * Flush. A block timestamp cookie is set before the try and reset in finally, so it is reset on
 * every exit path. A DalvoviaException with the unique-constraint resource id becomes
 * ObjectAlreadyExistException, and deletes are retried only on the retryable resource id.
 */
using System;
using System.Transactions;
using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging.Tokens;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.RalreRa.Configuration.Setup;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Core.Helpers;

namespace Dalvovia.RalreRa.Business {
    /// <summary>
    /// Business logic layer of ListOfValues (LOV)
    /// </summary>
    public class ListOfValues : BusinessClass, IListOfValues {
        /// <summary>
        /// CreateValue and UpdateValue compare DalvoviaException.ResourceId with this value; on a
        /// match they log and throw a new ObjectAlreadyExistException that wraps the original and
        /// carries the label, and any other resource id is rethrown unchanged.
        /// </summary>
        private const int UniqueConstraintViolatedResourceId = -108;
        /// <summary>
        /// The only resource id on which DeleteValue tries again; any other DalvoviaException from
        /// a delete attempt leaves the retry loop at once.
        /// </summary>
        private const int RetryableDeleteResourceId = -140;

        /// <summary>
        /// An empty filterLovIds means every LOV is returned; otherwise only the LOVs whose ids are
        /// listed are returned.
        /// </summary>
        public IshLovs RetrieveLists(UniqueStringList filterLovIds) {
            try {
                LogService.MethodEnter();
                LOVValueManagement lovValueManagement = new LOVValueManagement();
                LovList lovs = new LovList();
                // When no LOV's were asked, return all of them.
                if (filterLovIds.Count == 0) {
                    lovs.Add(lovValueManagement.GetLovs(false));
                } else {
                    // Return only the asked sublist of ListOfValues
                    lovs.Add(lovValueManagement.GetLovs(filterLovIds));
                }

                return new IshLovs(lovs);
            } catch (Exception e) {
                LogService.ErrorException(null, e);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        public BorderControl.IshLovValue GetValue(string lovId, string valueId) {
            try {
                LogService.MethodEnter();
                // The LOV definition is resolved through the base class first, and the value is
                // then built from that definition and valueId.
                return new IshLovValue(LovValueFactory.GenerateLovValue(base.GetLovDefinition(lovId), valueId));
            } catch (Exception e) {
                LogService.ErrorException(null, e);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Every definition is resolved before any values are read. Each list's values are then
        /// read with the same activityFilter, and the lists are added in the order lovIds yields
        /// them.
        /// </summary>
        public BorderControl.IshLovs RetrieveValues(UniqueStringList lovIds, ActivityFilter activityFilter) {
            try {
                LogService.MethodEnter();
                List<LOVDefinition> lovDefinitions = new List<LOVDefinition>();
                foreach (string lovId in lovIds) {
                    lovDefinitions.Add(base.GetLovDefinition(lovId));
                }

                LovList lovResults = new LovList();

                LOVValueManagement lovManagement = new LOVValueManagement();
                foreach (LOVDefinition lovDefinition in lovDefinitions) {
                    lovResults.Add(new Lov(lovDefinition, new LovValues(lovManagement.GetLOVValues(lovDefinition.Id, activityFilter))));
                }

                return new IshLovs(lovResults);
            } catch (Exception e) {
                LogService.ErrorException(null, e);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// lovValueId is passed by ref: when the caller gives null or empty, the generated id is
        /// written back, so the caller learns the id of the new value.
        /// </summary>
        public void CreateValue(string lovId, ref string lovValueId, string label, string description) {
            TimerToken logAroundId = LogService.MethodEnter(true);
            // The cookie returned by Set is the one passed to Reset in finally, so the reset
            // happens even when validation or the write throws.
            string blockTimeStampCookie = BlockTimeStampHelper.Set();
            try {
                ValidateRequirePrivilegeValidationRule("VPRIVILEGELISTOFVALUESMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR");
                Lov lov = Lov.Get(lovId);
                ValidateLovWriteAccess(lov);
                if(String.IsNullOrEmpty(lovValueId))
                    lovValueId = LovValueFactory.GenerateLovValueElementName(lov.Element, label);

                using (TransactionScope scope = base.GetTransactionScope(TransactionScopeOption.Required)) {
                    // Complete is called only after Flush returns; if Flush throws, the scope is
                    // disposed without Complete and the transaction is not committed.
                    LovValue lovValue = LovValueFactory.GenerateLovValue(lov, lovValueId, label, description);
                    lovValue.Flush();
                    scope.Complete();
                    LogService.Debug(String.Format("LovValue '{0}' created [lv:{1} lve:{2}]", label, lovValue.Id, lovValueId));
                }
            } catch (Dalvovia.Utilities.Common.Exceptions.DalvoviaException te) {
                // A unique-constraint failure is reported as an existing object named by the
                // label, not by the value id.
                if ((int)te.ResourceId == UniqueConstraintViolatedResourceId) {
                    Dalvovia.Utilities.Common.Exceptions.ObjectAlreadyExistException ex = new Dalvovia.Utilities.Common.Exceptions.ObjectAlreadyExistException(te, label);
                    LogService.ErrorException(null, ex);
                    throw ex;
                } else {
                    LogService.ErrorException(null, te);
                    throw;
                }
            } catch (Exception e) {
                LogService.ErrorException(null, e);
                throw;
            } finally {
                BlockTimeStampHelper.Reset(blockTimeStampCookie);
                LogService.MethodExit(logAroundId);
            }
        }

        /// <summary>
        /// The value is loaded before the transaction opens. Label, description and active flag are
        /// then set together and written by one Flush, so a failure commits none of them. A label
        /// clash is reported as ObjectAlreadyExistException.
        /// </summary>
        public void UpdateValue(string lovId, string lovValueId, string label, string description, bool active) {
            TimerToken logAroundId = LogService.MethodEnter(true);
            string blockTimeStampCookie = BlockTimeStampHelper.Set();
            try {
                ValidateRequirePrivilegeValidationRule("VPRIVILEGELISTOFVALUESMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR");
                Lov lov = Lov.Get(lovId);
                ValidateLovWriteAccess(lov);
                LovValue lovValue = LovValueFactory.GenerateLovValue(lov, lovValueId, true);
                using (TransactionScope scope = base.GetTransactionScope(TransactionScopeOption.Required)) {
                    lovValue.Value = label;
                    lovValue.Description = description;
                    lovValue.IsActive = active;
                    lovValue.Flush();
                    scope.Complete();
                }
            } catch (Dalvovia.Utilities.Common.Exceptions.DalvoviaException te) {
                if ((int)te.ResourceId == UniqueConstraintViolatedResourceId) {
                    Dalvovia.Utilities.Common.Exceptions.ObjectAlreadyExistException ex = new Dalvovia.Utilities.Common.Exceptions.ObjectAlreadyExistException(te, label);
                    LogService.ErrorException(null, ex);
                    throw ex;
                } else {
                    LogService.ErrorException(null, te);
                    throw;
                }
            } catch (Exception e) {
                LogService.ErrorException(null, e);
                throw;
            } finally {
                BlockTimeStampHelper.Reset(blockTimeStampCookie);
                LogService.MethodExit(logAroundId);
            }
        }

        public void DeleteValue(string lovId, string lovValueId) {
            TimerToken logAroundId = LogService.MethodEnter(true);
            string blockTimeStampCookie = BlockTimeStampHelper.Set();
            try {
                ValidateRequirePrivilegeValidationRule("VPRIVILEGELISTOFVALUESMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR");
                Lov lov = Lov.Get(lovId);
                ValidateLovWriteAccess(lov);
                // attempt starts at 1 and is compared with MaximumNumberOfRetryAttempts from the
                // base class, so that limit is the total number of tries, not the number of
                // retries.
                int attempt = 1;
                // The loop ends only by the return after a committed delete or by a rethrow; there
                // is no other exit.
                while (true) {
                    try {
                        // A new LovValue is generated on every pass, so a retry does not reuse the
                        // object from the failed attempt.
                        LovValue lovValue = LovValueFactory.GenerateLovValue(lov, lovValueId, true);
                        LogService.Info(String.Format("Deleting '{0}' [attempt:{1}]", lovValueId, attempt));
                        using (TransactionScope scope = base.GetTransactionScope(TransactionScopeOption.Required)) {
                            lovValue.FlagForDeletion();
                            lovValue.Flush();
                            scope.Complete();
                        }
                        return; // Only way out!
                    } catch (Dalvovia.Utilities.Common.Exceptions.DalvoviaException te) {
                        if ((int)te.ResourceId != RetryableDeleteResourceId) // Only trying again for unique and LOV-Key-init-deadlocks
                            throw;
                        else if (attempt >= MaximumNumberOfRetryAttempts) {
                            LogService.Error<Dalvovia.Utilities.Common.Exceptions.DalvoviaException>(String.Format("Deleting '{0}' failed after {1} attempts", lovValueId, attempt), te);
                            throw;
                        } else {
                            LogService.Warn(String.Format("Deleting '{0}' failed [attempt:{1}]: {2}", lovValueId, attempt, te.InvariantMessage));
                        }
                    }
                    // Two bounds derived from the attempt number are passed to GetNextWaitTime:
                    // after attempt 1 they are 1 s and 3 s, after attempt 2 they are 2 s and 4 s,
                    // so later retries are given longer bounds.
                    TimeSpan wait = ProjectConfiguration.Current.GetNextWaitTime(new TimeSpan(0, 0, attempt), new TimeSpan(0, 0, attempt + 2));
                    attempt++;
                    LogService.Info(String.Format("Retrying delete of '{0}' after sleeping {1}ms [nextAttempt:{2}]", lovValueId, wait.TotalMilliseconds, attempt));
                    // Sleep blocks the calling thread for the whole wait, and this happens while
                    // the block timestamp cookie is still set.
                    System.Threading.Thread.Sleep(wait);
                }
            } catch (Exception e) {
                LogService.ErrorException(null, e);
                throw;
            } finally {
                BlockTimeStampHelper.Reset(blockTimeStampCookie);
                LogService.MethodExit(logAroundId);
            }
        }

        #region Abstract members of BusinessClass
        /// <summary>
        /// LOVs have no IshType definition, so this override always throws.
        /// </summary>
        internal override BorderControl.Settings.IshTypeDefinition GetIshTypeDefinition(ISHType ishType, Components.Settings.Extension.MetadataBindings metadataBindings, bool enableSmartTagging) {
            throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("IshType definition is not applicable to type " + this.GetType().Name);
        }

        protected override List<string> InitializeSystemFields(crudMode crudMode) {
            throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException(""); // LOV doesnt need these
        }
        /// <summary>
        /// The list is built again on every call, so changes to InitializeObjectLovs take effect
        /// without any cached state.
        /// </summary>
        private static bool IsObjectLov(string element) { return InitializeObjectLovs().Contains(element); }
        /// <summary>
        /// These six elements are LOVs whose values are maintained by other APIs, and
        /// ValidateLovWriteAccess refuses direct writes to them.
        /// </summary>
        private static UniqueStringList InitializeObjectLovs() {
            UniqueStringList systemObjectLovsMetadata = new UniqueStringList();
            systemObjectLovsMetadata.Add("DDOCUMENTRELEASE");
            systemObjectLovsMetadata.Add("DOUTPUTFORMATNAME");
            systemObjectLovsMetadata.Add("DUSERGROUP");
            systemObjectLovsMetadata.Add("USERNAME");
            systemObjectLovsMetadata.Add("DUSERROLE");
            systemObjectLovsMetadata.Add("DEDTNAME");
            return systemObjectLovsMetadata;
        }
        private static void ValidateLovWriteAccess(Lov lov) {
            // DSTATUS returns before the read-only check, so its values can be written even if the
            // LOV reports itself read-only.
            if (lov.Element == "DSTATUS") // explicitly allowed
                return;
            if (lov.ReadOnly() || IsObjectLov(lov.Element)) { 
                // A read-only LOV that is not in the system object list matches no case and gets
                // an empty suffix.
                string suffix = String.Empty;
                switch (lov.Element) {
                    case "DDOCUMENTRELEASE":
                        suffix = "Use the Baseline API to create, update or delete baselines.";
                        break;
                    case "DOUTPUTFORMATNAME":
                        suffix = "Use the OutputFormat API to create, update or delete output formats.";
                        break;
                    case "DUSERGROUP":
                        suffix = "Use the UserGroup API to create, update or delete user groups.";
                        break;
                    case "USERNAME":
                        suffix = "Use the User API to create, update or delete users.";
                        break;
                    case "DUSERROLE":
                        suffix = "Use the UserRole API to create, update or delete user roles.";
                        break;
                    case "DEDTNAME":
                        suffix = "Use the EDT API to create, update or delete EDTs.";
                        break;
                    default:
                        break;
                }
                // The exception names the LOV element and, for system object LOVs, the API that
                // should be used instead.
                throw new NoWriteAccessOnSystemObjectException("lov", lov.Element, suffix);
            }
        }
        #endregion
    }
}
