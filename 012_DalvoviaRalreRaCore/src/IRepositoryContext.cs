using System;
using System.Security.Claims;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Helpers.Diagnostics;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// The repository context is provided to all repository actors allowing for generic internals there
    /// </summary>
    /// <remarks>The content is not based on repository, as that would cause issues in pure in-memory scenario's like in unittest or an XML-driven batch.
    /// I stepped away from the dependency injection, as it did not allow for construction based overloading, when creating the repository generically.</remarks>
    public interface IRepositoryContext : IDisposable
    {
        /// <summary>
        /// To allow unique object identification, if need be.
        /// </summary>
        /// <remarks>One should NOT depend on the contents, it should remain opaque, i.e. an identifier without semantical meaning. A Guid suffices.</remarks>
        string Id { get; }

        /// <summary>
        /// Everything has a user, at least APPHOST
        /// </summary>
        ClaimsPrincipal User { get; }

        /// <summary>Provides some short lived cache for repository-wide value reuse. It also ties it to the lifetime of the user, as important user input actually.</summary>
        RepositoryCache Cache { [ActivityLogger(Exclude = true)] get; }

        /// <summary>
        /// Time stamp of the current block of work; it can be set, so callers can share one time
        /// stamp across steps.
        /// </summary>
        BlockTimeStamp BlockTimeStamp { get; set; }

        /// <summary>
        /// Identical to UserContext and useful as external dependencies then no longer know about repository but its IRepositoryContext
        /// </summary>
        IUserContext UserContext { get; }

        /// <summary>
        /// Formats used to parse and display dates, numbers and multi-values for this context.
        /// </summary>
        IRepositoryFormatSettings FormatSettings { get; set; }
    }
}
