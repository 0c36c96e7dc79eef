using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// Typed views on a field value; the value must be of that type or the cast throws.
    /// </summary>
    internal static class FieldValueExtensions
    {
        public static LOVFieldValue AsLovFieldValue(this FieldValue fieldValue)
        {
            return (LOVFieldValue)fieldValue;
        }

        public static DateFieldValue AsDateFieldValue(this FieldValue fieldValue)
        {
            return (DateFieldValue)fieldValue;
        }
    }
}
