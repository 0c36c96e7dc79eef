/*
 * Forwards one- and two-argument informational messages, with their typed arguments, to the
 * injected ILogger through the Info extension methods.
 */
using Microsoft.Extensions.Logging;
using Dalvovia.Utilities.Logging.Extensions;
using Dalvovia.Utilities.Logging.Interfaces;

namespace Dalvovia.Utilities.Logging.Loggers
{

    public class AiAssistantLogger : IAiAssistantLogger
    {
        private readonly ILogger<AiAssistantLogger> _logger;

        /// <summary>
        /// A typed ILogger lets dependency injection supply a logger whose category is this class's
        /// full name.
        /// </summary>
        public AiAssistantLogger(ILogger<AiAssistantLogger> logger)
        {
            _logger = logger;
        }

        public void LogInformation<T0>(string message, T0 arg0)
        {
            _logger.Info<T0>(message, arg0);
        }

        public void LogInformation<T0, T1>(string message, T0 arg0, T1 arg1)
        {
            _logger.Info<T0, T1>(message, arg0, arg1);
        }
    }
}
