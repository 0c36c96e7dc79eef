/*
 * Presents a translation job card as an IshObjectNone. Its title comes from the job's name, and
 * its card id is written under the translation job reference attribute instead of the base
 * attribute.
 */
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.BorderControl.IshObject
{
    /// <summary>
    /// IshObjectTranslationJob represents a translation job object.
    /// </summary>
    public class IshObjectTranslationJob : IshObjectNone
    {
        #region Properties
        /// <summary>
        /// NoneCard is cast back to the TranslationJob handed to the constructor, so only that type
        /// may reach the base card.
        /// </summary>
        public override string ObjectTitle => ((Components.TranslationJobObjects.TranslationJob)NoneCard).Name;
        #endregion Properties

        #region C'tor/D'tor

        public IshObjectTranslationJob(Components.TranslationJobObjects.TranslationJob translationJob) : base(translationJob) { }

        #endregion C'tor/D'tor

        #region Methods

        protected override void AddCardIdAttribute(ref IshXmlWriter xmlWriter)
        {
            // The card id is converted with IshConverter, the same conversion the sibling user,
            // group and role wrappers use.
            xmlWriter.WriteAttributeString(Constants.IshTranslationJobReferenceAttribute, IshConverter.ToString(NoneCard.CardId));
        }

        #endregion Methods
    }
}
