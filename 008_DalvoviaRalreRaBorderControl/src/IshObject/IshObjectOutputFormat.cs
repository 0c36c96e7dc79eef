/*
 * Presents an output format card as an ISH object that takes its title from the format name and
 * writes the card id as ishoutputformatref.
 */
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.BorderControl.IshObject
{
    public class IshObjectOutputFormat : IshObjectNone
    {
        private readonly OutputFormat _outputFormat;
        private IshLovValues _resolutions;

        public override string ObjectTitle => _outputFormat.OutputFormatName.ToString();
        /// <summary>
        /// Wraps the Resolutions value in LOV values on first read and returns that same instance
        /// afterwards.
        /// </summary>
        public IshLovValues Resolutions => _resolutions ?? (_resolutions = new IshLovValues(new LovValues(_outputFormat.Resolutions.Value)));

        public IshObjectOutputFormat(OutputFormat outputFormat) : base(outputFormat)
        {
            _outputFormat = outputFormat;
        }

        protected override void AddCardIdAttribute(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteAttributeString("ishoutputformatref", IshConverter.ToString(NoneCard.CardId));
        }
    }
}
