using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Validation;
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.BorderControl.IshObject {
    /// <summary>
    /// Base object with metadata
    /// </summary>
    public interface IBaseIshObject {
        /// <summary>
        /// Type of the object, which determines what metadata and actions apply to it.
        /// </summary>
        ISHType IshType { get; }
        /// <summary>
        /// The object's metadata fields; GetFieldValue reads a value from them by element and
        /// level.
        /// </summary>
        IshFields IshFields { get; }
        /// <summary>
        /// Title of the object
        /// </summary>
        string ObjectTitle { get; }
        /// <summary>
        /// Action representing the object, mostly used as the request object.
        /// </summary>
        string IshRef { get; }
        /// <summary>
        /// Object read only or not
        /// </summary>
        bool IsReadOnly { get; }
        /// <summary>
        /// Available actions for this object
        /// </summary>
        IList<IshAction> AvailableActions { get; set; }

        /// <summary>
        /// Returns the value as a string in the representation chosen by ishValueType, for the
        /// field element on the given level.
        /// </summary>
        string GetFieldValue(string fieldElement, ISHLevel ishLevel, IshValueType ishValueType);
    }
}
