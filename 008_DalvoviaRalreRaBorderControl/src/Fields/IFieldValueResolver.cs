using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;

namespace Dalvovia.RalreRa.BorderControl.Fields
{
    /// <summary>
    /// Resolves the field values. FieldValueObjects do not contain the actual resolved values. We delay the Ralrera server trip as much as possible.
    /// This method can be currently used by <c>IshField</c> (on a single element) or by <c>IshFields</c> (bulk resolving).
    /// </summary>
    public interface IFieldValueResolver
    {
        /// <summary>
        /// Load resolvedValue by using appropriate ralrera calls
        /// </summary>
        bool TryResolve(FieldValue fieldValue, IshValueType valueType, out string resolvedValue);

        /// <summary>
        /// Load resolvedValue by using appropriate ralrera calls
        /// </summary>
        bool TryResolve(FieldValue fieldValue, IshValueType valueType, out List<string> resolvedValue);

        /// <summary>
        /// Prefetches all the LOVs for a list of objects
        /// </summary>
        /// <param name="ishObjects">The objects that needs fields lookups/resolving</param>
        /// <param name="requestedFields">The requested fields</param>
        void LoadFields(IshObjects ishObjects, IshRequestedFields requestedFields);

        /// <summary>
        /// Prefetches all the LOVs for a list of fields
        /// </summary>
        /// <param name="ishFields">The objects that needs fields lookups/resolving</param>
        /// <param name="requestedFields">The requested fields</param>
        void LoadFields(IshFields ishFields, IshRequestedFields requestedFields);
    }
}
