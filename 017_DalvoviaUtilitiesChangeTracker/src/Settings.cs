namespace Dalvovia.Utilities.ChangeTracker
{
    /// <summary>
    /// Holds the various settings
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// Default constructor for Settings class
        /// </summary>
        public Settings()
        {
        }
        /// <summary>
        /// Constructor with settings
        /// </summary>
        /// <param name="elementsForParentPropagation"><inheritdoc cref="ElementsForParentPropagation" path="/summary"/></param>
        /// <param name="elementsToSkipChildrenPropagation"><inheritdoc cref="ElementsToSkipChildrenPropagation" path="/summary"/></param>
        /// <param name="attributesToIgnore"><inheritdoc cref="AttributesToIgnore" path="/summary"/></param>
        public Settings(string[] elementsForParentPropagation, string[] elementsToSkipChildrenPropagation, string[] attributesToIgnore)
        {
            // The arrays are kept by reference. DiffXMLData copies them into lookup tables when it
            // is constructed, so later edits do not reach an existing instance. Names match
            // exactly and case-sensitively, and a null or empty list turns its lookup off.
            this.AttributesToIgnore = attributesToIgnore;
            this.ElementsForParentPropagation = elementsForParentPropagation;
            this.ElementsToSkipChildrenPropagation = elementsToSkipChildrenPropagation;
        }
        /// <summary>
        /// Elements to parent propagation.
        /// </summary>
        public string[] ElementsForParentPropagation { get; set; }
        /// <summary>
        /// Elements for skip children propagation.
        /// </summary>
        public string[] ElementsToSkipChildrenPropagation { get; set; }
        /// <summary>
        /// Attributes to ignore.
        /// </summary>
        public string[] AttributesToIgnore { get; set; }
    }
}
