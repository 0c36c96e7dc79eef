using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.API25.Base {
    public abstract partial class APIClass {
        #region Internal helper try/catch
        /// <summary>
        /// Shared body of the ThrowOnException helpers: runs funcToExecute when given, else actionToExecute,
        /// and turns a TException into the exception made by exceptionToThrow; other exceptions pass unchanged.
        /// </summary>
        private TResult ThrowOnException<TException, TResult>(Func<TResult> funcToExecute, Action actionToExecute, Func<TException, DalvoviaException> exceptionToThrow) where TException : Exception {
            try {
                if ( funcToExecute != null ) {
                    return funcToExecute();
                }
                actionToExecute();
                return default(TResult);
            }
            catch ( TException exception ) {
                throw exceptionToThrow(exception);
            }
        }
        #endregion Internal helper try/catch
    }
}
