using System;
using System.Diagnostics;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using Dalvovia.RalreRa.API.Interfaces.API25;
using Dalvovia.RalreRa.API25.Base;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.API25
{
    /// <summary>
    ///   <para>The Application class encapsulates access to all methods on application level.</para>
    ///   <para>Eg. login and Authentication</para>
    /// </summary>
    public class Application : BaseDisposableService, IApplication25
    {
        private Dalvovia.RalreRa.Business.Application _application;
        /// <exception cref="RalreRaException">On error</exception>
        public Application()
        {
            _application = new Dalvovia.RalreRa.Business.Application();
        }
        /// <summary>Gets the current RalreRa version including build number</summary>
        /// <returns>e.g. 3.9.1.186</returns>
        /// <exception cref="RalreRaException">On error</exception>
        public string GetVersion()
        {
            try
            {
                FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                return fileVersionInfo.FileMajorPart + "." + fileVersionInfo.FileMinorPart + "."
                       + fileVersionInfo.FileBuildPart + "." + fileVersionInfo.FilePrivatePart;
            }
            catch (Exception exc)
            {
                // Every failure, including a missing or unreadable file, reaches the caller only
                // as an RalreRaException.
                throw new RalreRaException(exc);
            }
        }

        /// <summary>Login into RalreRa, Call Authenticate() to indentify the user</summary>
        /// <remarks>
        /// The parameter applicationName has been removed in the latest version of the RalreRa API. 
        /// The applicationName is provided in the app.config and loaded/validated on API usage.
        /// ApplicationName
        /// [Optional] This application name should be unique as it identifies RalreRa API clients. 
        /// Application names are used with the history feature. 
        /// Evert application has to have unique name . The maximum length of the name is 128 characters.
        /// When not provides, the default "ANONYMOUS" will be use for the name.
        /// Prefixes cannot be used in the name word, because are reserved for internal applications.
        /// </remarks>
        /// <param name="applicationName">[Optional]</param>
        /// <param name="userName">Login username</param>
        /// <param name="passWord">String Parameter when username and password are passed, returns </param>
        /// <returns>authenticationcontext that uniquely identifies this login</returns>
        [Obsolete("applicationName parameter is not used anymore. Provide the application name in the app.config and use the overloaded method without applicationName parameter instead")]
        /// <exception cref="RalreRaException" />
        public string Login(string applicationName, string userName, string passWord)
        {
            return Login(userName, passWord);
        }

        /// <summary>Login into RalreRa, Call Authenticate() to indentify the user</summary>
        /// <param name="userName">Login username</param>
        /// <param name="passWord">String Parameter when username and password are passed, returns </param>
        /// <returns>authenticationcontext that uniquely identifies this login</returns>
        /// <exception cref="RalreRaException" />
        public string Login(string userName, string passWord)
        {
            return Login(userName, passWord, false);
        }
                
        /// <summary>
        /// Internal overload so in-process callers can log in while skipping the
        /// password-expiration check; public callers always pass false.
        /// </summary>
        internal string Login(string userName, string passWord, bool ignorePasswordExpiration)
        {
            string authenticationContext;
            
            try
            {
                // Only the user name is logged on entry; the password never goes to the log.
                LogService.Info("for [" + userName + "]");
                // The user name is checked before the password; only the password is accepted as
                // empty, per the two ParseString flags that differ between these lines.
                userName = StringParser.ParseString("userName", userName, false, true);
                passWord = StringParser.ParseString("passWord", passWord, true, false);

                authenticationContext = _application.Login(userName, passWord, ignorePasswordExpiration);

                // The returned context is run through the same parser so an empty or invalid
                // context from the business layer fails here instead of reaching the client.
                return StringParser.ParseString("AuthenticationContext", authenticationContext, false, false);
            }
            catch (ConfigurationException exc)
            {
                LogService.ErrorException(null, exc);
                LogService.ErrorVariables("userName", userName);
                // Only the password length is logged, and a null password logs as length 0 instead
                // of throwing inside the catch block.
                LogService.ErrorVariables("passWord.length", (passWord ?? String.Empty).Length.ToString());
                // Log, probably "ApplicationName" is missing in RalreRa.config
                throw new RalreRaException(exc);
            }
            catch (DalvoviaException exc)
            {
                LogService.ErrorException(null, exc);
                LogService.ErrorVariables("userName", userName);
                LogService.ErrorVariables("passWord.length", (passWord ?? String.Empty).Length.ToString());
                // Known login-denied resource ids keep their original exception so the client sees
                // the specific reason; any other id is replaced below.
                switch (exc.ResourceId)
                {
                    case ExceptionConstants.ResourceIds.LoginAccessDeniedConnectionUserNotFoundException:
                    case ExceptionConstants.ResourceIds.LoginAccessDeniedConnectionPasswordMismatchException:
                    case ExceptionConstants.ResourceIds.LoginAccessDeniedConnectionUserCannotChangePasswordException:
                    case ExceptionConstants.ResourceIds.LoginAccessDeniedConnectionPasswordExpiredException:
                    case ExceptionConstants.ResourceIds.LoginAccessDeniedConnectionToActiveDirectoryFailedException:
                    case ExceptionConstants.ResourceIds.LoginAccessDeniedConnectionPasswordHostMismatchException:
                    case ExceptionConstants.ResourceIds.LoginAccessDeniedConnectionPasswordStorageFailedException:
                    case ExceptionConstants.ResourceIds.LoginAccessDeniedConnectionPasswordInvalidLDAPPathException:
                    case ExceptionConstants.ResourceIds.LoginAccessDeniedConnectionPasswordADScheduledUpdateException:
                        // Log complex, probably "ApplicationName" is missing in RalreRa.config
                        throw new RalreRaException(exc);
                    case ExceptionConstants.ResourceIds.LoginAccessDeniedHostAuthenticationFailedException:
                    case ExceptionConstants.ResourceIds.LoginAccessDeniedHostInactiveException:
                        // Log, no login from host allowed.., new 
                        throw new RalreRaException(exc);
                    // Unrecognised failures are turned into a plain AccessDeniedException so the
                    // client cannot tell which internal check failed.
                    default:
                        // Log complex, unexpected?
                        // Login function should only throw "LoginAccessDenied.*" Exceptions or fundamental exceptions(DB access..) but wrapped these in LoginAccessDenied.. exceptions to avoid guessing.
                        // ApplicationName setting are not going to throw anything like that
                        throw new RalreRaException(new AccessDeniedException());
                }
            }
            catch (Exception exc)
            {
                LogService.ErrorException(null, exc);
                LogService.ErrorVariables("userName", userName);
                LogService.ErrorVariables("passWord.length", (passWord ?? String.Empty).Length.ToString());

                // Log, probably "Dalvovia.RalreRa.Connector.Constants.MasterDatabaseVersion" is missing in RalreRa.config
                throw new RalreRaException(exc);
            }
        }


        /// <summary>Authentication of the calling application(windows user) against the connected RalreRa system, 
        /// if the passwords of RalreRa database and the ASP.NET engine are synchronized correctly then calling this method will login the user in RalreRa</summary>
        /// <remarks>
        /// The parameter applicationName has been removed in the latest version of the RalreRa API. 
        /// The applicationName is provided in the app.config and loaded/validated on API usage.
        /// ApplicationName
        /// [Optional] This application name should be unique as it identifies RalreRa API clients. 
        /// Application names are used with the history feature. 
        /// Evert application has to have unique name . The maximum length of the name is 128 characters.
        /// When not provides, the default "ANONYMOUS" will be use for the name.
        /// Prefixes cannot be used in the name word, because are reserved for internal applications.
        /// </remarks>
        /// <param name="applicationName">[Optional]</param>
        /// <returns></returns>
        /// <exception cref="RalreRaException" />
        [Obsolete("applicationName parameter is not used anymore. Provide the application name in the app.config and use the overloaded method without applicationName parameter instead")]
        public string Authenticate(string applicationName)
        {
            return Authenticate();
        }

        /// <summary>Authentication of the calling application(windows user) against the connected RalreRa system, 
        /// when the database passwords synchronized correctly with ASP.NET engine 
        /// then calling this method will login the user in RalreRa;
        /// the preferred alternative is using login(userName, password)</summary>
        /// <returns></returns>
        /// <exception cref="RalreRaException" />
        public string Authenticate()
        {
            // Starts empty so the catch blocks can log a user name even when the failure happens
            // before the identity is read.
            string userName = "";
            try
            {
                IPrincipal principal = Thread.CurrentPrincipal;
                // Without a principal on the thread there is nothing to authenticate, so this is
                // reported as an access-denied profile mismatch.
                if (principal == null) { throw new AccessDeniedProfileMismatchException("No IPrincipal available on the current thread"); }

                IIdentity identity = principal.Identity;
                if (identity == null) { throw new AccessDeniedProfileMismatchException("No IIdentity available on the current thread"); }

                userName = identity.Name;
                // Only validates the identity name; the return value is not used and userName
                // stays as read from the identity.
                StringParser.ParseString("IIdentity.Name", userName, false, true);
                LogService.InfoVariables("userName", userName);
                
                // The whole IIdentity is passed to the business layer, not just the name checked
                // above.
                return StringParser.ParseString("AuthenticationContext", _application.Authenticate(identity), false, false);
            }
            catch (ConfigurationException exc)
            {
                LogService.ErrorException(null, exc);
                LogService.ErrorVariables("userName", userName);
                // Log, probably "ApplicationName" is missing in RalreRa.config
                throw new RalreRaException(exc);
            }
            catch (DalvoviaException exc)
            {
                LogService.ErrorException(null, exc);
                LogService.ErrorVariables("userName", userName);
                // Same mapping as in Login: listed denial reasons pass through, anything else
                // becomes a generic access denied.
                switch (exc.ResourceId)
                {
                    case ExceptionConstants.ResourceIds.LoginAccessDeniedConnectionUserNotFoundException:
                    case ExceptionConstants.ResourceIds.LoginAccessDeniedConnectionPasswordMismatchException:
                    case ExceptionConstants.ResourceIds.LoginAccessDeniedConnectionUserCannotChangePasswordException:
                    case ExceptionConstants.ResourceIds.LoginAccessDeniedConnectionPasswordExpiredException:
                    case ExceptionConstants.ResourceIds.LoginAccessDeniedConnectionToActiveDirectoryFailedException:
                    case ExceptionConstants.ResourceIds.LoginAccessDeniedConnectionPasswordHostMismatchException:
                    case ExceptionConstants.ResourceIds.LoginAccessDeniedConnectionPasswordStorageFailedException:
                    case ExceptionConstants.ResourceIds.LoginAccessDeniedConnectionPasswordInvalidLDAPPathException:
                    case ExceptionConstants.ResourceIds.LoginAccessDeniedConnectionPasswordADScheduledUpdateException:
                        // Log complex, probably "ApplicationName" is missing in RalreRa.config
                        throw new RalreRaException(exc);
                    case ExceptionConstants.ResourceIds.LoginAccessDeniedHostAuthenticationFailedException:
                    case ExceptionConstants.ResourceIds.LoginAccessDeniedHostInactiveException:
                        // Log, no login from host allowed.., new 
                        throw new RalreRaException(exc);
                    default:
                        // Log complex, unexpected?
                        // Login function should only throw "LoginAccessDenied.*" Exceptions or fundamental exceptions(DB access..) but wrapped these in LoginAccessDenied.. exceptions to avoid guessing.
                        // ApplicationName setting are not going to throw anything like that
                        throw new RalreRaException(new AccessDeniedException());
                }
            }
            catch (Exception exc)
            {
                LogService.ErrorException(null, exc);
                LogService.ErrorVariables("userName", userName);

                // Log, probably "Dalvovia.RalreRa.Connector.Constants.MasterDatabaseVersion" is missing in RalreRa.config
                throw new RalreRaException(exc);
            }
        }

        /// <summary>Gets name of current calling application used in the external client connection</summary>
        /// <param name="authenticationContext">authenticationContext</param>
        /// <returns>name of current calling application</returns>
        /// <exception cref="RalreRaException">On errors</exception>
        public string GetApplicationName(string authenticationContext)
        {
            try
            {
                // Only an exact empty string is rejected here; null goes on to the business call.
                if (authenticationContext == String.Empty)
                {
                    throw new ObjectNotInitializedException("", "AuthenticationContext");
                }
                // Static call, so the instance created in the constructor is not involved.
                return Dalvovia.RalreRa.Business.Application.GetApplicationName(authenticationContext);
            }
            catch (Exception exc)
            {
                throw new RalreRaException(exc);
            }
        }

        /// <summary>Gets UserRef of the User that currently logged on the session based on the current authencation context</summary>
        /// <param name="authenticationContext">authenticationContext</param>
        /// <returns>Current UserRef</returns>
        /// <exception cref="RalreRaException">On errors</exception>
        public long GetUserRef(string authenticationContext)
        {
            try
            {
                // Only an exact empty string is rejected here; null goes on to the business call.
                if (authenticationContext == String.Empty)
                {
                    throw new ObjectNotInitializedException("", "AuthenticationContext");
                }
                return Dalvovia.RalreRa.Business.Application.GetUserRef(authenticationContext);
            }
            catch (Exception exc)
            {
                throw new RalreRaException(exc);
            }
        }
    }
}
