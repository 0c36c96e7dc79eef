/*
 * Only two states, with no error states, unlike FieldValueStatus.
 */
namespace Dalvovia.RalreRa.Core
{
    public enum TableFieldValueStatus { Valid, Updated };
}
