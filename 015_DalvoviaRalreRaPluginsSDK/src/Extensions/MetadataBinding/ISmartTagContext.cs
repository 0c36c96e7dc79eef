/*
 * Input for SmartTag: the target fields with their ids, raw content bytes with their language,
 * object name and MIME type, an XML resolver, the UI language and an Overwrite flag.
 */
using System.Collections.Generic;
using System.Xml;

namespace Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding
{
    public interface ISmartTagContext
    {
        IEnumerable<ITargetField> TargetFields { get; }
        string UiLanguage { get; }
        byte[] Data { get; }
        string DataLanguage { get; }
        XmlResolver XmlResolver { get; }
        string ObjectName { get; }
        string MimeType { get; }
        bool Overwrite { get; }
    }
}
