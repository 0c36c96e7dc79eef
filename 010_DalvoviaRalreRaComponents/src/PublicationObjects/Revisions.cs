/*
 * Dictionary of revisions keyed by each revision's Element string. Overloads take a Revision and
 * use its element, and enumeration yields revisions.
 */
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Components.PublicationObjects
{
    public class Revisions : Dictionary<string, Revision>
    {
        public Revision this[Revision revision]
        {
            get { return base[revision.Element]; }
        }

        public void Add(Revision revision)
        {
            // Dictionary.Add throws if a revision with the same element is already present.
            base.Add(revision.Element, revision);
        }

        public void Remove(Revision revision)
        {
            base.Remove(revision.Element);
        }

        public bool ContainsKey(Revision revision)
        {
            return base.ContainsKey(revision.Element);
        }

        public bool TryGetValue(Revision revision, out Revision currentRevision)
        {
            return base.TryGetValue(revision.Element, out currentRevision);
        }

        public new IEnumerator<Revision> GetEnumerator()
        {
            // Hides the pair enumerator, so foreach over a Revisions variable yields Revision
            // values.
            return Values.GetEnumerator();
        }
    }
}
