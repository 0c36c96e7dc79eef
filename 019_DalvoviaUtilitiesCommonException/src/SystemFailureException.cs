/*
 * Defines error types for system, database, sign-in, password and session failures, each a thin
 * DalvoviaException subclass that supplies its own resource id and built-in English description.
 * Constructors come in pairs: one builds the error alone, the other also records the causing
 * exception, and both assign the same description and parameters, so the choice of overload
 * affects only InnerException. Types that take arguments fill placeholders named after them, which
 * the base class resolves into Message and ResolveVariables(). RalreRaAggregateException also
 * keeps a read-only list of several causes and uses the first of them as InnerException.
 */
using System;
using System.Collections.Generic;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// A free-text reason is appended after the fixed sentence, e.g. reason "Timeout." gives: An
    /// unexpected system failure occurred. Timeout.
    /// </summary>
    public class SystemFailureException : DalvoviaException
    {
        public SystemFailureException(string reasonParameter)
            : base(ExceptionConstants.ResourceIds.SystemFailure)
        {
            BaseDescription = "An unexpected system failure occurred. {reason}";
            SetParameter("reason", reasonParameter);
        }
        public SystemFailureException(System.Exception innerException, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.SystemFailure, innerException)
        {
            BaseDescription = "An unexpected system failure occurred. {reason}";
            SetParameter("reason", reasonParameter);
        }
    }


    /// <summary>
    /// Carries no parameters; the AccessDenied id and the fixed text "Access is denied." are its
    /// whole payload.
    /// </summary>
    public class AccessDeniedException : DalvoviaException
    {
        public AccessDeniedException()
            : base(ExceptionConstants.ResourceIds.AccessDenied)
        {
            BaseDescription = "Access is denied.";
        }
        public AccessDeniedException(System.Exception innerException)
            : base(ExceptionConstants.ResourceIds.AccessDenied, innerException)
        {
            BaseDescription = "Access is denied.";
        }
    }


    /// <summary>
    /// The reason parameter is appended to the fixed sentence about the failed database connection,
    /// so callers can add detail without changing the template.
    /// </summary>
    public class DBNoConnectionException : DalvoviaException
    {
        public DBNoConnectionException(string reasonParameter)
            : base(ExceptionConstants.ResourceIds.DBNoConnection)
        {
            BaseDescription = "No connection could be made to the database. {reason}";
            SetParameter("reason", reasonParameter);
        }
        public DBNoConnectionException(System.Exception innerException, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.DBNoConnection, innerException)
        {
            BaseDescription = "No connection could be made to the database. {reason}";
            SetParameter("reason", reasonParameter);
        }
    }


    /// <summary>
    /// Signals that sign-in is blocked after too many attempts; the fixed description tells the
    /// user to have an administrator unlock the account, and there are no parameters.
    /// </summary>
    public class AccessDeniedPasswordLockException : DalvoviaException
    {
        public AccessDeniedPasswordLockException()
            : base(ExceptionConstants.ResourceIds.AccessDeniedPasswordLock)
        {
            BaseDescription = "The maximum number of sign-in attempts has been reached. Please contact your system administrator to unlock your account.";
        }
        public AccessDeniedPasswordLockException(System.Exception innerException)
            : base(ExceptionConstants.ResourceIds.AccessDeniedPasswordLock, innerException)
        {
            BaseDescription = "The maximum number of sign-in attempts has been reached. Please contact your system administrator to unlock your account.";
        }
    }


    /// <summary>
    /// Signals an expired password; it has no parameters, only the AccessDeniedPasswordAgedOut id
    /// and its fixed text.
    /// </summary>
    public class AccessDeniedPasswordAgedOutException : DalvoviaException
    {
        public AccessDeniedPasswordAgedOutException()
            : base(ExceptionConstants.ResourceIds.AccessDeniedPasswordAgedOut)
        {
            BaseDescription = "Your password has expired. Please enter a new password or contact your system administrator.";
        }
        public AccessDeniedPasswordAgedOutException(System.Exception innerException)
            : base(ExceptionConstants.ResourceIds.AccessDeniedPasswordAgedOut, innerException)
        {
            BaseDescription = "Your password has expired. Please enter a new password or contact your system administrator.";
        }
    }


    /// <summary>
    /// Signals a disabled account with no parameters; both constructors assign identical text.
    /// </summary>
    public class AccessDeniedUserDisabledException : DalvoviaException
    {
        public AccessDeniedUserDisabledException()
            : base(ExceptionConstants.ResourceIds.AccessDeniedUserDisabled)
        {
            BaseDescription = "Your account has been disabled. Please see your system administrator.";
        }
        public AccessDeniedUserDisabledException(System.Exception innerException)
            : base(ExceptionConstants.ResourceIds.AccessDeniedUserDisabled, innerException)
        {
            BaseDescription = "Your account has been disabled. Please see your system administrator.";
        }
    }


    /// <summary>
    /// Signals a password that is too long; unlike the too-short case below, it carries no limit
    /// value in its text.
    /// </summary>
    public class NewPasswordPasswordTooLargeException : DalvoviaException
    {
        public NewPasswordPasswordTooLargeException()
            : base(ExceptionConstants.ResourceIds.NewPasswordPasswordTooLarge)
        {
            BaseDescription = "The provided password is too long.";
        }
        public NewPasswordPasswordTooLargeException(System.Exception innerException)
            : base(ExceptionConstants.ResourceIds.NewPasswordPasswordTooLarge, innerException)
        {
            BaseDescription = "The provided password is too long.";
        }
    }


    /// <summary>
    /// The minimum length arrives as a string and is inserted verbatim, e.g. "8" gives [min.
    /// length:8].
    /// </summary>
    public class NewPasswordPasswordTooSmallException : DalvoviaException
    {
        public NewPasswordPasswordTooSmallException(string lengthParameter)
            : base(ExceptionConstants.ResourceIds.NewPasswordPasswordTooSmall)
        {
            BaseDescription = "The provided password is too short [min. length:{length}].";
            SetParameter("length", lengthParameter);
        }
        public NewPasswordPasswordTooSmallException(System.Exception innerException, string lengthParameter)
            : base(ExceptionConstants.ResourceIds.NewPasswordPasswordTooSmall, innerException)
        {
            BaseDescription = "The provided password is too short [min. length:{length}].";
            SetParameter("length", lengthParameter);
        }
    }


    /// <summary>
    /// Signals reuse of an earlier password, with no parameters and a fixed description.
    /// </summary>
    public class NewPasswordPasswordHistoryException : DalvoviaException
    {
        public NewPasswordPasswordHistoryException()
            : base(ExceptionConstants.ResourceIds.NewPasswordPasswordHistory)
        {
            BaseDescription = "The provided password was used before. Please choose a different password.";
        }
        public NewPasswordPasswordHistoryException(System.Exception innerException)
            : base(ExceptionConstants.ResourceIds.NewPasswordPasswordHistory, innerException)
        {
            BaseDescription = "The provided password was used before. Please choose a different password.";
        }
    }


    /// <summary>
    /// The required pattern appears inside the trailing brackets, e.g. pattern X gives [pattern:X].
    /// </summary>
    public class NewPasswordPasswordCompexityException : DalvoviaException
    {
        public NewPasswordPasswordCompexityException(string patternParameter)
            : base(ExceptionConstants.ResourceIds.NewPasswordPasswordCompexity)
        {
            BaseDescription = "The provided password does not meet the complexity pattern. Please enter a new password. [pattern:{pattern}]";
            SetParameter("pattern", patternParameter);
        }
        public NewPasswordPasswordCompexityException(System.Exception innerException, string patternParameter)
            : base(ExceptionConstants.ResourceIds.NewPasswordPasswordCompexity, innerException)
        {
            BaseDescription = "The provided password does not meet the complexity pattern. Please enter a new password. [pattern:{pattern}]";
            SetParameter("pattern", patternParameter);
        }
    }


    /// <summary>
    /// A caller-supplied reason follows the fixed sentence about the missing profile match.
    /// </summary>
    public class AccessDeniedProfileMismatchException : DalvoviaException
    {
        public AccessDeniedProfileMismatchException(string reasonParameter)
            : base(ExceptionConstants.ResourceIds.AccessDeniedProfileMismatch)
        {
            BaseDescription = "The access is denied because no profile match was found. {reason}";
            SetParameter("reason", reasonParameter);
        }
        public AccessDeniedProfileMismatchException(System.Exception innerException, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.AccessDeniedProfileMismatch, innerException)
        {
            BaseDescription = "The access is denied because no profile match was found. {reason}";
            SetParameter("reason", reasonParameter);
        }
    }


    /// <summary>
    /// Shares its description word for word with AccessDeniedNoAppInfoException below, so only the
    /// type and the resource id tell the two cases apart.
    /// </summary>
    public class AccessDeniedNoContextException : DalvoviaException
    {
        public AccessDeniedNoContextException()
            : base(ExceptionConstants.ResourceIds.AccessDeniedNoContext)
        {
            BaseDescription = "Access is denied. No context or application information is available. Please contact your system administrator.";
        }
        public AccessDeniedNoContextException(System.Exception innerException)
            : base(ExceptionConstants.ResourceIds.AccessDeniedNoContext, innerException)
        {
            BaseDescription = "Access is denied. No context or application information is available. Please contact your system administrator.";
        }
    }


    /// <summary>
    /// Uses its own AccessDeniedNoAppInfo resource id, so the resource message can differ even
    /// though the built-in description does not.
    /// </summary>
    public class AccessDeniedNoAppInfoException : DalvoviaException
    {
        public AccessDeniedNoAppInfoException()
            : base(ExceptionConstants.ResourceIds.AccessDeniedNoAppInfo)
        {
            BaseDescription = "Access is denied. No context or application information is available. Please contact your system administrator.";
        }
        public AccessDeniedNoAppInfoException(System.Exception innerException)
            : base(ExceptionConstants.ResourceIds.AccessDeniedNoAppInfo, innerException)
        {
            BaseDescription = "Access is denied. No context or application information is available. Please contact your system administrator.";
        }
    }


    /// <summary>
    /// Signals an expired authentication context; the description asks the user to sign in again,
    /// and there are no parameters.
    /// </summary>
    public class ContextExpiredException : DalvoviaException
    {
        public ContextExpiredException()
            : base(ExceptionConstants.ResourceIds.ContextExpired)
        {
            BaseDescription = "The supplied authentication context is expired. Please sign in again.";
        }
        public ContextExpiredException(System.Exception innerException)
            : base(ExceptionConstants.ResourceIds.ContextExpired, innerException)
        {
            BaseDescription = "The supplied authentication context is expired. Please sign in again.";
        }
    }


    /// <summary>
    /// Records both the expected and the actual application name, e.g. expected AppA and actual
    /// AppB end the text with [expected:AppA, actual:AppB].
    /// </summary>
    public class AccessDeniedInvalidApplicationNameException : DalvoviaException
    {
        public AccessDeniedInvalidApplicationNameException(string expectedapplicationnameParameter, string actualapplicationnameParameter)
            : base(ExceptionConstants.ResourceIds.AccessDeniedInvalidApplicationName)
        {
            BaseDescription = "Access is denied. The application name is invalid. Contact your system administrator. [expected:{expectedapplicationname}, actual:{actualapplicationname}]";
            SetParameter("expectedapplicationname", expectedapplicationnameParameter);
            SetParameter("actualapplicationname", actualapplicationnameParameter);
        }
        public AccessDeniedInvalidApplicationNameException(System.Exception innerException, string expectedapplicationnameParameter, string actualapplicationnameParameter)
            : base(ExceptionConstants.ResourceIds.AccessDeniedInvalidApplicationName, innerException)
        {
            BaseDescription = "Access is denied. The application name is invalid. Contact your system administrator. [expected:{expectedapplicationname}, actual:{actualapplicationname}]";
            SetParameter("expectedapplicationname", expectedapplicationnameParameter);
            SetParameter("actualapplicationname", actualapplicationnameParameter);
        }
    }


    /// <summary>
    /// Inside this namespace the simple name NotImplementedException binds to this type rather than
    /// System.NotImplementedException, because types of the enclosing namespace take precedence
    /// over those imported by using System.
    /// </summary>
    public class NotImplementedException : DalvoviaException
    {
        public NotImplementedException(string reasonParameter)
            : base(ExceptionConstants.ResourceIds.NotImplemented)
        {
            BaseDescription = "The method or operation is not implemented: {reason}";
            SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// Builds the same text and also chains the cause; the reason follows the colon, e.g.
        /// "export" gives: ...not implemented: export.
        /// </summary>
        public NotImplementedException(System.Exception innerException, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.NotImplemented, innerException)
        {
            BaseDescription = "The method or operation is not implemented: {reason}";
            SetParameter("reason", reasonParameter);
        }
    }


    /// <summary>
    /// Collects several causing exceptions in InnerExceptions, while the base InnerException holds
    /// only one of them: the single argument, or the first element of the list. A call with a
    /// single Exception binds to the one-argument constructor rather than the params form, because
    /// normal form is preferred over expanded form.
    /// </summary>
    public class RalreRaAggregateException : DalvoviaException
    {
        /// <summary>
        /// Gets a collection of exceptions that caused the RalreRaAggregateException to be thrown. 
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<System.Exception> InnerExceptions { get; }

        /// <summary>Initializes an instance of the RalreRaAggregateException class with a reference to the inner exception that is its cause.</summary> 
        /// <param name="innerException">The exception that is the cause of the current exception.</param> 
        /// <exception cref="System.ArgumentNullException">innerException is null.</exception> 
        public RalreRaAggregateException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.RalreRaAggregate, innerException)
        {
            // The null check runs after the base constructor, so the base has already been built
            // before ArgumentNullException is thrown. This overload passes the cause to the base
            // InnerException.
            BaseDescription = "Multiple errors occurred.";
            if (innerException == null) throw new ArgumentNullException("innerException", "Inner exception cannot be null.");
            // A one-element collection, so code reading InnerExceptions sees a single cause the
            // same way as a list of causes.
            InnerExceptions = new System.Collections.ObjectModel.ReadOnlyCollection<System.Exception>(new Exception[] { innerException });
        }

        /// <summary>Initializes an instance of the RalreRaAggregateException class with references to the inner exceptions that are its cause.</summary> 
        /// <param name="innerExceptions">The exceptions that are the cause of the current exception.</param> 
        /// <exception cref="System.ArgumentException">An element of innerExceptions is null.</exception> 
        public RalreRaAggregateException(params Exception[] innerExceptions)
            : this((IList<Exception>)innerExceptions)
        {
        }

        /// <summary>Initializes an instance of the RalreRaAggregateException class with references to the inner exceptions that are its cause.</summary> 
        /// <param name="innerExceptions">The exceptions that are the cause of the current exception.</param> 
        /// <exception cref="System.ArgumentException">An element of innerExceptions is null.</exception> 
        private RalreRaAggregateException(System.Collections.Generic.IList<Exception> innerExceptions)
            : base(ExceptionConstants.ResourceIds.RalreRaAggregate, innerExceptions != null && innerExceptions.Count > 0 ? innerExceptions[0] : null)
        {
            // The base has already received the first element as InnerException, or null when the
            // list is null or empty; an empty list passes every check below and leaves
            // InnerExceptions empty.
            BaseDescription = "Multiple errors occurred.";
            // A null list reaches this check only after the base constructor has run, since the
            // base argument was guarded against null.
            if (innerExceptions == null)
            {
                throw new ArgumentNullException("innerExceptions");
            }
            // Copies into a new array, so later changes to the caller's array or list do not alter
            // InnerExceptions.
            var exceptionArray = new Exception[innerExceptions.Count];
            for (int idx = 0; idx < exceptionArray.Length; idx++)
            {
                exceptionArray[idx] = innerExceptions[idx];
                // Each element is checked right after it is copied, and the first null stops
                // construction with ArgumentException, e.g. [a, null, b] fails at index 1.
                if (exceptionArray[idx] == null)
                {
                    throw new System.ArgumentException("An item of innerExceptions cannot be null.");
                }
            }
            // Wraps the private copy, which no other code holds, so the collection cannot be
            // changed through InnerExceptions.
            InnerExceptions = new System.Collections.ObjectModel.ReadOnlyCollection<Exception>(exceptionArray);
        }
    }
}
