/*
 * Base for sort fields: converts the level and sort order strings to enum values and validates the
 * level once during construction.
 */
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl.Search
{
    /// <summary>   
    /// Class representing a generic search sort query field for an equivalent XML fragment.
    /// </summary>
    public abstract class IshSearchSortField : BaseIshField
    {
        public FieldType FieldType { get; }

        public ISHLevel IshLevel { get; }

        public bool MultiValue { get; }

        public IshSearchSortOrder IshSearchSortOrder { get; }

        protected IshSearchSortField(string fieldElement, FieldType fieldType, string ishLevel, bool multiValue,
            string ishSortOrder)
            : base(fieldElement)
        {
            this.FieldType = fieldType;
            this.MultiValue = multiValue;

            // A null or empty level becomes None, which the default CheckISHLevel rejects, so
            // subclasses that keep that check need an explicit level.
            if (string.IsNullOrEmpty(ishLevel))
            {
                this.IshLevel = ISHLevel.None;
            }
            else
            {
                this.IshLevel = Dalvovia.RalreRa.Configuration.Enumerations.ConvertToISHLevel(ishLevel);
            }

            this.IshSearchSortOrder = Enumerations.CnvSearchSortOrder(ishSortOrder);

            // This virtual call runs before any subclass constructor body, so overrides may rely
            // only on state set here.
            this.Initialize();
        }

        private void Initialize()
        {
            this.CheckISHLevel();
        }

        /// <summary>
        /// Accepts the logical, version and language levels and throws InvalidParameterException
        /// for any other value, including None.
        /// </summary>
        protected virtual void CheckISHLevel()
        {
            switch (IshLevel)
            {
                case ISHLevel.Logical:
                case ISHLevel.Version:
                case ISHLevel.Language:
                    break;
                default:
                    throw new InvalidParameterException("level", IshLevel.ToString(),
                        "The level '" + IshLevel.ToString() + "' is not supported for a search field.");
            }
        }
    }
}
