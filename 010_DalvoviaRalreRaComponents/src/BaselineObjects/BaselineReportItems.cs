/*
 * Stores report items under a text key built from their language and resolution values, so an item
 * can be found again by language alone or by language with resolution. Every Add and every lookup
 * goes through GenerateKey, which joins the two values with an equals sign.
 */
using System.Collections;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Components.BaselineObjects
{
    #region Class

    public class BaselineReportItems
    {
        #region Private Attributes

        private Dictionary<string, BaselineReportItem> _reportItems;

        #endregion Private Attributes

        #region Constructors

        public BaselineReportItems()
        {
            _reportItems = new Dictionary<string, BaselineReportItem>();
        }

        #endregion Constructors

        #region Public Methods

        public void Add(BaselineReportItem baselineReportItem)
        {
            // Dictionary.Add throws if an item with the same language and resolution is already
            // held.
            _reportItems.Add(GenerateKey(baselineReportItem), baselineReportItem);
        }

        public bool TryGetValue(LOVValue reportLanguage, out BaselineReportItem baselineReportItem)
        { 
            // A language-only lookup builds the key with an empty resolution, so it finds only
            // items whose resolution is null or empty; for language "en" the key is "en=".
            return _reportItems.TryGetValue(GenerateKey(reportLanguage), out baselineReportItem); 
        }

        public bool TryGetValue(LOVValue reportLanguage, LOVValue resolution, out BaselineReportItem baselineReportItem)
        { 
            return _reportItems.TryGetValue(GenerateKey(reportLanguage, resolution), out baselineReportItem); 
        }

        public IEnumerator<BaselineReportItem> GetEnumerator() 
        { 
            return new DictionaryEnumerator<string, BaselineReportItem>(_reportItems); 
        }

        #endregion Public Methods

        #region Private Methods

        private string GenerateKey(BaselineReportItem baselineReportItem)
        {
            return GenerateKey(baselineReportItem.ReportLanguage, baselineReportItem.ReportResolution);
        }

        private string GenerateKey(LOVValue reportLanguage)
        {
            return GenerateKey(reportLanguage.Value, string.Empty);
        }

        private string GenerateKey(LOVValue reportLanguage, LOVValue reportResolution)
        {
            return GenerateKey(reportLanguage.Value, reportResolution.Value);
        }

        /// <summary>
        /// Example: language "en" and resolution "300" give "en=300". Keys compare
        /// case-sensitively, which is the dictionary's default for strings.
        /// </summary>
        private string GenerateKey(string reportLanguage, string reportResolution)
        {
            return reportLanguage + "=" + reportResolution;
        }

        #endregion Private Methods
    }

    #endregion Class
}
