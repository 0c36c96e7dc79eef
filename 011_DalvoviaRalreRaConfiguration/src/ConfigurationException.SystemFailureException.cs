/*
 * Defines the module's error types as thin subclasses of ConfigurationException, each passing its
 * own ExceptionConstants.ResourceIds member to the base constructor. Apart from
 * RalreRaAggregateException, every class has two constructors that differ only in whether an inner
 * exception is forwarded. Both constructors then store the same English template in
 * BaseDescription and fill its brace placeholders, if any, through SetParameter with the caller's
 * strings. Because the template and parameter keys are written out twice per class, any edit to
 * one constructor must be copied to its partner. RalreRaAggregateException instead keeps a
 * read-only list of inner exceptions.
 */
using System;

using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
  // SystemFailureException		
  internal class SystemFailureException : ConfigurationException
  {
    /// <summary>
    /// The base constructor always runs before this body, so BaseDescription and the reason
    /// parameter are set on an exception that already carries the SystemFailure resource id; this
    /// overload records no inner exception.
    /// </summary>
    public SystemFailureException(string reasonParameter)
      : base(ExceptionConstants.ResourceIds.SystemFailure)
     {
       // The template has a single placeholder, {reason}, and the key passed to SetParameter below
       // is spelled identically; renaming one side alone leaves the two unpaired.
       BaseDescription = @"An unexpected system failure occurred. {reason}"; 
       SetParameter("reason", reasonParameter);		 
     }
    /// <summary>
    /// Same template and parameter as the overload above, with the caught exception forwarded to
    /// the base; the inner exception comes first in the argument list, ahead of the reason string.
    /// </summary>
    public SystemFailureException(Exception innerException, string reasonParameter)
      : base(ExceptionConstants.ResourceIds.SystemFailure, innerException)
     {
       BaseDescription = @"An unexpected system failure occurred. {reason}"; 
       SetParameter("reason", reasonParameter);		 
     }
    }

  // AccessDeniedException		
  internal class AccessDeniedException : ConfigurationException
  {
    /// <summary>
    /// Takes no arguments, so the template has no placeholders and no SetParameter call follows;
    /// the text is fixed and the AccessDenied resource id is what distinguishes this error.
    /// </summary>
    public AccessDeniedException()
      : base(ExceptionConstants.ResourceIds.AccessDenied)
     {
       BaseDescription = @"Access is denied."; 		 
     }
    public AccessDeniedException(Exception innerException)
      : base(ExceptionConstants.ResourceIds.AccessDenied, innerException)
     {
       BaseDescription = @"Access is denied."; 		 
     }
    }

  // DBNoConnectionException		
  internal class DBNoConnectionException : ConfigurationException
  {
    /// <summary>
    /// Pairs the DBNoConnection resource id with a {reason} placeholder: for a reasonParameter of
    /// "timeout", the string "timeout" is passed to SetParameter under the key "reason", matching
    /// the placeholder at the end of the template.
    /// </summary>
    public DBNoConnectionException(string reasonParameter)
      : base(ExceptionConstants.ResourceIds.DBNoConnection)
     {
       BaseDescription = @"No connection could be made to the database. {reason}"; 
       SetParameter("reason", reasonParameter);		 
     }
    /// <summary>
    /// This overload takes a caught lower-level exception, so the original error is kept as the
    /// inner exception instead of being lost.
    /// </summary>
    public DBNoConnectionException(Exception innerException, string reasonParameter)
      : base(ExceptionConstants.ResourceIds.DBNoConnection, innerException)
     {
       BaseDescription = @"No connection could be made to the database. {reason}"; 
       SetParameter("reason", reasonParameter);		 
     }
    }

  // AccessDeniedPasswordLockException		
  internal class AccessDeniedPasswordLockException : ConfigurationException
  {
    /// <summary>
    /// Gives the lock-out case its own resource id and type, separate from AccessDeniedException,
    /// so a catch block or id check can single out locked accounts even though the message takes no
    /// parameters.
    /// </summary>
    public AccessDeniedPasswordLockException()
      : base(ExceptionConstants.ResourceIds.AccessDeniedPasswordLock)
     {
       BaseDescription = @"The maximum number of sign-in attempts has been reached. Please contact your system administrator to unlock your account."; 		 
     }
    public AccessDeniedPasswordLockException(Exception innerException)
      : base(ExceptionConstants.ResourceIds.AccessDeniedPasswordLock, innerException)
     {
       BaseDescription = @"The maximum number of sign-in attempts has been reached. Please contact your system administrator to unlock your account."; 		 
     }
    }

  // AccessDeniedPasswordAgedOutException		
  internal class AccessDeniedPasswordAgedOutException : ConfigurationException
  {
    /// <summary>
    /// Fixed text with no placeholders; the AccessDeniedPasswordAgedOut id and this type mark an
    /// expired password as distinct from a locked or disabled account.
    /// </summary>
    public AccessDeniedPasswordAgedOutException()
      : base(ExceptionConstants.ResourceIds.AccessDeniedPasswordAgedOut)
     {
       BaseDescription = @"Your password has expired. Please enter a new password or contact your system administrator."; 		 
     }
    public AccessDeniedPasswordAgedOutException(Exception innerException)
      : base(ExceptionConstants.ResourceIds.AccessDeniedPasswordAgedOut, innerException)
     {
       BaseDescription = @"Your password has expired. Please enter a new password or contact your system administrator."; 		 
     }
    }

  // AccessDeniedUserDisabledException		
  internal class AccessDeniedUserDisabledException : ConfigurationException
  {
    /// <summary>
    /// Like the aged-out and lock-out variants, this takes nothing beyond an optional inner
    /// exception, so the account state is conveyed only by type and resource id.
    /// </summary>
    public AccessDeniedUserDisabledException()
      : base(ExceptionConstants.ResourceIds.AccessDeniedUserDisabled)
     {
       BaseDescription = @"Your account has been disabled. Please see your system administrator."; 		 
     }
    public AccessDeniedUserDisabledException(Exception innerException)
      : base(ExceptionConstants.ResourceIds.AccessDeniedUserDisabled, innerException)
     {
       BaseDescription = @"Your account has been disabled. Please see your system administrator."; 		 
     }
    }

  // NewPasswordPasswordTooLargeException		
  internal class NewPasswordPasswordTooLargeException : ConfigurationException
  {
    /// <summary>
    /// Reports only that the password is too long; unlike the too-small variant below, it carries
    /// no limit value.
    /// </summary>
    public NewPasswordPasswordTooLargeException()
      : base(ExceptionConstants.ResourceIds.NewPasswordPasswordTooLarge)
     {
       BaseDescription = @"The provided password is too long."; 		 
     }
    public NewPasswordPasswordTooLargeException(Exception innerException)
      : base(ExceptionConstants.ResourceIds.NewPasswordPasswordTooLarge, innerException)
     {
       BaseDescription = @"The provided password is too long."; 		 
     }
    }

  // NewPasswordPasswordTooSmallException		
  internal class NewPasswordPasswordTooSmallException : ConfigurationException
  {
    /// <summary>
    /// The minimum length arrives as a string, so callers convert a number first; for a limit of 8,
    /// the value "8" goes under the key "length", which matches the {length} placeholder inside the
    /// square brackets.
    /// </summary>
    public NewPasswordPasswordTooSmallException(string lengthParameter)
      : base(ExceptionConstants.ResourceIds.NewPasswordPasswordTooSmall)
     {
       BaseDescription = @"The provided password is too short [min. length:{length}]."; 
       SetParameter("length", lengthParameter);		 
     }
    public NewPasswordPasswordTooSmallException(Exception innerException, string lengthParameter)
      : base(ExceptionConstants.ResourceIds.NewPasswordPasswordTooSmall, innerException)
     {
       BaseDescription = @"The provided password is too short [min. length:{length}]."; 
       SetParameter("length", lengthParameter);		 
     }
    }

  // NewPasswordPasswordHistoryException		
  internal class NewPasswordPasswordHistoryException : ConfigurationException
  {
    /// <summary>
    /// Fixed text for a password rejected as previously used; no history details are passed in.
    /// </summary>
    public NewPasswordPasswordHistoryException()
      : base(ExceptionConstants.ResourceIds.NewPasswordPasswordHistory)
     {
       BaseDescription = @"The provided password was used before. Please choose a different password."; 		 
     }
    public NewPasswordPasswordHistoryException(Exception innerException)
      : base(ExceptionConstants.ResourceIds.NewPasswordPasswordHistory, innerException)
     {
       BaseDescription = @"The provided password was used before. Please choose a different password."; 		 
     }
    }

  // NewPasswordPasswordCompexityException		
  internal class NewPasswordPasswordCompexityException : ConfigurationException
  {
    /// <summary>
    /// The pattern text is passed under the key "pattern" and sits in the template inside the
    /// trailing square brackets after "pattern:".
    /// </summary>
    public NewPasswordPasswordCompexityException(string patternParameter)
      : base(ExceptionConstants.ResourceIds.NewPasswordPasswordCompexity)
     {
       BaseDescription = @"The provided password does not meet the complexity pattern. Please enter a new password. [pattern:{pattern}]"; 
       SetParameter("pattern", patternParameter);		 
     }
    public NewPasswordPasswordCompexityException(Exception innerException, string patternParameter)
      : base(ExceptionConstants.ResourceIds.NewPasswordPasswordCompexity, innerException)
     {
       BaseDescription = @"The provided password does not meet the complexity pattern. Please enter a new password. [pattern:{pattern}]"; 
       SetParameter("pattern", patternParameter);		 
     }
    }

  // AccessDeniedProfileMismatchException		
  internal class AccessDeniedProfileMismatchException : ConfigurationException
  {
    /// <summary>
    /// The reason string follows the fixed sentence through the {reason} placeholder, so the caller
    /// can add detail after it.
    /// </summary>
    public AccessDeniedProfileMismatchException(string reasonParameter)
      : base(ExceptionConstants.ResourceIds.AccessDeniedProfileMismatch)
     {
       BaseDescription = @"The access is denied because no profile match was found. {reason}"; 
       SetParameter("reason", reasonParameter);		 
     }
    public AccessDeniedProfileMismatchException(Exception innerException, string reasonParameter)
      : base(ExceptionConstants.ResourceIds.AccessDeniedProfileMismatch, innerException)
     {
       BaseDescription = @"The access is denied because no profile match was found. {reason}"; 
       SetParameter("reason", reasonParameter);		 
     }
    }

  // AccessDeniedNoContextException		
  internal class AccessDeniedNoContextException : ConfigurationException
  {
    /// <summary>
    /// Its text is word for word the same as AccessDeniedNoAppInfoException's; only the type and
    /// the resource id tell the two apart, so code that must distinguish them has to check those
    /// rather than the message.
    /// </summary>
    public AccessDeniedNoContextException()
      : base(ExceptionConstants.ResourceIds.AccessDeniedNoContext)
     {
       BaseDescription = @"Access is denied. No context or application information is available. Please contact your system administrator."; 		 
     }
    public AccessDeniedNoContextException(Exception innerException)
      : base(ExceptionConstants.ResourceIds.AccessDeniedNoContext, innerException)
     {
       BaseDescription = @"Access is denied. No context or application information is available. Please contact your system administrator."; 		 
     }
    }

  // AccessDeniedNoAppInfoException		
  internal class AccessDeniedNoAppInfoException : ConfigurationException
  {
    /// <summary>
    /// Separate resource id AccessDeniedNoAppInfo, same wording as the no-context case above.
    /// </summary>
    public AccessDeniedNoAppInfoException()
      : base(ExceptionConstants.ResourceIds.AccessDeniedNoAppInfo)
     {
       BaseDescription = @"Access is denied. No context or application information is available. Please contact your system administrator."; 		 
     }
    public AccessDeniedNoAppInfoException(Exception innerException)
      : base(ExceptionConstants.ResourceIds.AccessDeniedNoAppInfo, innerException)
     {
       BaseDescription = @"Access is denied. No context or application information is available. Please contact your system administrator."; 		 
     }
    }

  // ContextExpiredException		
  internal class ContextExpiredException : ConfigurationException
  {
    /// <summary>
    /// Fixed text asking the user to sign in again; the ContextExpired id is the only thing
    /// identifying the case.
    /// </summary>
    public ContextExpiredException()
      : base(ExceptionConstants.ResourceIds.ContextExpired)
     {
       BaseDescription = @"The supplied authentication context is expired. Please sign in again."; 		 
     }
    public ContextExpiredException(Exception innerException)
      : base(ExceptionConstants.ResourceIds.ContextExpired, innerException)
     {
       BaseDescription = @"The supplied authentication context is expired. Please sign in again."; 		 
     }
    }

  // AccessDeniedInvalidApplicationNameException		
  internal class AccessDeniedInvalidApplicationNameException : ConfigurationException
  {
    /// <summary>
    /// Both names are plain strings in the order expected, then actual, and the compiler cannot
    /// catch them being swapped; for expected "A" and actual "B", the keys expectedapplicationname
    /// and actualapplicationname receive "A" and "B" respectively.
    /// </summary>
    public AccessDeniedInvalidApplicationNameException(string expectedapplicationnameParameter, string actualapplicationnameParameter)
      : base(ExceptionConstants.ResourceIds.AccessDeniedInvalidApplicationName)
     {
       BaseDescription = @"Access is denied. The application name is invalid. Contact your system administrator. [expected:{expectedapplicationname}, actual:{actualapplicationname}]"; 
       SetParameter("expectedapplicationname", expectedapplicationnameParameter);
       SetParameter("actualapplicationname", actualapplicationnameParameter);		 
     }
    /// <summary>
    /// The inner-exception overload keeps the same expected-then-actual order after the leading
    /// exception argument.
    /// </summary>
    public AccessDeniedInvalidApplicationNameException(Exception innerException, string expectedapplicationnameParameter, string actualapplicationnameParameter)
      : base(ExceptionConstants.ResourceIds.AccessDeniedInvalidApplicationName, innerException)
     {
       BaseDescription = @"Access is denied. The application name is invalid. Contact your system administrator. [expected:{expectedapplicationname}, actual:{actualapplicationname}]"; 
       SetParameter("expectedapplicationname", expectedapplicationnameParameter);
       SetParameter("actualapplicationname", actualapplicationnameParameter);		 
     }
    }

  // NotImplementedException		
  internal class NotImplementedException : ConfigurationException
  {
    /// <summary>
    /// Inside this namespace, an unqualified NotImplementedException resolves to this class rather
    /// than System.NotImplementedException. Types of the enclosing namespace take precedence over
    /// those brought in by using directives, so the framework type must be written fully qualified
    /// here.
    /// </summary>
    public NotImplementedException(string reasonParameter)
      : base(ExceptionConstants.ResourceIds.NotImplemented)
     {
       BaseDescription = @"The method or operation is not implemented: {reason}"; 
       SetParameter("reason", reasonParameter);		 
     }
    public NotImplementedException(Exception innerException, string reasonParameter)
      : base(ExceptionConstants.ResourceIds.NotImplemented, innerException)
     {
       BaseDescription = @"The method or operation is not implemented: {reason}"; 
       SetParameter("reason", reasonParameter);		 
     }
    }

  // RalreRaAggregateException		
  //
  // Based on AggregateException
  // A single Exception to the outside world, but allows for multiple exceptions on the inside
  // Implemented to enable flat DalvoviaExceptions
  internal class RalreRaAggregateException : ConfigurationException
  {

    /// <summary>
    /// Gets a read-only collection of the inner exceptions that were aggregated.
    /// </summary>
    /// <value>
    /// A read-only collection of the inner exceptions
    /// that were aggregated.
    /// </value>
    public System.Collections.ObjectModel.ReadOnlyCollection<Exception>
        InnerExceptions { get; }

    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="RalreRaAggregateException" /> holding a single inner exception.
    /// </summary>
    /// <param name="innerException">The exception to be aggregated.</param>
    /// <exception cref="System.ArgumentNullException"> 
    ///		<paramref name="innerException" /> is null.
    ///	</exception>
    public RalreRaAggregateException(Exception innerException)
      : base(ExceptionConstants.ResourceIds.RalreRaAggregate, innerException)
    {
      // Assigned before the null check. The base constructor has already run with innerException
      // by this point, so a null argument reaches the base first and only then triggers the
      // ArgumentNullException below.
      BaseDescription = @"Multiple errors occurred.";
      if (innerException == null)
      {
        throw new ArgumentNullException("innerException", "Inner exception cannot be null.");
      }
      // Wraps the single exception in a one-element array so InnerExceptions has the same shape as
      // in the list constructor; the ReadOnlyCollection wrapper prevents callers from adding or
      // removing items through this property.
      InnerExceptions = new System.Collections.ObjectModel.ReadOnlyCollection
                      <Exception>(new[] { innerException });
    }

    /// <summary>
    /// A call with exactly one Exception binds to the constructor above rather than here, because
    /// C# prefers a method's normal form over the expanded params form. No arguments, two or more,
    /// or an explicit array come here, and the cast to IList is needed to reach the private
    /// constructor instead of calling this one again.
    /// </summary>
    public RalreRaAggregateException(params Exception[] innerExceptions)
      : this((System.Collections.Generic.IList<Exception>)innerExceptions)
    {
    }

    /// <summary>
    /// The base receives the first element as its InnerException, or null when the list is null or
    /// empty; the ternary guards the index so an empty list does not throw before the checks below.
    /// For arguments (a, b), the base gets a and InnerExceptions holds a and b.
    /// </summary>
    private RalreRaAggregateException(System.Collections.Generic.IList<Exception> innerExceptions)
      : base(ExceptionConstants.ResourceIds.RalreRaAggregate, innerExceptions != null && innerExceptions.Count > 0 ? innerExceptions[0] : null)
    {
      BaseDescription = @"Multiple errors occurred.";
      // Runs only after the base constructor, which in this case has already been given null.
      if (innerExceptions == null) throw new ArgumentNullException("innerExceptions");

      // Copies references into a fresh array so InnerExceptions keeps the items present now, even
      // if the caller later changes the array or list it passed; an empty input, such as a call
      // with no arguments, yields an empty collection.
      Exception[] exArray = new Exception[innerExceptions.Count];
      for (int i = 0; i < exArray.Length; i++)
      {
        exArray[i] = innerExceptions[i];
        // Throws on the first null item, after earlier items were copied; a null at index 0 also
        // means the base constructor was handed null as its inner exception.
        if (exArray[i] == null) throw new
                       ArgumentException("An item of innerExceptions cannot be null.");
      }
      InnerExceptions = new System.Collections.ObjectModel.ReadOnlyCollection
                                                        <Exception>(exArray);
    }
  }

  // RalreRaInvalidOperationException		
  internal class RalreRaInvalidOperationException : ConfigurationException
  {
    /// <summary>
    /// Describes a call that is invalid for the object's current state, with the {reason}
    /// placeholder naming what was wrong.
    /// </summary>
    public RalreRaInvalidOperationException(string reasonParameter)
      : base(ExceptionConstants.ResourceIds.RalreRaInvalidOperation)
     {
       BaseDescription = @"A method call is invalid for the object's current state: {reason}"; 
       SetParameter("reason", reasonParameter);		 
     }
    public RalreRaInvalidOperationException(Exception innerException, string reasonParameter)
      : base(ExceptionConstants.ResourceIds.RalreRaInvalidOperation, innerException)
     {
       BaseDescription = @"A method call is invalid for the object's current state: {reason}"; 
       SetParameter("reason", reasonParameter);		 
     }
    }

  // ErrorMessageMissingException		
  internal class ErrorMessageMissingException : ConfigurationException
  {
    /// <summary>
    /// The text covers an error whose own message could not be read or converted, so nothing is
    /// passed in beyond an optional inner exception.
    /// </summary>
    public ErrorMessageMissingException()
      : base(ExceptionConstants.ResourceIds.ErrorMessageMissing)
     {
       BaseDescription = @"The method or operation returned an error which could not be read or converted. Please verify the server side logging."; 		 
     }
    public ErrorMessageMissingException(Exception innerException)
      : base(ExceptionConstants.ResourceIds.ErrorMessageMissing, innerException)
     {
       BaseDescription = @"The method or operation returned an error which could not be read or converted. Please verify the server side logging."; 		 
     }
    }

  // InvalidRegionalSettingsException		
  internal class InvalidRegionalSettingsException : ConfigurationException
  {
    /// <summary>
    /// Four strings fill four placeholders by key, in the order username, hostname, value, result;
    /// all are strings, so swapping two arguments compiles without warning.
    /// </summary>
    public InvalidRegionalSettingsException(string usernameParameter, string hostnameParameter, string valueParameter, string resultParameter)
      : base(ExceptionConstants.ResourceIds.InvalidRegionalSettings)
     {
       // In a verbatim string, each doubled quote becomes one literal quote character, so each
       // placeholder here sits between quote characters in the stored template.
       BaseDescription = @"Please contact your system administrator. The user ""{username}"" hosting the application on the Web/App server ""{hostname}"" is using unsupported date time settings. Conversion of hardcoded value ""{value}"" resulted in unexpected value ""{result}"". Please adjust the short date time format in the Regional Settings of the designated user on the specified Web/App server and restart the application/server."; 
       SetParameter("username", usernameParameter);
       SetParameter("hostname", hostnameParameter);
       SetParameter("value", valueParameter);
       SetParameter("result", resultParameter);		 
     }
    public InvalidRegionalSettingsException(Exception innerException, string usernameParameter, string hostnameParameter, string valueParameter, string resultParameter)
      : base(ExceptionConstants.ResourceIds.InvalidRegionalSettings, innerException)
     {
       BaseDescription = @"Please contact your system administrator. The user ""{username}"" hosting the application on the Web/App server ""{hostname}"" is using unsupported date time settings. Conversion of hardcoded value ""{value}"" resulted in unexpected value ""{result}"". Please adjust the short date time format in the Regional Settings of the designated user on the specified Web/App server and restart the application/server."; 
       SetParameter("username", usernameParameter);
       SetParameter("hostname", hostnameParameter);
       SetParameter("value", valueParameter);
       SetParameter("result", resultParameter);		 
     }
    }

  // FolderNotEmptyException		
  internal class FolderNotEmptyException : ConfigurationException
  {
    /// <summary>
    /// Fixed text refusing deletion of a non-empty folder; the caller supplies no folder name.
    /// </summary>
    public FolderNotEmptyException()
      : base(ExceptionConstants.ResourceIds.FolderNotEmpty)
     {
       BaseDescription = @"The folder cannot be deleted because it is not empty. Please remove all objects first."; 		 
     }
    public FolderNotEmptyException(Exception innerException)
      : base(ExceptionConstants.ResourceIds.FolderNotEmpty, innerException)
     {
       BaseDescription = @"The folder cannot be deleted because it is not empty. Please remove all objects first."; 		 
     }
    }

  // ObjectNotFoundException		
  internal class ObjectNotFoundException : ConfigurationException
  {
    /// <summary>
    /// Object and value sit side by side in the sentence, and the parameter name and its quoted
    /// value follow in square brackets; for object "card", value "X", paramname "id" and paramvalue
    /// "42", each string is passed to SetParameter under its same-named key.
    /// </summary>
    public ObjectNotFoundException(string objectParameter, string valueParameter, string paramnameParameter, string paramvalueParameter)
      : base(ExceptionConstants.ResourceIds.ObjectNotFound)
     {
       BaseDescription = @"The {object} {value} does not exist. [{paramname}:""{paramvalue}""]"; 
       SetParameter("object", objectParameter);
       SetParameter("value", valueParameter);
       SetParameter("paramname", paramnameParameter);
       SetParameter("paramvalue", paramvalueParameter);		 
     }
    public ObjectNotFoundException(Exception innerException, string objectParameter, string valueParameter, string paramnameParameter, string paramvalueParameter)
      : base(ExceptionConstants.ResourceIds.ObjectNotFound, innerException)
     {
       BaseDescription = @"The {object} {value} does not exist. [{paramname}:""{paramvalue}""]"; 
       SetParameter("object", objectParameter);
       SetParameter("value", valueParameter);
       SetParameter("paramname", paramnameParameter);
       SetParameter("paramvalue", paramvalueParameter);		 
     }
    }

  // SetupFailureException		
  internal class SetupFailureException : ConfigurationException
  {
    public SetupFailureException(string reasonParameter)
      : base(ExceptionConstants.ResourceIds.SetupFailure)
     {
       // A regular rather than verbatim literal, which makes no difference here because the text
       // holds no backslashes or quotes.
       BaseDescription = "Setup Failure: {reason}"; 
       SetParameter("reason", reasonParameter);		 
     }
    public SetupFailureException(Exception innerException, string reasonParameter)
      : base(ExceptionConstants.ResourceIds.SetupFailure, innerException)
     {
       BaseDescription = "Setup Failure: {reason}"; 
       SetParameter("reason", reasonParameter);		 
     }
    }

  // UsergroupNotEmptyException		
  internal class UsergroupNotEmptyException : ConfigurationException
  {
    /// <summary>
    /// Fixed text refusing deletion of a user group that still has users; no group name is passed.
    /// </summary>
    public UsergroupNotEmptyException()
      : base(ExceptionConstants.ResourceIds.UsergroupNotEmpty)
     {
       BaseDescription = @"The user group cannot be deleted because it still contains users."; 		 
     }
    public UsergroupNotEmptyException(Exception innerException)
      : base(ExceptionConstants.ResourceIds.UsergroupNotEmpty, innerException)
     {
       BaseDescription = @"The user group cannot be deleted because it still contains users."; 		 
     }
    }

  // LOVProblemException		
  internal class LOVProblemException : ConfigurationException
  {
    /// <summary>
    /// Fixed text for a value missing from its list of values; neither the value nor the list is
    /// passed in.
    /// </summary>
    public LOVProblemException()
      : base(ExceptionConstants.ResourceIds.LOVProblem)
     {
       BaseDescription = @"The value is not present in the corresponding list of value."; 		 
     }
    public LOVProblemException(Exception innerException)
      : base(ExceptionConstants.ResourceIds.LOVProblem, innerException)
     {
       BaseDescription = @"The value is not present in the corresponding list of value."; 		 
     }
    }

  // InvalidElementNameException		
  internal class InvalidElementNameException : ConfigurationException
  {
    /// <summary>
    /// The identifier goes under "object" and appears in quotes, followed by the free-form {reason}
    /// text.
    /// </summary>
    public InvalidElementNameException(string objectParameter, string reasonParameter)
      : base(ExceptionConstants.ResourceIds.InvalidElementName)
     {
       BaseDescription = @"The identifier ""{object}"" is invalid. {reason}"; 
       SetParameter("object", objectParameter);
       SetParameter("reason", reasonParameter);		 
     }
    public InvalidElementNameException(Exception innerException, string objectParameter, string reasonParameter)
      : base(ExceptionConstants.ResourceIds.InvalidElementName, innerException)
     {
       BaseDescription = @"The identifier ""{object}"" is invalid. {reason}"; 
       SetParameter("object", objectParameter);
       SetParameter("reason", reasonParameter);		 
     }
    }

  // SecurityProblemException		
  internal class SecurityProblemException : ConfigurationException
  {
    /// <summary>
    /// The object name is the only parameter and appears in quotes in the template.
    /// </summary>
    public SecurityProblemException(string objectParameter)
      : base(ExceptionConstants.ResourceIds.SecurityProblem)
     {
       BaseDescription = @"You have no access to the object ""{object}""."; 
       SetParameter("object", objectParameter);		 
     }
    public SecurityProblemException(Exception innerException, string objectParameter)
      : base(ExceptionConstants.ResourceIds.SecurityProblem, innerException)
     {
       BaseDescription = @"You have no access to the object ""{object}""."; 
       SetParameter("object", objectParameter);		 
     }
    }

  // DuplicateValueErrorException		
  internal class DuplicateValueErrorException : ConfigurationException
  {
    /// <summary>
    /// CardValues.Add throws this with the card value's Value when an Id that is already present is
    /// added to a collection that does not allow duplicates.
    /// </summary>
    public DuplicateValueErrorException(string valueParameter)
      : base(ExceptionConstants.ResourceIds.DuplicateValueError)
     {
       BaseDescription = @"The value ""{value}"" already exists."; 
       SetParameter("value", valueParameter);		 
     }
    public DuplicateValueErrorException(Exception innerException, string valueParameter)
      : base(ExceptionConstants.ResourceIds.DuplicateValueError, innerException)
     {
       BaseDescription = @"The value ""{value}"" already exists."; 
       SetParameter("value", valueParameter);		 
     }
    }

  // ObjectAlreadyExistException		
  internal class ObjectAlreadyExistException : ConfigurationException
  {
    /// <summary>
    /// Reports an existing object by name; DuplicateValueErrorException is the parallel type that
    /// takes a value instead.
    /// </summary>
    public ObjectAlreadyExistException(string objectParameter)
      : base(ExceptionConstants.ResourceIds.ObjectAlreadyExist)
     {
       BaseDescription = @"The object ""{object}"" already exists."; 
       SetParameter("object", objectParameter);		 
     }
    public ObjectAlreadyExistException(Exception innerException, string objectParameter)
      : base(ExceptionConstants.ResourceIds.ObjectAlreadyExist, innerException)
     {
       BaseDescription = @"The object ""{object}"" already exists."; 
       SetParameter("object", objectParameter);		 
     }
    }

  // XMLParseErrorException		
  internal class XMLParseErrorException : ConfigurationException
  {
    /// <summary>
    /// Names the object holding invalid XML and appends the free-form reason after the fixed
    /// sentence.
    /// </summary>
    public XMLParseErrorException(string objectParameter, string reasonParameter)
      : base(ExceptionConstants.ResourceIds.XMLParseError)
     {
       BaseDescription = @"The object ""{object}"" contains invalid XML. {reason}"; 
       SetParameter("object", objectParameter);
       SetParameter("reason", reasonParameter);		 
     }
    public XMLParseErrorException(Exception innerException, string objectParameter, string reasonParameter)
      : base(ExceptionConstants.ResourceIds.XMLParseError, innerException)
     {
       BaseDescription = @"The object ""{object}"" contains invalid XML. {reason}"; 
       SetParameter("object", objectParameter);
       SetParameter("reason", reasonParameter);		 
     }
    }

  // XMLIncorrectIdErrorException		
  internal class XMLIncorrectIdErrorException : ConfigurationException
  {
    /// <summary>
    /// Fixed text about an incorrect identifier in an XML file; unlike XMLParseErrorException, it
    /// takes no object or reason.
    /// </summary>
    public XMLIncorrectIdErrorException()
      : base(ExceptionConstants.ResourceIds.XMLIncorrectIdError)
     {
       BaseDescription = @"Incorrect identifier found in the XML file. Please verify the identifier and try again."; 		 
     }
    public XMLIncorrectIdErrorException(Exception innerException)
      : base(ExceptionConstants.ResourceIds.XMLIncorrectIdError, innerException)
     {
       BaseDescription = @"Incorrect identifier found in the XML file. Please verify the identifier and try again."; 		 
     }
    }

  // ObjectModifiedByOthersException		
  internal class ObjectModifiedByOthersException : ConfigurationException
  {
    /// <summary>
    /// Takes the name of the object that another user changed in the meantime.
    /// </summary>
    public ObjectModifiedByOthersException(string objectParameter)
      : base(ExceptionConstants.ResourceIds.ObjectModifiedByOthers)
     {
       BaseDescription = @"The object ""{object}"" has been modified by another user in the meanwhile."; 
       SetParameter("object", objectParameter);		 
     }
    public ObjectModifiedByOthersException(Exception innerException, string objectParameter)
      : base(ExceptionConstants.ResourceIds.ObjectModifiedByOthers, innerException)
     {
       BaseDescription = @"The object ""{object}"" has been modified by another user in the meanwhile."; 
       SetParameter("object", objectParameter);		 
     }
    }

  // InvalidValueException		
  internal class InvalidValueException : ConfigurationException
  {
    /// <summary>
    /// The rejected value is quoted in the template and the reason follows it; both are strings,
    /// given in the order value then reason.
    /// </summary>
    public InvalidValueException(string valueParameter, string reasonParameter)
      : base(ExceptionConstants.ResourceIds.InvalidValue)
     {
       BaseDescription = @"The given value ""{value}"" is invalid. {reason}"; 
       SetParameter("value", valueParameter);
       SetParameter("reason", reasonParameter);		 
     }
    /// <summary>
    /// This overload follows the same pattern: inner exception first, then the same two strings in
    /// the same order.
    /// </summary>
    public InvalidValueException(Exception innerException, string valueParameter, string reasonParameter)
      : base(ExceptionConstants.ResourceIds.InvalidValue, innerException)
     {
       BaseDescription = @"The given value ""{value}"" is invalid. {reason}"; 
       SetParameter("value", valueParameter);
       SetParameter("reason", reasonParameter);		 
     }
    }

}
