namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// Exposes the logged on Ralrera user
    /// </summary>
    public interface IIshCurrentUser
    {
        /// <summary>
        /// Returns the user name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Returns the user id
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Returns the user's language ID
        /// </summary>
        string LanguageId { get; }

        /// <summary>
        /// Returns the user's language information (Name/Display name)
        /// </summary>
        IshLovValue Language { get; }
    }
}
