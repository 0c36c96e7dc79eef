/*
 * Collection of publication versions keyed by card id. It adds a lookup by version object and
 * makes foreach yield versions rather than pairs.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Components.Base;

namespace Dalvovia.RalreRa.Components.PublicationObjects
{
    public class PublicationVersions : LevelCardsDictionary<PublicationVersion>
    {
        public bool TryGetValue(PublicationVersion publicationVersion, out PublicationVersion currentPublicationVersion)
        {
            return TryGetValue(publicationVersion.CardId, out currentPublicationVersion);
        }

        public new IEnumerator<PublicationVersion> GetEnumerator()
        {
            // Goes through the IEnumerable<PublicationVersion> implementation of the base
            // dictionary.
            return ((IEnumerable<PublicationVersion>)this).GetEnumerator();
        }
    }
}
