using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Dalvovia.Utilities.Logging.Extensions;
using Dalvovia.Utilities.Logging.Helpers;

namespace Dalvovia.Utilities.Logging.Tokens
{
    /// <summary>
    /// Internal token used by the logging extensions to track the state of a timer during track count methods.
    /// </summary>
    public class TimerToken : IDisposable
    {
        #region Private Variables

        /// <summary>
        /// Underlying registered scope state.
        /// </summary>
        private readonly IDisposable _loggerScope;

        /// <summary>
        /// Underlying registered logger.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// Time of the start of the token.
        /// </summary>
        private readonly long _startTicks;

        /// <summary>
        /// Time of the last track, or end.
        /// </summary>
        private long _lapTicks;

        #endregion Private Variables

        #region Private constructor

        /// <summary>
        /// Creates a new instance of the <see cref="TimerToken" />.
        /// </summary>
        internal TimerToken()
        {
            _startTicks = DateTime.UtcNow.Ticks;
            // Read separately from _startTicks, so the first Lap measures from construction rather
            // than from an earlier lap.
            _lapTicks = DateTime.UtcNow.Ticks;
            TokenId = TokenIdGeneratorHelper.GetNextId();
        }

        private bool _disposed;

        /// <summary>
        /// Creates a new instance of the <see cref="TimerToken" /> with the logger and scope specified.
        /// </summary>
        /// <param name="logger">The underlying logger.</param>
        /// <param name="scopeDisposable">The logging scope.</param>
        private TimerToken(ILogger logger, IDisposable scopeDisposable) : this()
        {
            _logger = logger;
            _loggerScope = scopeDisposable;
        }

        #endregion Private constructor

        #region Internal members

        /// <summary>
        /// Gets a value indicating whether this instance has been lapped.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is lapped; otherwise, <c>false</c>.
        /// </value>
        internal bool IsLapped { get; private set; }

        /// <summary>
        /// Gets the token identifier.
        /// </summary>
        /// <value>
        /// The token identifier.
        /// </value>
        internal short TokenId { get; }

        /// <summary>
        /// Laps this instance.
        /// </summary>
        /// <returns>elapsed ticks since last lap</returns>
        internal long Lap()
        {
            var now = DateTime.UtcNow.Ticks;
            // The clock is read once, so the returned interval and the new lap mark share one
            // instant and consecutive laps leave no gap. Ticks are 100 ns units: a mark of
            // 10,000,000 and a now of 10,500,000 return 500,000 (50 ms).
            var result = now - _lapTicks;
            IsLapped = true;
            _lapTicks = now;

            return result;
        }

        /// <summary>
        /// Ends this instance.
        /// </summary>
        /// <returns>
        /// elapsed ticks since start of token
        /// </returns>
        internal long End()
        {
            // Leaves _lapTicks and IsLapped untouched, so End can be called repeatedly and always
            // measures from the start, whatever laps happened.
            return DateTime.UtcNow.Ticks - _startTicks;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose does nothing, so the exit entry is written at most once.
            if (_disposed) return;

            if (disposing)
            {
                // Written before the scope is disposed, so the exit entry still carries the scope.
                // Both are null for tokens from the parameterless constructor, which log nothing
                // here.
                _logger?.MethodExit(this);

                _loggerScope?.Dispose();
            }

            _disposed = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimerToken" /> class.
        /// </summary>
        /// <param name="logger">The  <see cref="ILogger" /> to write to.</param>
        /// <param name="state">The state to use in scope of the timer.</param>
        /// <returns>
        /// The instance of <see cref="TimerToken" />.
        /// </returns>
        internal static TimerToken BeginScope<T>(ILogger logger, T state)
        {
            // The scope is opened before the token exists, so its timing starts after BeginScope
            // returns. The state is logged under the key "scope".
            return new TimerToken(logger, logger.BeginScope(new[] { new KeyValuePair<string, object>("scope", state) }));
        }
        #endregion Internal members

        #region IDisposable Pattern Implementation

        // This code added to correctly implement the disposable pattern.
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Pattern Implementation
    }
}
