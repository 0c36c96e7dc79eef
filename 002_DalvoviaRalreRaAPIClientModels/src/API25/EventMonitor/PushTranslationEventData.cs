/*
 * Models the data block of a push-translation event. It reads the target languages as a
 * multi-value string and two flags through a lowercase boolean converter. It also reads nested
 * ishfields and ishobjects elements. Each nested element is mapped twice: once to a placeholder
 * string with the third MappingXPath argument false, and once to a collection with it true.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.EventMonitor
{
    public class PushTranslationEventData : ISerializableModel
    {
        /// <summary>
        /// Both lists start empty, so TargetFields and IshObjects are non-null on a new instance.
        /// </summary>
        private List<IshField> _targetFields = new List<IshField>();
        private List<IshObject> _ishObjects = new List<IshObject>();

        /// <summary>
        /// Has no initializer, so it stays null until assigned.
        /// </summary>
        [MappingXPath("/data/targetlanguages", "")]
        [ValueConvertor(typeof(MultiValueStringConverter))]
        public List<string> TargetLanguages { get; set; }

        [MappingXPath("/data/requestedlanguages", "")]
        [ValueConvertor(typeof(LowerCaseBooleanConverter))]
        public bool RequestLanguages { get; set; }

        [MappingXPath("/data/inheritedlanguages", "")]
        [ValueConvertor(typeof(LowerCaseBooleanConverter))]
        public bool Inheritedlanguages { get; set; }

        [MappingXPath("/data/ishfields", "", false)]
        public string TargetFieldsPlaceholder { get; set; }

        [MappingXPath("/data/ishfields", "", true)]
        public IList<IshField> TargetFields => _targetFields;

        [MappingXPath("/data/ishobjects", "", false)]
        public string IshObjectsPlaceholder { get; set; }

        [MappingXPath("/data/ishobjects", "", true)]
        public List<IshObject> IshObjects
        {
            get => _ishObjects;
            set
            {
                // Rejecting null keeps the getter from ever returning null after assignment.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                _ishObjects = value;
            }
        }
    }
}
