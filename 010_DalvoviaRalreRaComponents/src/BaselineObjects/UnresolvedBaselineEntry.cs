/*
 * Entry that carries only a logical id and a source; every instance has ISH type ISHNone and kind
 * Unresolved.
 */
using System;
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.Components.BaselineObjects
{
    #region Class

    public class UnresolvedBaselineEntry : BaselineProcessedEntry
    {
        #region Constructors

        public UnresolvedBaselineEntry(String logicalId, BaselineEntrySource source)
            : base(logicalId, source, ISHType.ISHNone, BaselineProcessedEntryType.Unresolved)
        { }

        #endregion Constructors   
}

    #endregion Class
}
