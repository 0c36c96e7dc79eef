/*
 * Plain serializable holder pairing a field with its value, value type and runtime type, with no
 * logic of its own.
 */
using System;
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.BorderControl.Fields
{
    [Serializable]
    public class IshMetadataField
    {
        #region members
        public IshField IshField;
        public object Value; //string,int,DateTime,UniversalTime,GUID,other
        public IshValueType IshValueType;
        /// <summary>
        /// Nothing here ties ValueType to the runtime type of Value; each public field is set
        /// independently.
        /// </summary>
        public Type ValueType;
        #endregion
    }
}
