/*
 * Configuration for the change tracker, using the shared XML base with required version 1.0 and no
 * version transform. It has no ties to list-of-values data: IsUsed always returns false and the
 * add, set and remove hooks do nothing. Create therefore runs only the base schema and version
 * checks.
 */
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.Settings.Base;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;

namespace Dalvovia.RalreRa.Components.Settings.ChangeTracker
{
    public class ChangeTrackerConfiguration : XmlConfiguration
    {
        public const string ExpectedVersion = "1.0";

        private ChangeTrackerConfiguration(FieldValue fieldValue, IProjectConfiguration configuration)
            : base(ConfigurationType.IshChangeTrackerConfiguration,
                fieldValue, ExpectedVersion,
                configuration)
        {
        }

        public override bool IsUsed(LovValue lovValue)
        {
            return false;
        }

        public override void AddValue(LovValue lovValue)
        {
        }

        public override void SetValue(LovValue lovValue)
        {
        }

        public override void RemoveValue(LovValue lovValue)
        {
        }

        protected override string GetSchema()
        {
            return Resources.Schema_IshChangeTrackerConfiguration;
        }

        /// <summary>
        /// Stored values skip Validate; new values must carry version 1.0 or none, in which case
        /// 1.0 is written.
        /// </summary>
        public static ChangeTrackerConfiguration Create(FieldValue fieldValue, IProjectConfiguration configuration = null)
        {
            ChangeTrackerConfiguration result = new ChangeTrackerConfiguration(fieldValue, configuration);
            result.Validate();

            return result;
        }
    }
}
