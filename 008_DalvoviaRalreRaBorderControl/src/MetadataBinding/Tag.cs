using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;

namespace Dalvovia.RalreRa.BorderControl.MetadataBinding
{
    /// <summary>
    /// A tag of a field, known by its id; label, annotated label and description are optional.
    /// </summary>
    public class Tag : ITag
    {
        public string Id { get; }
        public string Label { get; }
        public string AnnotatedLabel { get; }
        public string Description { get; }

        public Tag(string id) : this(id, null, null, null) { }

        public Tag(string id, string label, string annotatedLabel, string description)
        {
            Id = id;
            Label = label;
            AnnotatedLabel = annotatedLabel;
            Description = description;
        }
    }
}
