/*
 * Maps translation job status between upper-case VTRANSJOBSTATUS strings and TranslationJobStatus
 * values. TryConvert matches the whole string in a switch. TryConvertBack accepts a boxed enum,
 * unboxes it to int and picks the string by that number. The two switches must stay in step: a
 * round trip holds only while each member's integer equals the case that emits the string
 * TryConvert maps to it. Adding a status means adding a case to both methods.
 */
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.TranslationJobObjects
{
    public class TranslationJobStatusConverter : ValueConverterBase
    {
        /// <summary>
        /// Converts a database stored value to its enum value
        /// </summary>
        /// <param name="value">value stored in database</param>
        /// <param name="convertedValue">refreence to where to store the calculated enum value</param>
        /// <returns>true if conversion was succesfull; false if not</returns>
        public override bool TryConvert(string value, out object convertedValue)
        {
            // A null value matches no case and falls to default, returning false. String switch
            // matching is ordinal and exact, so lower-case or padded input also fails.
            switch (value)
            {
                // Definition is listed first, and TryConvertBack pairs its string with integer 0.
                case "VTRANSJOBSTATUSDEFINITION":
                    convertedValue = TranslationJobStatus.Definition;
                    return true;
                case "VTRANSJOBSTATUSREADYFORTRANSLATION":
                    convertedValue = TranslationJobStatus.ReadyForTranslation;
                    return true;
                case "VTRANSJOBSTATUSEXPANDING":
                    convertedValue = TranslationJobStatus.Expanding;
                    return true;
                // Each FAILED key is its own case. Because matching is whole-string, it never
                // falls into the shorter EXPANDING case above.
                case "VTRANSJOBSTATUSEXPANDINGFAILED":
                    convertedValue = TranslationJobStatus.ExpandingFailed;
                    return true;
                case "VTRANSJOBSTATUSCALCULATING":
                    convertedValue = TranslationJobStatus.Calculating;
                    return true;
                case "VTRANSJOBSTATUSRESOLVING":
                    convertedValue = TranslationJobStatus.Resolving;
                    return true;
                case "VTRANSJOBSTATUSRESOLVINGFAILED":
                    convertedValue = TranslationJobStatus.ResolvingFailed;
                    return true;
                case "VTRANSJOBSTATUSRESOLVED":
                    convertedValue = TranslationJobStatus.Resolved;
                    return true;
                case "VTRANSJOBSTATUSSENDING":
                    convertedValue = TranslationJobStatus.Sending;
                    return true;
                case "VTRANSJOBSTATUSSENDINGFAILED":
                    convertedValue = TranslationJobStatus.SendingFailed;
                    return true;
                case "VTRANSJOBSTATUSINTRANSLATION":
                    convertedValue = TranslationJobStatus.InTranslation;
                    return true;
                // The stored key says only RETRIEVING while the member is RetrievingTranslation;
                // the failed variant below follows the same pattern.
                case "VTRANSJOBSTATUSRETRIEVING":
                    convertedValue = TranslationJobStatus.RetrievingTranslation;
                    return true;
                case "VTRANSJOBSTATUSRETRIEVINGFAILED":
                    convertedValue = TranslationJobStatus.RetrievingTranslationFailed;
                    return true;
                case "VTRANSJOBSTATUSCOMPLETED":
                    convertedValue = TranslationJobStatus.Completed;
                    return true;
                // Warning outcomes are separate members, not Completed plus a flag.
                case "VTRANSJOBSTATUSCOMPLETEDWITHWARNINGS":
                    convertedValue = TranslationJobStatus.CompletedWithWarnings;
                    return true;
                case "VTRANSJOBSTATUSCANCELLATIONREQUESTED":
                    convertedValue = TranslationJobStatus.CancellationRequested;
                    return true;
                case "VTRANSJOBSTATUSCANCELLING":
                    convertedValue = TranslationJobStatus.Cancelling;
                    return true;
                case "VTRANSJOBSTATUSCANCELLATIONFAILED":
                    convertedValue = TranslationJobStatus.CancellationFailed;
                    return true;
                case "VTRANSJOBSTATUSCANCELLED":
                    convertedValue = TranslationJobStatus.Cancelled;
                    return true;
                case "VTRANSJOBSTATUSDELETING":
                    convertedValue = TranslationJobStatus.Deleting;
                    return true;
                case "VTRANSJOBSTATUSDELETINGFAILED":
                    convertedValue = TranslationJobStatus.DeletingFailed;
                    return true;
                // The export keys are distinct from the plain COMPLETED keys above and map to
                // their own members.
                case "VTRANSJOBSTATUSEXPORTCOMPLETED":
                    convertedValue = TranslationJobStatus.ExportCompleted;
                    return true;
                case "VTRANSJOBSTATUSEXPORTCOMPLETEDWITHWARNINGS":
                    convertedValue = TranslationJobStatus.ExportCompletedWithWarnings;
                    return true;
                // Rollback keys come in an ITEMS family and a JOB family, each with pending,
                // running and failed forms.
                case "VTRANSJOBSTATUSITEMSROLLBACKPENDING":
                    convertedValue = TranslationJobStatus.ItemsRollbackPending;
                    return true;
                case "VTRANSJOBSTATUSITEMSROLLBACK":
                    convertedValue = TranslationJobStatus.ItemsRollback;
                    return true;
                case "VTRANSJOBSTATUSITEMSROLLBACKFAILED":
                    convertedValue = TranslationJobStatus.ItemsRollbackFailed;
                    return true;
                case "VTRANSJOBSTATUSJOBROLLBACKPENDING":
                    convertedValue = TranslationJobStatus.JobRollbackPending;
                    return true;
                case "VTRANSJOBSTATUSJOBROLLBACK":
                    convertedValue = TranslationJobStatus.JobRollback;
                    return true;
                case "VTRANSJOBSTATUSJOBROLLBACKFAILED":
                    convertedValue = TranslationJobStatus.JobRollbackFailed;
                    return true;
                // Unknown input leaves a boxed int 0, not a TranslationJobStatus, so the return
                // value is what tells success from failure.
                default:
                    convertedValue = 0;
                    return false;
            }
        }
        /// <summary>
        /// Converts a object value to string which needs to be stored to database
        /// </summary>
        /// <param name="value">object property value</param>
        /// <param name="convertedValue">string which will be stored in database</param>
        /// <returns>true if conversion was succesfull; false if not</returns>
        public override bool TryConvertBack(object value, out string convertedValue)
        {
            // Assigned first so every early return leaves an empty string, as an out parameter
            // must be set before returning.
            convertedValue = "";
            // value must not be null, because GetType is called on it. Any enum type passes this
            // test, not only TranslationJobStatus, so another enum's value is mapped purely by its
            // number.
            if (!value.GetType().IsEnum)
            {
                return false;
            }

            // Unboxing to int works for enums whose underlying type is int; an enum backed by
            // another type throws InvalidCastException here.
            switch ((int)value)
            {
                // Example: a value whose integer is 0 yields VTRANSJOBSTATUSDEFINITION, which
                // TryConvert turns back into TranslationJobStatus.Definition.
                case 0:
                    convertedValue = "VTRANSJOBSTATUSDEFINITION";
                    return true;
                case 1:
                    convertedValue = "VTRANSJOBSTATUSREADYFORTRANSLATION";
                    return true;
                case 2:
                    convertedValue = "VTRANSJOBSTATUSEXPANDING";
                    return true;
                case 3:
                    convertedValue = "VTRANSJOBSTATUSEXPANDINGFAILED";
                    return true;
                case 4:
                    convertedValue = "VTRANSJOBSTATUSCALCULATING";
                    return true;
                case 5:
                    convertedValue = "VTRANSJOBSTATUSRESOLVING";
                    return true;
                case 6:
                    convertedValue = "VTRANSJOBSTATUSRESOLVINGFAILED";
                    return true;
                case 7:
                    convertedValue = "VTRANSJOBSTATUSRESOLVED";
                    return true;
                case 8:
                    convertedValue = "VTRANSJOBSTATUSSENDING";
                    return true;
                case 9:
                    convertedValue = "VTRANSJOBSTATUSSENDINGFAILED";
                    return true;
                // Example: integer 10 gives VTRANSJOBSTATUSINTRANSLATION, and TryConvert maps that
                // string to InTranslation.
                case 10:
                    convertedValue = "VTRANSJOBSTATUSINTRANSLATION";
                    return true;
                // Integers 11 and 12 emit the short RETRIEVING keys, which TryConvert maps to the
                // RetrievingTranslation members.
                case 11:
                    convertedValue = "VTRANSJOBSTATUSRETRIEVING";
                    return true;
                case 12:
                    convertedValue = "VTRANSJOBSTATUSRETRIEVINGFAILED";
                    return true;
                case 13:
                    convertedValue = "VTRANSJOBSTATUSCOMPLETED";
                    return true;
                case 14:
                    convertedValue = "VTRANSJOBSTATUSCOMPLETEDWITHWARNINGS";
                    return true;
                case 15:
                    convertedValue = "VTRANSJOBSTATUSCANCELLATIONREQUESTED";
                    return true;
                case 16:
                    convertedValue = "VTRANSJOBSTATUSCANCELLING";
                    return true;
                case 17:
                    convertedValue = "VTRANSJOBSTATUSCANCELLATIONFAILED";
                    return true;
                case 18:
                    convertedValue = "VTRANSJOBSTATUSCANCELLED";
                    return true;
                case 19:
                    convertedValue = "VTRANSJOBSTATUSDELETING";
                    return true;
                case 20:
                    convertedValue = "VTRANSJOBSTATUSDELETINGFAILED";
                    return true;
                // Integers 21 and 22 give the export keys; they are not aliases of 13 and 14.
                case 21:
                    convertedValue = "VTRANSJOBSTATUSEXPORTCOMPLETED";
                    return true;
                case 22:
                    convertedValue = "VTRANSJOBSTATUSEXPORTCOMPLETEDWITHWARNINGS";
                    return true;
                // Integers 23 through 28 cover the rollback keys in the same order TryConvert
                // lists them.
                case 23:
                    convertedValue = "VTRANSJOBSTATUSITEMSROLLBACKPENDING";
                    return true;
                case 24:
                    convertedValue = "VTRANSJOBSTATUSITEMSROLLBACK";
                    return true;
                case 25:
                    convertedValue = "VTRANSJOBSTATUSITEMSROLLBACKFAILED";
                    return true;
                case 26:
                    convertedValue = "VTRANSJOBSTATUSJOBROLLBACKPENDING";
                    return true;
                case 27:
                    convertedValue = "VTRANSJOBSTATUSJOBROLLBACK";
                    return true;
                case 28:
                    convertedValue = "VTRANSJOBSTATUSJOBROLLBACKFAILED";
                    return true;
                // Any integer outside 0 to 28, including negatives, returns false with an empty
                // string.
                default:
                    convertedValue = "";
                    return false;
            }
        }
    }
}
