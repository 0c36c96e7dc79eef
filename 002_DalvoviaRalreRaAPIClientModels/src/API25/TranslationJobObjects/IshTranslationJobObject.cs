using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.TranslationJobObjects
{
    /// <summary>
    /// Model representing the "ishtranslationjob/ishobjects/ishobject" element.
    /// </summary>
    [MappingXPath("/ishobjects/ishobject", SchemaType = typeof(IshTranslationJobObjectList))]
    public class IshTranslationJobObject : ISerializableModel
    {
        /// <summary>
        /// The logical identifier of the object.
        /// </summary>
        [MappingXPath("/ishobject", "ishref")]
        [MandatoryField]
        public string LogicalId { get; set; }

        /// <summary>
        /// The reference of the translation job.
        /// </summary>
        [MappingXPath("/ishobject", "ishtranslationjobref")]
        public long TranslationJobRef { get; set; }

        /// <summary>
        /// Required and parsed case-sensitively by IshTypeConverter.
        /// </summary>
        [MappingXPath("/ishobject", "ishtype")]
        [MandatoryField]
        [ValueConvertor(typeof(IshTypeConverter))]
        public ISHType IshType { get; set; }

        /// <summary>
        /// The RalreRa internal XML of the given object.
        /// </summary>
        [MappingXPath("/ishobject", AsXml = true)]
        public string InternalObjectXml { get; set; }

        ///<inheritdoc/>
        /// <remarks>Only <see cref="IshTranslationJobObject.LogicalId"/>, <see cref="IshTranslationJobObject.TranslationJobRef"/>
        /// and <see cref="IshType"/> are used for the comparison.
        /// </remarks>
        public override bool Equals(object obj)
        {
            // Exact type match; subclasses never compare equal.
            if (obj is null || GetType() != obj.GetType())
                return false;

            var o = (IshTranslationJobObject)obj;

            // InternalObjectXml takes no part in equality, which agrees with the hash below.
            return o.LogicalId == LogicalId &&
                o.TranslationJobRef == TranslationJobRef &&
                o.IshType == IshType;
        }

        ///<inheritdoc/>
        public override int GetHashCode()
        {
            // Built from the same three fields as Equals, so equal objects share a hash code.
            return string.Format("{0}:{1}:{2}", LogicalId, TranslationJobRef, IshType).GetHashCode();
        }
    }
}
