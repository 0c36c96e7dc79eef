/*
 * Declares metadata binding operations, each taking a language string: resolving ids for field
 * tags, tagging supplied data, and retrieving tags or a tag structure for a field at a given
 * ISHLevel through an IFieldsFilter.
 */
using Dalvovia.RalreRa.BorderControl.MetadataBinding;
using System.ComponentModel.Composition;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;

namespace Dalvovia.RalreRa.Business.Interfaces
{
    [InheritedExport(typeof(IMetadataBinding))]
    public interface IMetadataBinding : IBusinessClass
    {
        IshResolveIdsResult ResolveIds(IshFieldTags ishFieldTags, string language);
        /// <summary>
        /// overwrite is false when the caller omits it.
        /// </summary>
        IshSmartTagResult SmartTag(IshFieldTags ishFieldTags, string language, string edt, byte[] data, string objectName, string dataLanguage, bool overwrite = false);
        IshRetrieveTagsResult RetrieveTags(string fieldName, ISHLevel fieldLevel, string inputFilter, IFieldsFilter fieldsFilter, string language, long maxTagsToReturn);
        IshRetrieveTagStructureResult RetrieveTagStructure(string fieldName, ISHLevel fieldLevel, IFieldsFilter fieldsFilter, string language);
    }
}
