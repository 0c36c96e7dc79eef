using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using System;

namespace Dalvovia.RalreRa.Core.Helpers
{
    /// <summary>
    /// Provides access to the value of RalreRa block timestamps, based on <see cref="BlockTimeStamp"/>.
    /// </summary>
    /// <remarks>
    /// Using a BlockTimeStamp means that all operations are performed with the same timestamp value.
    /// Value is available via the RepositoryContext (<see cref="CallContext" />).
    /// </remarks>
    public class BlockTimeStampHelper
    {
        private static readonly ILogService Log = LogService.Create();

        /// <summary>
        /// To avoid instantiation.
        /// </summary>
        private BlockTimeStampHelper()
        {
        }

        #region Getter

        /// <summary>
        /// Gets the local time value of the current BlockTimeStamp.
        /// </summary>
        /// <returns>The local time interpretation of the BlockTimeStamp value.</returns>
        public static DateTime Get()
        {
            // The stored value comes from DateTime.UtcNow; this converts it for callers that want
            // local time.
            return GetBlockTimeStampValue().ToLocalTime();
        }

        /// <summary>
        /// Gets the UTC of the current BlockTimeStamp.
        /// </summary>
        /// <returns>The UTC interpretation of the BlockTimeStamp value.</returns>
        public static DateTime GetUTC()
        {
            return GetBlockTimeStampValue().ToUniversalTime();
        }
        #endregion

        #region Management

        /// <summary>
        /// Sets the BlockTimeStamp value.
        /// </summary>
        /// <returns>The name of the BlockTimeStamp value, if set; otherwise an empty string.</returns>
        public static string Set()
        {
            var repositoryContext = CallContext.RepositoryContext;
            var blockTimeStamp = repositoryContext.BlockTimeStamp;

            // A name already present means an outer call started the block. A nested Set returns
            // an empty string, and Reset does nothing with that, so only the caller that started
            // the block ends it.
            if (!string.IsNullOrEmpty(blockTimeStamp.Name))
            {
                Log.Debug("BlockTimeStamp is not set, because this is not the root call [rc:" + repositoryContext.Id + "]");
                return string.Empty;
            }

            // A value without a name is an inconsistent state and throws.
            if (blockTimeStamp.Value.HasValue)
            {
                throw new SystemFailureException("The value of the block is already set [rc:" + repositoryContext.Id + "]");
            }

            // The GUID in "N" form (32 hex digits) is the owner token that Reset must be given.
            var name = Guid.NewGuid().ToString("N");
            var value = DateTime.UtcNow;
            blockTimeStamp.Name = name;
            blockTimeStamp.Value = value;
            Log.Debug($"BlockTimeStamp {name} is initialized with value {value:yyyy-MM-dd HH:mm:ss} [rc:{repositoryContext.Id}]");
            return name;
        }

        /// <summary>
        /// Resets the BlockTimeStamp value.
        /// </summary>
        public static void Reset(string blockName)
        {
            if (!string.IsNullOrEmpty(blockName))
            {
                var repositoryContext = CallContext.RepositoryContext;
                var blockTimeStamp = repositoryContext.BlockTimeStamp;
                // Only the matching name resets; a different name leaves the block in place.
                if (blockTimeStamp.Name == blockName)
                {
                    Log.Debug("Resetting BlockTimeStamp " + blockName + " [rc:" + repositoryContext.Id + "]");
                    blockTimeStamp.Reset();
                }
                else
                {
                    Log.Debug("BlockTimeStamp " + blockTimeStamp.Name + " is not reset, because this is not the root call [rc:" + repositoryContext.Id + "]");
                }
            }
            else
            {
                Log.Debug("BlockTimeStamp is not reset, because this is not the root call");
            }
        }
        #endregion

        #region Private methods

        private static DateTime GetBlockTimeStampValue()
        {
            var repositoryContext = CallContext.RepositoryContext;
            if (repositoryContext == null)
            {
                // BlockTimeStamp not available but still UTC result expected
                return DateTime.UtcNow;
            }

            // Starts a block here so callers still get one shared value. Its name is returned to
            // no one, so a later Set on this context returns an empty string.
            if (!repositoryContext.BlockTimeStamp.Value.HasValue)
            {
                Log.ErrorException("BlockTimeStamp is not initialized [rc:" + repositoryContext.Id + "]", new ObjectNotInitializedException("object", "BlockTimeStamp"));
                Log.ErrorVariables("stackTrace", Environment.StackTrace);
                Set();
            }
            return repositoryContext.BlockTimeStamp.Value.Value;
        }
        #endregion
    }
}
