/*
 * Thread-safe counter that yields token ids from 1 to 32767 and then starts again at 1; the five
 * digits in MaximumDigitsNumber fit the largest id.
 */
using System;

namespace Dalvovia.Utilities.Logging.Helpers
{
    internal static class TokenIdGeneratorHelper
    {
        public const short MaximumDigitsNumber = 5; //Int16.MaxValue.ToString().Length

        private static readonly object _lockObject = new object();

        private static short _currentId = 0;

        public static short GetNextId()
        {
            lock (_lockObject)
            {
                // Resetting to 0 before incrementing means 32767 is followed by 1, never by 0.
                if (_currentId == Int16.MaxValue)
                {
                    _currentId = 0;
                }

                _currentId++;
                return _currentId;
            }
        }
    }
}
