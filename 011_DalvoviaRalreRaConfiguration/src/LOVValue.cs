/*
 * Holds one entry of a list-of-values definition and tracks edits to it: the value, the active
 * flag and the description each keep an original copy, a current copy and an updated flag. Each
 * setter compares the new input with the original, sets or clears the flag, and then calls
 * SetUpdateStatus, which moves a Read entry to Updated. Status follows the lifecycle Create or
 * Read, then Updated or FlaggedForDeletion. Commit then accepts the current values as the new
 * originals or marks the entry Deleted. Equality and hashing use Id alone.
 */
using System;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Value inside a LOVDefinition, used at runtime to fill in the attribute.
    /// </summary>
    public class LOVValue
    {
        #region Constructors
        /// <summary>
        /// Builds an entry that has not yet been stored, so Status is Create and Id stays at its
        /// initial value until Commit supplies one. The Original* values for value and description
        /// stay null here, so any later non-null Value counts as changed, but Status stays Create.
        /// </summary>
        public LOVValue(long lovId, string element, string value, string description)
        {
            this.LovId = lovId;
            this.Element = element;
            if (this.Element.Length > 255)
            {
                throw new LogicalIdTooLongException(this.Element, 255.ToString());
            }
            
            this._value = value;
            if (this._value.Length > 255)
            {
                throw new ObjectTooLongException(nameof(value), value, 255.ToString());
            }
            // The rootword is derived from the value here, whereas the loading constructor takes
            // it as given.
            this._rootword = IshConverter.ToRootword(_value);

            // OriginalIsActive defaults to true, so a new entry starts active and not flagged as
            // changed.
            this._isActive = true;

            this._description = description;
            // A null description is allowed, since the lifted comparison of a null length with
            // 1000 is false.
            if (this._description?.Length > 1000)
            {
                throw new ObjectTooLongException(nameof(description), description, 1000.ToString());
            }

            this.Status = LovValueStatus.Create;
        }

        /// <summary>
        /// Builds an entry that already exists in storage, so the originals and current values
        /// start out equal and Status is Read.
        /// </summary>
        public LOVValue(long lovId, long id, string element, string value, string rootword, bool isActive, string description)
        {
            this.LovId = lovId;
            this.Id = id;
            this.Element = element;

            this.OriginalValue = value;
            this._value = this.OriginalValue;

            this._rootword = rootword;

            this.OriginalIsActive = isActive;
            this._isActive = this.OriginalIsActive;

            this.OriginalDescription = description;
            this._description = this.OriginalDescription;

            this.Status = LovValueStatus.Read;
        }

        /// <summary>Copy constructor for the clone</summary>
        public LOVValue(LOVValue lovValue)
        {
            // Status and the updated flags are copied as well, so the clone continues from exactly
            // the same point in the lifecycle as its source.
            this.LovId = lovValue.LovId;
            this.Id = lovValue.Id;
            this.Element = lovValue.Element;
            this.Status = lovValue.Status;

            this.OriginalValue = lovValue.OriginalValue;
            this._value = lovValue.Value;
            this.ValueUpdated = lovValue.ValueUpdated;
            // This reads through the Rootword property, so cloning an entry whose rootword is
            // empty throws ObjectNotInitializedException.
            this._rootword = lovValue.Rootword;

            this.OriginalIsActive = lovValue.OriginalIsActive;
            this._isActive = lovValue.IsActive;
            this.IsActiveUpdated = lovValue.IsActiveUpdated;

            this.OriginalDescription = lovValue.OriginalDescription;
            this._description = lovValue.Description;
            this.DescriptionUpdated = lovValue.DescriptionUpdated;
        }
        #endregion Constructors

        #region LOVValues methods
        /// <summary>
        /// Deletion is allowed only from Read. Calling it again while already FlaggedForDeletion
        /// changes nothing.
        /// </summary>
        public virtual void FlagForDeletion()
        {
            switch (this.Status)
            {
                case LovValueStatus.Deleted:
                    throw new SystemFailureException("The LovValue was already deleted.");
                case LovValueStatus.Create:
                    throw new SystemFailureException("You cannot delete a LovValue, that LovValue was not yet created.");
                case LovValueStatus.Updated:
                    throw new SystemFailureException("You cannot delete a LovValue in 'Update' status.");
                default: // LovValueStatus.Read, LovValueStatus.FlaggedForDeletion
                    this.Status = LovValueStatus.FlaggedForDeletion;
                    break;
            }
        }

        /// <summary>
        /// The lovValueId argument is used only for an entry in Create status. Read and Deleted
        /// entries are left unchanged.
        /// </summary>
        public virtual void Commit(long lovValueId)
        {
            if (this.Status == LovValueStatus.FlaggedForDeletion)
            {
                this.Status = LovValueStatus.Deleted;
                // The Id goes back to the same initial value the property starts with.
                this.Id = -91919300L;
            }
            else if (this.Status == LovValueStatus.Create || this.Status == LovValueStatus.Updated)
            {
                if (this.Status == LovValueStatus.Create)
                {
                    this.Id = lovValueId;
                }
                // The current values become the new originals, so a later setter call compares
                // against what was just committed.
                this.OriginalValue = this._value; this.ValueUpdated = false;
                this.OriginalIsActive = this._isActive; this.IsActiveUpdated = false;
                this.OriginalDescription = this._description; this.DescriptionUpdated = false;
                this.Status = LovValueStatus.Read;
            }
        }
        #endregion LOVValues methods

        #region Overrides
        public override string ToString()
        {
            return this.ToString(IshValueType.value);
        }

        public string ToString(IshValueType ishValueType)
        {
            switch (ishValueType)
            {
                case IshValueType.id:
                    return this.Id.ToString();
                case IshValueType.element:
                    return this.Element;
                default:
                    return this._value;
            }
        }

        // If overriding Equals(), use Equals(object obj) casting to typed Equals(object obj)
        public override bool Equals(object obj)
        {
            // A null or non-LOVValue argument becomes null through the as cast, and the typed
            // overload returns false for it.
            return this.Equals(obj as LOVValue);
        }

        public bool Equals(LOVValue lovValue)
        {
            if (lovValue == null)
            {
                return false;
            }

            // Only Id is compared. Two uncommitted new entries both still hold the initial Id, so
            // they compare equal whatever their values are.
            return this.Id == lovValue.Id;
        }

        public override int GetHashCode()
        {
            // The hash uses the same Id as Equals, so the two stay consistent, but the hash
            // changes when Commit assigns an Id.
            return this.Id.GetHashCode();
        }
        #endregion Overrides

        private void SetUpdateStatus()
        {
            // Only Read is ever promoted, and there is no way back to Read except Commit. For
            // example, with an original "Red", setting "Blue" makes Status Updated, and setting
            // "Red" again clears ValueUpdated but Status stays Updated. Entries in Create or
            // Updated status pass through unchanged.
            switch (this.Status)
            {
                case LovValueStatus.Read:
                    // Set Status to Update if anything was modified
                    if (this.ValueUpdated || this.DescriptionUpdated || this.IsActiveUpdated)
                    {
                        this.Status = LovValueStatus.Updated;
                    }

                    break;

                case LovValueStatus.Deleted:
                case LovValueStatus.FlaggedForDeletion:
                    throw new SystemFailureException("You are not allowed to update a deleted LovValue.");
            }
        }

        #region LovValue properties
        public long LovId { get; }

        /// <summary>
        /// The definition is looked up from ProjectConfiguration.Current on every access. It is not
        /// cached.
        /// </summary>
        public LOVDefinition LOVDefinition => ProjectConfiguration.Current.GetLOVDefinition(this.LovId);

        public string Element { get; }

        public LovValueStatus Status { get; private set; }

        public bool ValueUpdated { get; private set; } = false;

        public string OriginalValue { get; private set; }

        private string _value;

        public string Value
        {
            get { return this._value; }
            set
            {
                // The length is checked only in this branch. A value equal to the original needs
                // no check.
                if (value != this.OriginalValue)
                {
                    if (value.Length > 255)
                    {
                        throw new ObjectTooLongException(nameof(value), value, 255.ToString());
                    }

                    this._value = value;
                    this._rootword = IshConverter.ToRootword(this._value);
                    
                    this.ValueUpdated = true;
                }
                else if (this.ValueUpdated)
                {
                    this._value = value;
                    this._rootword = IshConverter.ToRootword(this._value);

                    this.ValueUpdated = false;
                }

                this.SetUpdateStatus();
            }
        }

        private string _rootword;

        public string Rootword
        {
            get
            {
                // An empty rootword is treated as not initialised.
                if (this._rootword.Length == 0)
                {
                    throw new ObjectNotInitializedException("property", "rootword");
                }

                return this._rootword;
            }
        }

        public bool IsActiveUpdated { get; private set; } = false;

        public bool OriginalIsActive { get; private set; } = true;

        private bool _isActive;

        public bool IsActive
        {
            get { return this._isActive; }
            set
            {
                // This follows the same compare-with-original pattern as Value. Setting the
                // original value back clears IsActiveUpdated.
                if (value != this.OriginalIsActive)
                {
                    this._isActive = value;

                    this.IsActiveUpdated = true;
                }
                else if (this.IsActiveUpdated)
                {
                    this._isActive = value;

                    this.IsActiveUpdated = false;
                }

                this.SetUpdateStatus();
            }
        }

        public bool DescriptionUpdated { get; private set; } = false;

        public string OriginalDescription { get; private set; }

        private string _description;

        public string Description
        {
            get { return this._description; }
            set
            {
                // This follows the same pattern as Value, except that null is accepted, because
                // the null-conditional length check lets it through.
                if (value != this.OriginalDescription)
                {
                    if (value?.Length > 1000)
                    {
                        throw new ObjectTooLongException("description", value, 1000.ToString());
                    }
                    this._description = value;

                    this.DescriptionUpdated = true;
                }
                else if (this.DescriptionUpdated)
                {
                    this._description = value;

                    this.DescriptionUpdated = false;
                }

                this.SetUpdateStatus();
            }
        }

        /// <summary>
        /// This initial Id is kept until Commit assigns a real one to a created entry, and it is
        /// restored when a deletion is committed.
        /// </summary>
        public long Id { get; private set; } = -91919300L;
        #endregion LovValue properties
    }
}
