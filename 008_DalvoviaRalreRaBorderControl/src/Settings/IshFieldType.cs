/*
 * Lists the kinds of value that IIshFieldDefinition.Type can report.
 */
namespace Dalvovia.RalreRa.BorderControl.Settings
{
    public enum IshFieldType { String, LongText, DateTime, Number, IshReference, IshMetadataBinding, Long }
}
