/*
 * Holds the detail objects that an IMessage can point at. IshObject describes the repository
 * object concerned, and the RelatedInfo subclasses describe the specific item within it. Four
 * subclasses carry a single Id, for a conref, hyperlink, link or variable. The XML parse-error
 * subclass carries its reason, code, line and position as strings. Each subclass also exposes a
 * constant Name string that identifies its kind without needing an instance.
 */
namespace Dalvovia.RalreRa.Plugins.SDK.MessageRelatedInfo
{
    public class IshObject
    {
        /// <summary>
        /// Only the logical id and type are required here; title, version, language, resolution,
        /// language card id and status stay null until they are set.
        /// </summary>
        public IshObject(string logicalId, IshType ishType)
        {
            this.LogicalId = logicalId;
            IshType = ishType;
        }

        public string LogicalId { get; set; }
        public IshType IshType { get; set; }
        public string Title { get; set; }
        public string VersionNumber { get; set; }
        public string Language { get; set; }
        public string Resolution { get; set; }
        public long? LanguageCardId { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// Empty abstract base, so that IMessage.RelatedInfo can hold any subclass below; readers
    /// type-test the value to reach its fields.
    /// </summary>
    public abstract class RelatedInfo
    {
        public RelatedInfo()
        {
        }
    }

    /// <summary>
    /// Message param name constants 
    /// </summary>
    public class RelatedInfoConref : RelatedInfo
    {
        public const string Name = "relatedinfoconref";
        public string Id { get; }
        public RelatedInfoConref(string id) : base()
        {
            Id = id;
        }
    }

    /// <summary>
    /// Message param name constants 
    /// </summary>
    public class RelatedInfoHyperlink : RelatedInfo
    {
        public const string Name = "relatedinfohyperlink";
        public string Id { get; }
        public RelatedInfoHyperlink(string id) : base()
        {
            Id = id;
        }
    }

    /// <summary>
    /// Message param name constants 
    /// </summary>
    public class RelatedInfoLink : RelatedInfo
    {
        public const string Name = "relatedinfolink";
        public string Id { get; }
        public RelatedInfoLink(string id) : base()
        {
            Id = id;
        }
    }

    /// <summary>
    /// Message param name constants 
    /// </summary>
    public class RelatedInfoVariable : RelatedInfo
    {
        public const string Name = "relatedinfovariable";
        public string Id { get; }
        public RelatedInfoVariable(string id) : base()
        {
            Id = id;
        }
    }

    /// <summary>
    /// Message param name constants 
    /// </summary>
    public class RelatedInfoXmlParseError : RelatedInfo
    {
        public const string Name = "relatedinfoxmlparseerror";
        public string Reason { get; }
        public string ErrorCode { get; }
        public string Line { get; }
        public string LinePos { get; }
        /// <summary>
        /// The argument order is reason, line, linePos, errorCode, which differs from the order the
        /// properties are declared in, so check positions when calling.
        /// </summary>
        public RelatedInfoXmlParseError(string reason, string line, string linePos, string errorCode) : base()
        {
            Reason = reason;
            Line = line;
            LinePos = linePos;
            ErrorCode = errorCode;
        }

    }
}
