using System;

namespace Dalvovia.Utilities.ConditionFilter
{
    #region VersionNumber
    /// <summary>
    /// Compares version numbers such as "1.2" and "1.10.3", field by field from the left.
    /// </summary>
    static class VersionNumber
    {
        /// <summary>
        /// Each field is compared as a whole number, so "1.10" follows "1.9". A missing field
        /// counts as zero, so "1.2" and "1.2.0" are equal.
        /// </summary>
        internal static int Compare(string versionNumber1, string versionNumber2)
        {
            string[] fields1 = versionNumber1.Split(Constants.VersionNumberSeparator);
            string[] fields2 = versionNumber2.Split(Constants.VersionNumberSeparator);
            int count = Math.Max(fields1.Length, fields2.Length);
            for (int index = 0; index < count; index++)
            {
                string field1 = index < fields1.Length ? fields1[index] : "0";
                string field2 = index < fields2.Length ? fields2[index] : "0";
                int result = CompareFields(field1, field2);
                if (result != 0)
                {
                    return result;
                }
            }
            return 0;
        }

        /// <summary>
        /// Leading zeros are ignored; a longer number of digits is the larger one, so fields of
        /// any length compare without overflow.
        /// </summary>
        private static int CompareFields(string field1, string field2)
        {
            field1 = field1.TrimStart('0');
            field2 = field2.TrimStart('0');
            if (field1.Length != field2.Length)
            {
                return field1.Length.CompareTo(field2.Length);
            }
            return String.CompareOrdinal(field1, field2);
        }
    }
    #endregion
}
