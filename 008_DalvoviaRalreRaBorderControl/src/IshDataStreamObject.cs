using System.IO;
using System.Text;
using Dalvovia.RalreRa.Components.Base;

namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// Extension of the IshDataObject. It keeps a revision from the inner business context. This allows the user to open the stream of the document.
    /// </summary>
    public class IshDataStreamObject : IshDataObject
    {
        // Save the revision so the content can be retrieved on demand
        private readonly Revision _revision;
        /// <summary>
        /// Initializes a new instance of the <see cref="IshDataStreamObject"/> class, using a revision.
        /// </summary>
        /// <param name="revision">The revision.</param>
        public IshDataStreamObject(Revision revision) : base(revision)
        {
            // The revision is kept so that content is read only when OpenStream is called, not at
            // construction.
            _revision = revision;
        }

        /// <summary>
        /// Opens the streaming content of the revision.
        /// </summary>
        /// <param name="encoding">The encoding.</param>
        public Stream OpenStream(Encoding encoding)
        {
            // The stream is passed straight through, and this class never disposes it.
            return _revision.OpenStream(encoding);
        }
    }
}
