/*
 * Declares the API25 metadata-binding operations: resolving ids in field-tag XML, listing tags or
 * a tag structure for a field at an ISHLevel, validating metadata, and smart tagging. All but
 * SmartTag come as a pair: an out-parameter form and a form that returns the same string. Every
 * call takes a language string.
 */
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API.Interfaces.API25.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API25
{
    /// <summary>
    /// The operations of the API25 MetadataBinding service that the factory hands out.
    /// </summary>
    public interface IMetadataBinding25 : IBaseAPI25
    {
        void ResolveIds(string xmlFieldTags, string language, out string outXmlFieldTags);
        string ResolveIds(string xmlFieldTags, string language);
        /// <summary>
        /// maxTagsToReturn is a long and is the only limit on this call. inputFilter and
        /// xmlFieldsFilter narrow the tags, while fieldName and fieldLevel pick the field.
        /// </summary>
        void RetrieveTags(string fieldName, ISHLevel fieldLevel, string inputFilter, string xmlFieldsFilter, string language, long maxTagsToReturn, out string xmlFieldTags);
        string RetrieveTags(string fieldName, ISHLevel fieldLevel, string inputFilter, string xmlFieldsFilter, string language, long maxTagsToReturn);
        void RetrieveTagStructure(string fieldName, ISHLevel fieldLevel, string xmlFieldsFilter, string language, out string xmlFieldTags);
        string RetrieveTagStructure(string fieldName, ISHLevel fieldLevel, string xmlFieldsFilter, string language);
        void Validate(string xmlMetadata, string xmlFieldsFilter, string language, out string xmlValidateResult);
        string Validate(string xmlMetadata, string xmlFieldsFilter, string language);
        /// <summary>
        /// The only call here without an out-parameter twin. It works on raw bytes, whose type is
        /// given by edt and whose language by dataLanguage, apart from the language of the tags.
        /// </summary>
        string SmartTag(string xmlFieldTags, string language, string edt, byte[] data, string dataLanguage);
    }
}
