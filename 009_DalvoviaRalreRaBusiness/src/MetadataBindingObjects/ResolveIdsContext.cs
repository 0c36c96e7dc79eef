using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Business.MetadataBindingObjects {
    /// <summary>
    /// Business rules implementation of <see cref="IResolveIdsContext"/>.
    /// </summary>
    public class ResolveIdsContext : IResolveIdsContext {
        /// <summary>
        /// List of ids for which tag information must be provided.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> Ids { get; private set; }

        /// <summary>
        /// The language in which tags must be displayed.
        /// </summary>
        public string Language { get; private set; }

        #region Construction

        /// <summary>
        /// A private constructor forces creation through Create, so properties are only set once.
        /// </summary>
        private ResolveIdsContext() {
        }

        /// <summary>
        /// Convenience method to create a ResolveIdsContext instance.
        /// </summary>
        public static ResolveIdsContext Create(System.Collections.Generic.IEnumerable<string> ids, string language) {
            // Ids are kept as the given enumerable; the resolver passes the HashSet, so the ids
            // are unique but in no fixed order.
            return new ResolveIdsContext { Ids = ids, Language = language };
        }

        #endregion
    }
}
