/*
 * Builds unique event identifiers. A caller-supplied type is followed by a suffix of host name,
 * UTC timestamp to the millisecond and a random number, with the type shortened so the whole stays
 * within 255 characters.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.Utilities.Common.Extensions;

namespace Dalvovia.RalreRa.Business.Helpers
{
    internal static class EventIdGenerator
    {
        private const int EventIdMaxLength = 255;

        /// <summary>
        /// Generates unique event Id.
        /// </summary>
        /// <param name="type">Event Id type. Can be truncated to 255 chars if uniqueness preserved.</param>
        public static string Generate(string type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (type.Length == 0) throw new ArgumentException(nameof(type));

            // The suffix is built first because its length decides how much of type survives.
            string uniquePart = CreateUniquePart();
            // Example: a 40-character suffix leaves 255 - 40 = 215 characters for type before the
            // suffix is appended.
            return type.Truncate(EventIdMaxLength - uniquePart.Length) + uniquePart;
        }

        private static string CreateUniquePart()
        {
            string hostName = ProjectConfiguration.Current.HostName;
            var utcTimeStamp = BlockTimeStampHelper.GetUTC();
            // A fresh Guid's hash code adds randomness, so two calls in the same millisecond on
            // one host are unlikely to collide.
            var rnd = System.Math.Abs(Guid.NewGuid().GetHashCode());

            // The invariant culture keeps the output independent of the server locale. The leading
            // spaces separate each part from the type.
            return String.Format(
                CultureInfo.InvariantCulture,
                " {0} {1:yyyyMMddHHmmssfff} {2}",
                hostName, utcTimeStamp, rnd);
        }
    }
}
