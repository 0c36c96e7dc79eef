/*
 * Object types with explicit numbers 0 to 17. ISHNone = 0 is the default value, and ISHNotFound =
 * 1 is distinct from it. Because the numbers are explicit, reordering lines keeps the values.
 */
namespace Dalvovia.RalreRa.API.ClientModels
{
    public enum ISHType
    {
        ISHNone = 0,
        ISHNotFound = 1,
        ISHModule = 2,
        ISHMasterDoc = 3,
        ISHLibrary = 4,
        ISHTemplate = 5,
        ISHIllustration = 6,
        ISHReusedObj = 7,
        ISHPublication = 8,
        ISHUser = 9,
        ISHUserGroup = 10,
        ISHUserRole = 11,
        ISHBaseline = 12,
        ISHOutputFormat = 13,
        ISHEDT = 14,
        ISHFolder = 15,
        ISHTranslationJob = 16,
        ISHConfiguration = 17
    }
}
