using System;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels
{
    /// <summary>
    /// Model representing the "ishobjects/ishobject" element.
    /// </summary>
    [MappingXPath("/ishobjects/ishobject", SchemaType = typeof(IshObjectList))]
    [MappingXPath("/data/ishobjects/ishobject", SchemaType = typeof(API25.EventMonitor.PushTranslationEventData))]
    public class IshObject : ISerializableModel
    {
        /// <summary>
        /// The logical identifier of the object.
        /// </summary>
        [MappingXPath("/ishobject", "ishref")]
        [MandatoryField]
        public string LogicalId { get; set; }

        /// <summary>
        /// Numeric references alongside the string LogicalId; all take part in equality.
        /// </summary>
        [MappingXPath("/ishobject", "ishlogicalref")]
        public long LogicalRef { get; set; }

        [MappingXPath("/ishobject", "ishversionref")]
        public long VersionRef { get; set; }

        [MappingXPath("/ishobject", "ishlngref")]
        public long LanguageRef { get; set; }


        /// <summary>
        /// Except when fetching existing IshObject from the RalreRa the type
        /// should always be set oherwise a InvalidOperationException is thrown.
        /// </summary>
        [MappingXPath("/ishobject", "ishtype")]
        [MandatoryField]
        [ValueConvertor(typeof(IshTypeConverter))]
        public ISHType IshType { get; set; }

        /// <summary>
        /// The whole ishobject element is kept as raw XML text.
        /// </summary>
        [MappingXPath("/ishobject", AsXml = true)]
        public string InternalObjectXml { get; set; }

        /// <inheritdoc/>
        /// <remarks>Only <see cref="IshObject.LogicalId"/>, <see cref="IshObject.LogicalRef"/>, <see cref="IshObject.VersionRef"/>, <see cref="IshObject.LanguageRef"/>, and <see cref="IshObject.IshType"/>
        /// are used for the comparison.</remarks>
        public override bool Equals(object obj)
        {
            // Exact type match, so an instance of a subclass is never equal to an IshObject.
            if (obj is null || this.GetType() != obj.GetType())
                return false;

            var o = (IshObject)obj;

            // InternalObjectXml is ignored, so two objects with different XML but the same
            // identity fields compare equal.
            return o.LogicalId == this.LogicalId &&
                o.LogicalRef == this.LogicalRef &&
                o.VersionRef == this.VersionRef &&
                o.LanguageRef == this.LanguageRef &&
                o.IshType == this.IshType;
        }

        ///<inheritdoc/>
        public override int GetHashCode()
        {
            // The hash is built from the same five fields that Equals compares, so equal objects
            // hash alike; a null LogicalId formats as empty text.
            return String.Format("{0}:{1}:{2}:{3}:{4}", this.LogicalId, this.LogicalRef, this.VersionRef,
                    this.LanguageRef, this.IshType).GetHashCode();
        }
    }
}
