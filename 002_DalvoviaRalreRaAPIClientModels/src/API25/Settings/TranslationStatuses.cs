/*
 * Collects TranslationStatus items under translationstatuses.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.Settings
{
    public class TranslationStatuses : ISerializableModel
    {
        [MappingXPath("/translationstatuses", "", true)]
        public IList<TranslationStatus> Statuses => _statuses;

        /// <summary>
        /// Starts empty and is never null; Statuses exposes this same list and has no setter.
        /// </summary>
        private List<TranslationStatus> _statuses = new List<TranslationStatus>();
    }
}
