/*
 * Pairs a baseline with the processed entries that belong to it. The one-argument constructor
 * starts with an empty collection. The two-argument constructor keeps the given collection
 * instance itself, so changes made through either reference are seen by both.
 */
namespace Dalvovia.RalreRa.Components.BaselineObjects
{
    #region Classes

    public class BaselineObject
    {
        #region Private Fields

        private Baseline _baseline;
        private BaselineProcessedEntries _baselineEntries;

        #endregion Private Fields

        #region Public Properties

        public Baseline Baseline
        {
            get { return _baseline; }
        }

        public BaselineProcessedEntries BaselineEntries
        {
            get { return _baselineEntries; }
        }

        #endregion Public Properties

        #region Constructors

        public BaselineObject(Baseline baseline)
        {
            _baseline = baseline;
            _baselineEntries = new BaselineProcessedEntries();
        }

        public BaselineObject(Baseline baseline, BaselineProcessedEntries baselineEntries)
        {
            _baseline = baseline;
            _baselineEntries = baselineEntries;
        }

        #endregion Constructors
    }

    #endregion Classes
}
