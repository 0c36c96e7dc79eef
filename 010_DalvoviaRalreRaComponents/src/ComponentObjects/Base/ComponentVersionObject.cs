using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Components.Factories;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Base {
    /// <summary>
    /// ComponentLogical and ComponentVersion
    /// </summary>
    public abstract class ComponentVersionObject {
        /// <summary>
        /// ComponentLogical (PHYS_OBJECT)
        /// </summary>
        public ComponentLogical Logical { get; }

        /// <summary>
        /// ComponentVersion (BINARY VERSION)
        /// </summary>
        public ComponentVersion Version { get; }

        /// <summary>
        /// Obtained required Logical.Id after Configuration lookup to find the proper configured Binary-Pre subtype.
        /// </summary>
        public string LogicalId { get { return this.Logical.Id; } }

        /// <summary>
        /// Strongly typed obtained from Logical.IshType.
        /// </summary>
        public ISHType IshType { get { return this.Logical.IshType; } }
        /// <summary>
        /// Promoted
        /// </summary>
        public MultiCardFieldValue UserGroup { get { return this.Version.UserGroup; } }
        /// <summary>
        /// Promoted
        /// </summary>
        public  StringFieldValue VersionNumber { get { return this.Version.Version; } }

        /// <summary>
        /// Variant allowing me to use internal New.../AppendSubCard methods
        /// </summary>
        /// <param name="logical"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        protected internal ComponentVersionObject(ComponentLogical logical, ComponentVersion version) {
            // Both cards are fixed at construction; the properties below read through them and
            // always follow their current state.
            this.Logical = logical;
            this.Version = version;

            // The version's ancestor is linked here so its ObjectName can use the logical id.
            this.Version.Ancestor = this.Logical;
        }

        #region Static Methods
        /// <summary>
        /// Factory like CreateNewVersion is useful to consistently append the appropriate subcards
        /// </summary>
        /// <param name="componentLogical"></param>
        /// <param name="versionNumber"></param>
        /// <returns></returns>
        public static ComponentVersionObject Create(ComponentLogical componentLogical, IshVersionNumber versionNumber) {
            // CreateNewVersion appends the subcard and tracks it for FANCESTOR; the Ancestor link
            // is then set before the factory wraps both cards.
            ComponentVersion componentVersion = componentLogical.CreateNewVersion(versionNumber);
            componentVersion.Ancestor = componentLogical;
            return ComponentObjectFactory.GenerateComponentVersionObject(componentLogical, componentVersion);
        }
        #endregion
    }
}
