using System;

using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Authentication;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.Security.Claims;

namespace Dalvovia.RalreRa.Core.Identity.Exceptions
{
    /// <summary>
    ///  Represents exception to do with  the operation of an identity
    /// </summary>
    [Serializable]
    public class IdentityException : SecurityException
    {
        /// <summary>
        /// default constructor
        /// </summary>
        public IdentityException() : base() { }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="message"></param>
        public IdentityException(string message) : base(message) { }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public IdentityException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// contructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected IdentityException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context) { }
    }

    /// <summary>
    ///  Represents exception to do with  the operation of an principal
    /// </summary>
    [Serializable]
    public class PrincipalException : SecurityException
    {
        /// <summary>
        /// default constructor
        /// </summary>
        public PrincipalException() : base() { }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="message"></param>
        public PrincipalException(string message) : base(message) { }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public PrincipalException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// contructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected PrincipalException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context) { }
    }
}
