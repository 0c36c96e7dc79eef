/*
 * Builds a revision for a publication output from either the output's current revision or a
 * supplied EDT.
 */
namespace Dalvovia.RalreRa.Components.PublicationObjects
{
    public class Revision : Base.Revision
    {
        public Revision(PublicationOutput publicationOutput)
            : base(publicationOutput, publicationOutput.CurrentRevision)
        { }

        /// <summary>
        /// Only code in this assembly can pick an EDT other than the output's current revision.
        /// </summary>
        internal Revision(PublicationOutput publicationOutput, EDT edt)
            : base(publicationOutput, edt)
        { }

    }
}
