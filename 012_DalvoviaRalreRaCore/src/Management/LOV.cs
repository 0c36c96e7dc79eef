using System;

using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Core.Management {
    /// <summary>
    /// LOV object is a wrapper around a string which is the reference for a list of values.
    /// Exposes Label, Description, IsSystem and IsPublic methods.
    /// </summary>
    /// <remarks>
    /// This class is put in the Management name space, as it will be continuously updated and changed, while the LOV class (parent)
    /// will only be updated if new functionality will be added to the system.
    /// </remarks>
    public class LOV : Configuration.Setup.LOV.LOVDefinition {

        /// <summary>
        /// Gets the label of the LOV.
        /// </summary>
        /// <value>The label of the LOV.</value>
        public string Label
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the description of the LOV.
        /// </summary>
        /// <value>The description of the LOV.</value>
        public string Description
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets if the LOV is a IsSystem LOV.
        /// </summary>
        /// <value>True if the LOV is a system LOV.</value>
        public bool IsSystem
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets if the LOV is public LOV.
        /// This variable will propagate from the LOV to the LOVValues.
        /// </summary>
        /// <value>True if the LOV is a public LOV.</value>
        public bool IsPublic { get; private set; }

        /// <summary>
        /// LOV constructor
        /// </summary>
        /// <param name="id">The Id of the LOV.</param>
        /// <param name="element">The element of the LOV.</param>
        public LOV(long id, String element) : base(id, element) {
            // A LOV built from id and element alone counts as a system, non-public LOV with no
            // label or description.
            Label = null;
            Description = null;
            IsSystem = true;
            IsPublic = false;
        }

        /// <summary>
        /// LOV constructor
        /// </summary>
        /// <param name="id">The Id of the LOV.</param>
        /// <param name="element">The element of the LOV.</param>
        /// <param name="label">The label of the LOV.</param>
        /// <param name="description">The description of the LOV.</param>
        /// <param name="isSystem">Is the LOV a system LOV.</param>
        /// <param name="isPublic">Is the LOV a public LOV.</param>
        public LOV(long id, String element, String label, String description, bool isSystem, bool isPublic) : base(id, element) {
            Label = label;
            Description = description;
            IsSystem = isSystem;
            IsPublic = isPublic;
        }

        /// <summary>
        /// LOV (Copy) constructor
        /// </summary>
        /// <param name="lov">The LOV to create a copy of.</param>
        public LOV(LOV lov) : base(lov.Id, lov.Element) {
            // The copy constructor copies every property, so a new property must be added here as
            // well.
            this.Label = lov.Label;
            this.Description = lov.Description;
            this.IsSystem = lov.IsSystem;
            this.IsPublic = lov.IsPublic;
        }

        /// <summary>
        /// Retreives if the LOV is Readonly.
        /// </summary>
        /// <returns>The retreived Boolean.</returns>
        public bool ReadOnly() {
            // Read-only is just the inverse of IsPublic: a private LOV is always read-only.
            return !IsPublic;
        }

    }

}
