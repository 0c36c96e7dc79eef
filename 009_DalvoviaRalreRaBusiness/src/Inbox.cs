using System;
using System.Linq;
using System.Collections.Generic;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Plugins.SDK;

namespace Dalvovia.RalreRa.Business {
    /// <summary>
    /// Business logic layer of Inbox including reading what documents can enter an inbox, as well current content of the inbox.
    /// </summary>
    public class Inbox : BusinessClass, IInbox {
        /// <summary>
        /// Get all definitions of inboxes configured for users of the UserRole
        /// </summary>
        /// <returns>An inbox list, each inbox is a definition</returns>
        public IList<BorderControl.IshInboxDefinition> GetInboxDefinitions() {
            try {
                LogService.MethodEnter();
                Components.Settings.Inbox.InboxConfiguration inboxConfiguration = Components.Settings.Inbox.InboxConfiguration.Get();
                Configuration.LOVValues statusRegistry = new Core.Management.LOVValueManagement().GetLOVValues(GetLovDefinition("DSTATUS").Id, Core.ActivityFilter.None);
                List<BorderControl.IshInboxDefinition> inboxes = new List<BorderControl.IshInboxDefinition>();
                List<string> userRoles = Core.CallContext.RepositoryContext.UserContext.UserRoles.ToStringList();
                foreach (Components.Settings.Inbox.InboxDefinition inbox in inboxConfiguration.Inboxes) {
                    // A definition object is built for every configured inbox, but only those
                    // whose role the user holds are returned; the others are discarded.
                    BorderControl.IshInboxDefinition ishInboxDefinition = new BorderControl.IshInboxDefinition(inbox.Id, inbox.Name);
                    // Role matching is an exact, case-sensitive string comparison against the
                    // user's role list.
                    if (userRoles.Contains(inbox.UserRole)) {
                        ishInboxDefinition.IshTypes = inbox.IshTypes;
                        // An inbox with no target statuses is still returned, with an empty status
                        // list.
                        if (inbox.ToStatuses != null)
                            foreach (KeyValuePair<string, string> toStatus in inbox.ToStatuses) {
                                // Each target status value is resolved against the DSTATUS list
                                // read once before the loop, so every inbox shares one lookup.
                                BorderControl.IshLovValue ishLovValue = new BorderControl.IshLovValue(new Components.LovObjects.LovValue(statusRegistry.Get(toStatus.Value)));
                                BorderControl.IshToStatus ishToStatus = new BorderControl.IshToStatus(toStatus.Key, ishLovValue);
                                ishInboxDefinition.ToStatuses.Add(ishToStatus);
                            }
                        inboxes.Add(ishInboxDefinition);
                    }
                }
                return inboxes;
            } catch (Exception e) {
                LogService.ErrorException(null, e);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Get the IshObject list content of the requested inbox.
        /// </summary>
        /// <param name="inboxName">Name of the wanted inbox.</param>
        /// <param name="ishRequestedFields">Wanted minimal return values of each item in the inbox.</param>
        /// <returns>All IshObjects in the inbox identified by inboxName</returns>
        public BorderControl.IshObject.IshObjects GetInboxContentByName(string inboxName, BorderControl.Fields.IshRequestedFields ishRequestedFields) {
            try {
                LogService.MethodEnter();
                Components.Settings.Inbox.InboxDefinition inboxDefinition;
                // The lookup result is checked for null rather than the return value of
                // TryGetValueByName, so an unknown name fails with InvalidObjectException.
                Components.Settings.Inbox.InboxConfiguration.Get().Inboxes.TryGetValueByName(inboxName, out inboxDefinition);
                if (inboxDefinition == null)
                    throw new Dalvovia.Utilities.Common.Exceptions.InvalidObjectException("Inbox name", inboxName, "inboxName", inboxName);
                return GetInboxContent(inboxDefinition, ishRequestedFields);
            } catch (Exception e) {
                LogService.ErrorException(null, e);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }
        /// <summary>
        /// Get the IshObject list content of the requested inbox.
        /// </summary>
        /// <param name="inboxId">Id of the wanted inbox.</param>
        /// <returns>All IshObjects in the inbox identified by inboxId</returns>
        public BorderControl.IshObject.IshObjects GetInboxContentById(string inboxId) {
            try {
                LogService.MethodEnter();
                // Callers by id cannot choose fields; only the language-level DOC-LANGUAGE field
                // is requested.
                BorderControl.Fields.IshRequestedFields ishRequestedFields = new BorderControl.Fields.IshRequestedFields() {
                    new BorderControl.Fields.IshRequestedField("DOC-LANGUAGE",Configuration.ISHLevel.Language)
                };
                Components.Settings.Inbox.InboxDefinition inboxDefinition;
                // An unknown id fails with InvalidObjectException in the same way as an unknown
                // name.
                Components.Settings.Inbox.InboxConfiguration.Get().Inboxes.TryGetValueById(inboxId, out inboxDefinition);
                if (inboxDefinition == null)
                    throw new Dalvovia.Utilities.Common.Exceptions.InvalidObjectException("Inbox id", inboxId, "inboxId", inboxId);
                return GetInboxContent(inboxDefinition, ishRequestedFields);
            } catch (Exception e) {
                LogService.ErrorException(null, e);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Get a list of all inbox names
        /// </summary>
        /// <returns>inbox names in a list</returns>
        public IList<string> GetInboxNames() {
            try {
                LogService.MethodEnter();
                // Names come from GetInboxDefinitions, so only inboxes visible to the current
                // user's roles are listed.
                return this.GetInboxDefinitions().Select(x => x.Name).ToList();
            } catch (Exception e) {
                LogService.ErrorException(null, e);
                throw;
            } finally {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Find the valid IshObject list with given search parameters and the given inbox definition.
        /// </summary>
        /// <param name="inboxDefinition">Representation of inbox, including its RDBMS name, types, fields and values</param>
        /// <param name="ishRequestedFields">Wanted minimal return values of each item in the inbox</param>
        /// <returns>All IshObjects in the inbox (also identified by inboxName)</returns>
        static private BorderControl.IshObject.IshObjects GetInboxContent(Components.Settings.Inbox.InboxDefinition inboxDefinition, BorderControl.Fields.IshRequestedFields ishRequestedFields) {
            DocumentObject documentObject = new DocumentObject();

            // A unique list keeps each type once even if the inbox definition repeats it.
            Dalvovia.Utilities.Common.UniqueList<BorderControl.IshType> ishTypes = new Dalvovia.Utilities.Common.UniqueList<BorderControl.IshType>();
            foreach (Configuration.ISHType ishType in inboxDefinition.IshTypes) {
                ishTypes.Add(ToIshType(ishType));
            }

            BorderControl.Fields.IshFilterFields filterFields = new BorderControl.Fields.IshFilterFields(string.Empty);
            foreach (Components.Settings.Inbox.IshField inboxField in inboxDefinition.IshFields) {
                // When a field's values contain "$ME", all other values of that field are dropped
                // and the filter matches the current user id only, as an id-typed value;
                // SingleOrDefault throws if "$ME" appears more than once.
                filterFields.Add(inboxField.Values.SingleOrDefault(x => x == "$ME") != null ? // Replace the "$ME" by the current user id
                                    new BorderControl.Fields.IshFilterField(inboxField.FieldDefinition.Element, inboxField.IshLevel, inboxField.IshOperator, new Dalvovia.Utilities.Common.UniqueStringList(Core.CallContext.RepositoryContext.UserContext.UserId), Configuration.IshValueType.id) :
                                    new BorderControl.Fields.IshFilterField(inboxField.FieldDefinition.Element, inboxField.IshLevel, inboxField.IshOperator, inboxField.Values, inboxField.IshValueType)
                                );
            }

            // Only the drafts and the latest released version of each object are searched (not the
            // out-of-date versions), and every configured field filter must hold for an object to
            // be in the inbox.
            return documentObject.Find(ishTypes, Core.StatusFilter.DraftOrLatestReleasedVersions, filterFields, ishRequestedFields, false, null);
        }

        /// <summary>
        /// Convert an IshType to the type supported by the iSHType attribute
        /// </summary>
        /// <param name="ishType">IshType from the rdbms</param>
        /// <returns>IshType as registered in the changeset</returns>
        static private BorderControl.IshType ToIshType(Configuration.ISHType ishType) {
            return new BorderControl.IshType("ishType", ishType, false);
        }

        #region Abstract members of BusinessClass

        internal override BorderControl.Settings.IshTypeDefinition GetIshTypeDefinition(Configuration.ISHType ishType, Components.Settings.Extension.MetadataBindings metadataBindings, bool enableSmartTagging) {
            // Inbox has no type definition of its own, so this always throws.
            throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("IshType definition is not applicable to type " + this.GetType().Name);
        }
        protected override List<string> InitializeSystemFields(crudMode crudMode) {
            // Always throws; inbox content is only read, never created or changed, so system
            // fields are not used.
            throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException(""); // Inbox doesnt need these
        }
        #endregion
    }
}
