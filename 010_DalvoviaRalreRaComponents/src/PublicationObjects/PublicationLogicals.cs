using System.Collections.Generic;
using Dalvovia.RalreRa.Components.Base;

namespace Dalvovia.RalreRa.Components.PublicationObjects
{
    /// <summary>
    /// Publication logical cards keyed by card id; the string overload scans all values and returns
    /// the first with a matching element.
    /// </summary>
    public class PublicationLogicals : LevelCardsDictionary<PublicationLogical>
    {
        public bool TryGetValue(string logicalId, out PublicationLogical publicationLogical)
        {
            publicationLogical = null;
            foreach (PublicationLogical value in Values)
            {
                if (value.Element == logicalId)
                {
                    publicationLogical = value;
                    return true;
                }
            }
            return false;
        }

        public bool TryGetValue(PublicationLogical publicationLogical, out PublicationLogical currentPublicationLogical)
        {
            return TryGetValue(publicationLogical.CardId, out currentPublicationLogical);
        }
    }
}
