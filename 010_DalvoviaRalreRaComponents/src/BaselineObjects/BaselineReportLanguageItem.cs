/*
 * Report item for a language that was found. It reads its language, status fields and card id from
 * the wrapped component object, and its type is always LanguageItem.
 */
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.Components.BaselineObjects
{
    #region Class

    public class BaselineReportLanguageItem : BaselineReportItem
    {
        #region Private Attributes

        private ComponentObject _componentObject;

        #endregion Private Attributes

        #region Public Properties

        public ComponentObject ComponentObject
        {
            get { return _componentObject; }
        }

        /// <summary>
        /// Language comes from the component object, while ReportLanguage comes from the value
        /// passed to the constructor; the two are set independently.
        /// </summary>
        public string Language
        {
            get { return _componentObject.DocumentLanguage; }
        }

        /// <summary>
        /// Status and StatusType read the language's field values by field name and return them as
        /// text. Each read goes back to the component object, and nothing is cached.
        /// </summary>
        public string Status
        {
            get { return _componentObject.Language.FieldValues["FSTATUS"].ToString(); }
        }

        public string StatusType
        {
            get { return _componentObject.Language.FieldValues["FISHSTATUSTYPE"].ToString(); }
        }

        public long LanguageCardId
        {
            get { return _componentObject.Language.CardId; }
        }

        #endregion Public Properties

        #region Constructors

        public BaselineReportLanguageItem(ComponentObject componentObject, LOVValue reportLanguage) : base(reportLanguage, BaselineReportItemType.LanguageItem)
        {
            _componentObject = componentObject;
        }

        public BaselineReportLanguageItem(ComponentObject componentObject, LOVValue reportLanguage, LOVValue reportResolution) : base(reportLanguage, reportResolution, BaselineReportItemType.LanguageItem)
        {
            _componentObject = componentObject;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Release is judged by Enumerations.IsReleased on the language's StatusType, not by the
        /// Status text above.
        /// </summary>
        public bool IsReleased()
        {
            return Dalvovia.RalreRa.Configuration.Enumerations.IsReleased(_componentObject.Language.StatusType);
        }

        #endregion Public Methods
    }

    #endregion Class
}
