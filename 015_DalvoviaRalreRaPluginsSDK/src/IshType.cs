/*
 * Kinds of repository object, numbered 0 through 13 with ISHNone as 0; renumbering changes the
 * integer each name converts to.
 */
namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Type of a repository object.
    /// </summary>
    public enum IshType
    {
        ISHNone = 0,
        ISHModule = 1,
        ISHMasterDoc = 2,
        ISHLibrary = 3,
        ISHTemplate = 4,
        ISHIllustration = 5,
        ISHPublication = 6,
        ISHAnnotation = 7,
        ISHProject = 8,
        ISHBaseline = 9,
        ISHUser = 10,
        ISHXEP = 11,
        ISHFolder = 12,
        ISHExternalPub = 13
    }
}
