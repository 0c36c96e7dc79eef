/*
 * Plain settable holder for an element, MIME type and file extension, exposed through
 * IEdtDefinition.
 */
using Dalvovia.RalreRa.Plugins.SDK;

namespace Dalvovia.RalreRa.Business.Plugins
{
    public class EdtDefinition : IEdtDefinition
    {
        public EdtDefinition()
        {
        }

        public string Element { get; set; }

        public string MimeType { get; set; }

        public string FileExtension { get; set; }
    }
}
