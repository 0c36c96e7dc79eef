using System;
using System.Collections;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.FieldValueObjects
{
	/// <summary>
	/// Dictionary of FieldValue's. Access a FieldValue via element name or from the clone version of a FieldDefinition object
	/// </summary>
	public class FieldValues
    {
		#region Fields

		/// <summary>
		/// Keys are field element names compared ordinally, so element lookup is case-sensitive.
		/// </summary>
		private Dictionary<string, FieldValue> _values;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new instance of FieldValues.
		/// </summary>
		public FieldValues()
        {
            _values = new Dictionary<string, FieldValue>(StringComparer.Ordinal);
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Item-property for better readibility.
        /// </summary>
        /// <param name="element">element of the requested FieldValue.</param>
        /// <returns>
        /// The FieldValue with the given unique element. When the FieldValue isn't present, an exception is thrown.
        /// </returns>
        public FieldValue this[string element]
        {
            get
            {
                // A missing element throws ObjectNotInitializedException instead of returning
                // null.
                if (!_values.TryGetValue(element, out FieldValue fieldValue))
                {
                    throw new ObjectNotInitializedException("FieldValue", element);
                }

                return fieldValue;
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Add a FieldValue to the collection of Fieldvalues.
        /// </summary>
        /// <param name="fieldDefinition">The definition for which a FieldValue should be added.</param>
        /// <param name="fieldValue">FieldValue of the IField.</param>
        public void Add(IFieldDefinition fieldDefinition, FieldValue fieldValue)
        {
            try
            {
                // A duplicate element is rethrown as SystemFailureException that names the field.
                _values.Add(fieldDefinition.Element, fieldValue);
            }
            catch (ArgumentException)
            {
                throw new SystemFailureException("The field " + fieldDefinition.Element + " is already present in FieldValues");
            }
        }

        /// <summary>
        /// Removes the fieldvalue from the fieldvalues object
        /// </summary>
        public void Remove(IFieldDefinition fieldDefinition)
        {
            // Removing an element that is absent is a no-op.
            _values.Remove(fieldDefinition.Element);
        }

        /// <summary>
        /// Determines whether Fieldvalue identified by the given element, exists in the FieldValues object.
        /// </summary>
        /// <param name="element">Element to determine if it exists in the FieldValues object</param>
        /// <returns>True when FieldValue exists in the FieldValues object</returns>
        public bool ContainsKey(string element)
        {
            return _values.ContainsKey(element);
        }

        /// <summary>
        /// Gets the FieldValue identified by the given element, if it is present in the FieldValues object.
        /// </summary>
        /// <param name="element">Element of the FieldValue that is searched for.</param>
		/// <param name="fieldValue">A FieldValue object with the found field value element</param>
        /// <returns>True when FieldValue is found.</returns>
        public bool TryGetValue(string element, out FieldValue fieldValue)
        {
            return _values.TryGetValue(element, out fieldValue);
        }

        /// <summary>
        /// Gets an enumerator to iterate through the list.
        /// </summary>
        /// <returns>An enumerator for this FieldValues object</returns>
        public IEnumerator<FieldValue> GetEnumerator()
        {
            // Enumerates the FieldValue entries only, not the element keys.
            return new DictionaryEnumerator<string, FieldValue>(_values);
        }

        #endregion Public Methods
    }
}
