using System;

using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Common.Exceptions;

using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Identity.Interfaces;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.Fields;

namespace Dalvovia.RalreRa.API25.Base {
    public abstract partial class APIClass : BaseDisposableService {
        protected virtual Dalvovia.RalreRa.BorderControl.StringConformMode GetNameStringConformMode() => Dalvovia.RalreRa.BorderControl.StringConformMode.None;

        /// <summary>
        /// Defaults to the ambient authorization; only the protected constructor replaces it.
        /// InitializeMethod reads Authorization.Current directly, not this field.
        /// </summary>
        private readonly IAuthorizationService _authorizationService = Authorization.Current;

        public APIClass(bool initializeCallContext) {
            if (initializeCallContext) {
                Contract.InitializeCallContext(null);
            }
        }

        /// <summary>
        /// Passing logService to the base replaces the static LogService for every instance of
        /// every derived service, not just this one.
        /// </summary>
        protected APIClass(IAuthorizationService authorizationService, ILogService logService, bool initializeCallContext) : base(logService) {
            _authorizationService = authorizationService;
            if (initializeCallContext) {
                Contract.InitializeCallContext(null);
            }
        }

        protected void InitializeMethod() {
            // The cache is refreshed only once a user is initialized, so calls made before that
            // see whatever the cache already holds.
            if ( Authorization.Current.IsUserInitialized ) {
                CallContext.RepositoryContext.Cache.Refresh();
            }
        }
        
        #region Helper greater code styling each method
        /// <summary>
        /// Facade on ProjectConfiguration to get a Lov definition
        /// </summary>
        protected Dalvovia.RalreRa.Configuration.Setup.LOV.LOVDefinition GetLovDefinition(string lovId) {
            return ProjectConfiguration.Current.GetLOVDefinition(lovId);
        }
        protected static ObjectIsReadOnlyException CreateObjectIsReadOnlyException(DalvoviaException innerException, string objectParameter, string objectNameParameter, string objectTypeName) {
            // A null innerException is tolerated here, and the reason is then null.
            // objectNameParameter is passed twice, in both the name and the trailing name
            // position.
            return new ObjectIsReadOnlyException(innerException, objectParameter, objectNameParameter, innerException?.GetParameter("reason"), string.Empty, objectNameParameter, objectTypeName);
        }
        /// <summary>
        /// Generic name validation
        /// </summary>
        /// <param name="objectName">Name of the object or field being validated</param>
        /// <param name="name">Name to be validated</param>
        /// <param name="allowEmpty">Depending on the validation allow empty name or not</param>
        /// <returns>Working name</returns>
        protected string ValidateName(string objectName, string name, bool allowEmpty) {
            // Each derived service decides how strictly names are conformed; the rule for empty
            // names comes from allowEmpty alone.
            Dalvovia.RalreRa.BorderControl.StringConformMode stringConformMode = this.GetNameStringConformMode();
            return ValidateHelper.ValidateName(objectName, name, allowEmpty, stringConformMode);
        }
        /// <summary>
        /// These factories are virtual so derived services or tests can substitute their own
        /// field-set construction from the XML.
        /// </summary>
        protected virtual IshRequestedFields CreateIshRequestedFields(string xmlRequestedMetadata) => new IshRequestedFields(xmlRequestedMetadata);
        protected virtual IshFilterFields CreateIshFilterFields(string xmlMetadataFilter) => new IshFilterFields(xmlMetadataFilter);
        protected virtual IshRequiredCurrentFields CreateIshRequiredCurrentFields(string xmlMetadataFilter) => new IshRequiredCurrentFields(xmlMetadataFilter);
        /// <summary>
        /// The second constructor argument is always null here.
        /// </summary>
        protected virtual IshFields CreateIshFields(string xmlMetadata) => new IshFields(xmlMetadata, null);
        #endregion

        #region Internal helper try/catch
        /// <summary>
        /// Exception handling helper to reduce code duplication
        /// </summary>
        /// <typeparam name="TException">Exception type to capture</typeparam>
        /// <param name="actionToExecute">Action to try and execute within try/catch on exception try-catch block</param>
        /// <param name="exceptionToThrow">Function that can transform the original exception into something else.</param>
        protected void ThrowOnException<TException>(Action actionToExecute, Func<TException, DalvoviaException> exceptionToThrow) where TException : Exception {
            // This is checked here because the shared overload receives one delegate as null by
            // design and could not tell which one the caller omitted.
            if ( actionToExecute == null ) {
                throw new ArgumentNullException(nameof(actionToExecute));
            }
            // object is only a placeholder result type; the function slot is null, so the action
            // path is taken.
            ThrowOnException<TException, object>(null, actionToExecute, exceptionToThrow);
        }
        /// <summary>
        /// Exception handling helper to reduce code duplication
        /// </summary>
        /// <typeparam name="TException">Exception type to capture</typeparam>
        /// <typeparam name="TResult">Result type of the funcToCall callback</typeparam>
        /// <param name="funcToExecute">Function to try and execute within try/catch on exception try-catch block</param>
        /// <param name="exceptionToThrow">Function that can transform the original exception into something else.</param>
        /// <returns>Returns the function result value</returns>
        protected TResult ThrowOnException<TException, TResult>(Func<TResult> funcToExecute, Func<TException, DalvoviaException> exceptionToThrow) where TException : Exception {
            if ( funcToExecute == null ) {
                throw new ArgumentNullException(nameof(funcToExecute));
            }
            // The action slot is null, so the function path is taken and its result is returned.
            return ThrowOnException<TException, TResult>(funcToExecute, null, exceptionToThrow);
        }
        #endregion Internal helper try/catch
    }
}
