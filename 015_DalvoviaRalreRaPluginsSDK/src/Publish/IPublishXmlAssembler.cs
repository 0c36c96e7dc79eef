using System.Collections.Generic;
using System.IO;

namespace Dalvovia.RalreRa.Plugins.SDK.Publish
{
    /// <summary>
    /// Plugin capable of combining root and all it's nested objectrefs into one stream member that can get validated.
    /// </summary>
    public interface IPublishXmlAssembler
    {
        /// <summary>
        /// The configuration gives Parameters and LogService before any assembly call.
        /// </summary>
        void Initialize(IPublishAssembleXmlConfiguration configuration);

        /// <summary>
        /// Reads input and writes the combined XML to output. Validation status comes back in the
        /// result.
        /// </summary>
        IPublishAssembleXmlResult AssembleXml(string objectName, Stream input, Stream output);

        /// <summary>
        /// restoreOriginal chooses whether the original structure definition is put back.
        /// </summary>
        List<IMessage> RestoreStructureDefinition(string objectName, Stream input, Stream output, bool restoreOriginal);

        /// <summary>
        /// Works on files in place, by path, not on streams.
        /// </summary>
        void RemoveXmlAttributes(List<string> filePaths, List<string> attributesToRemove, bool removeFixedAttributes);
    }
}
