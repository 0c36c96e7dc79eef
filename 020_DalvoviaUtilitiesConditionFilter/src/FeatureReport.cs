using System;
using System.Collections.Generic;

namespace Dalvovia.Utilities.ConditionFilter
{
    /// <summary>
    /// The features used by a set of conditions: every condition name with the values it is
    /// compared with. It is filled through <see cref="ConditionFilter.ExtendFeatureReportWithCondition" />
    /// and <see cref="ConditionFilter.ExtendFeatureReportWithDocument(FeatureReport, System.Xml.XmlReader)" />.
    /// </summary>
    public class FeatureReport
    {
        #region Private fields

        private readonly List<string> _conditionNames = new List<string>();
        private readonly Dictionary<string, List<ConditionValue>> _conditionValues = new Dictionary<string, List<ConditionValue>>(StringComparer.Ordinal);

        #endregion

        #region Constructors and destructor

        /// <summary>
        /// Initializes an empty feature report.
        /// </summary>
        public FeatureReport()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The condition names in the order they were first reported, each name once.
        /// </summary>
        public IEnumerable<string> ConditionNames
        {
            get { return _conditionNames; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Checks that every reported condition name and value could be part of a product
        /// definition. The first name or value that could not throws the matching
        /// <see cref="ConditionFilterException" />.
        /// </summary>
        public void Validate()
        {
            foreach (string conditionName in _conditionNames)
            {
                ConditionName.Validate(conditionName);
                foreach (ConditionValue conditionValue in _conditionValues[conditionName])
                {
                    conditionValue.Validate();
                }
            }
        }

        /// <summary>
        /// Adds a condition name with one of its values. A value that is already reported for the
        /// name, by the comparison rules of <see cref="ConditionValue" />, is not added again.
        /// </summary>
        internal void Add(string conditionName, ConditionValue conditionValue)
        {
            List<ConditionValue> conditionValues;
            if (!_conditionValues.TryGetValue(conditionName, out conditionValues))
            {
                conditionValues = new List<ConditionValue>();
                _conditionValues.Add(conditionName, conditionValues);
                _conditionNames.Add(conditionName);
            }
            if (!conditionValues.Contains(conditionValue))
            {
                conditionValues.Add(conditionValue);
            }
        }

        #endregion
    }
}
