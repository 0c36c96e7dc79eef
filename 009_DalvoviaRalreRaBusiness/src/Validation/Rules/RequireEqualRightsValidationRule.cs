/*
 * Decides whether an object may move from one folder to another without loosening access rules.
 * Callers wrap the source and destination folders in RequireEqualRightsResource and pass it as the
 * context resource. IsRuleValid compares the folders' read access lists first, and their user
 * groups only when read access is compatible. It hands the base class a factory for
 * SecurityRuleViolatedInTargetFolderException and traces the outcome with both folder names and
 * the user name.
 */
using Dalvovia.RalreRa.Business.Validation.Rules.Base;
using Dalvovia.RalreRa.Components.FolderObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using System;

namespace Dalvovia.RalreRa.Business.Validation.Rules
{
    using Folder = Dalvovia.RalreRa.Components.FolderObjects.Folder;
    /// <summary>
    /// Pairs a source and destination folder; the constructor rejects null for either, so every
    /// instance has both set.
    /// </summary>
    internal sealed class RequireEqualRightsResource
    {
        internal RequireEqualRightsResource(Folder fromFolder, Folder toFolder)
        {
            FromFolder = fromFolder ?? throw new ArgumentNullException("fromFolder");
            ToFolder = toFolder ?? throw new ArgumentNullException("toFolder");
        }

        internal Folder FromFolder { get; }

        internal Folder ToFolder { get; }
    }

    public sealed class RequireEqualRightsValidationRule : PrivilegeValidationRule
    {
        public RequireEqualRightsValidationRule(params string[] excludePrivileges) : base(nameof(RequireEqualRightsValidationRule), excludePrivileges) { }

        protected override bool IsRuleValid(IValidationContext context, out Func<Exception> createValidationException)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (context.UserContext == null)
            {
                throw new ArgumentNullException("context", "UserContext is null.");
            }
            if (context.Resource == null)
            {
                throw new ArgumentNullException("context", "Resource is null.");
            }
            // Any other resource type, including a bare Folder, is rejected with ArgumentException
            // rather than failing validation.
            RequireEqualRightsResource resource = context.Resource as RequireEqualRightsResource;
            if (resource == null)
            {
                throw new ArgumentException(string.Format("A {0} of type '{1}' is not supported by rule '{2}'.", "Resource", context.Resource.GetType(), "RequireEqualRightsValidationRule"), "context");
            }

            // The factory is assigned before any folder is read, so it is set on every path that
            // returns.
            createValidationException = () =>
            {
                return new SecurityRuleViolatedInTargetFolderException();
            };

            Folder toFolder = resource.ToFolder;
            Folder fromFolder = resource.FromFolder;
            bool result = true;

            // The destination's read access goes in as the parent list and the source's as the
            // list to check. Moving into a restricted folder therefore needs every source read
            // access entry to be in the destination's list.
            if (!NoConflictingReadAccessWithParentFolder(toFolder.ReadAccess.Value, fromFolder.ReadAccess.Value))
            {
                result = false;
            }
            else if (fromFolder.UserGroup != toFolder.UserGroup && toFolder.UserGroup.Count() > 0)
            {
                result = false;
            }

            if(result)
            {
                LogService.Trace("{rule}: moving an object from the folder '{currentFolderName}' to the folder '{destinationFolderName}' is allowed for '{userName}'.", RuleName, fromFolder.Name, toFolder.Name, context.UserContext.UserName);
            }
            else
            {
                LogService.Trace(
                    "{rule}: moving an object from the folder '{currentFolderName}' to the folder '{destinationFolderName}' is not allowed for '{userName}'.",
                    RuleName,
                    fromFolder.Name,
                    toFolder.Name,
                    context.UserContext.UserName);
            }
            return result;
        }

        /// <summary>
        /// When the parent folder restricts read access, checks that every read access entry is also in the parent folder's read access list.
        /// </summary>
        private static bool NoConflictingReadAccessWithParentFolder(LOVValues parentReadAccess, LOVValues readAccess)
        {
            bool allReadAccessesAreInParentFolder = true;
            if (parentReadAccess.Count > 0)
            {
                if (readAccess.Count == 0)
                {
                    allReadAccessesAreInParentFolder = false;
                }
                else
                {
                    foreach (var access in readAccess)
                    {
                        // Check whether current selected user is in parent read access list or not.
                        if (!parentReadAccess.ContainsKey(access.Id))
                        {
                            allReadAccessesAreInParentFolder = false;
                            break;
                        }
                    }
                }
                return allReadAccessesAreInParentFolder;
            }
            return true;
        }
    }
}
