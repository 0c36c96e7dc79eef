/*
 * Uppercase TRUE and FALSE, kept as text rather than bool values.
 */
namespace Dalvovia.Utilities.Names.Lovs
{
    public static class BooleanNames
    {
        public const string True = "TRUE";
        public const string False = "FALSE";
    }
}
