namespace Dalvovia.RalreRa.Core.Baseline.Base
{
    /// <summary>Abstract base class for baseline depositing and loading, with protected members to make sure lower level calls succeed.</summary>
    public abstract class BaselineAction
    {
        #region Properties
        /// <summary>Serves as a convenient entry point with fixed CardId on level that has a LogicalId.</summary>
        public string LogicalId { get; }
        /// <summary>Serves as a convenient entry point with fixed CardId.</summary>
        public long BaselineCardId { get; }

        #endregion
        #region Constructors

        /// <summary>
        /// Set up a new BaselineAction. 
        /// Note that a baseline action should returns its children via IEnumerator. 
        /// When instantiating all its children in a loop, make sure the internal state of the action does not change during enumeration.
        /// </summary>
        /// <param name="baselineCardId"></param>
        /// <param name="logicalId"></param>
        protected BaselineAction(long baselineCardId, string logicalId)
        {
            // Both values are set only here and have no setter, so they stay fixed for the life of
            // the action. The logical id is stored as given, null included.
            this.LogicalId = logicalId;
            this.BaselineCardId = baselineCardId;
        }

        #endregion
    }
}
