using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.BorderControl.Settings
{
    /// <summary>
    /// Field definitions of one object type, keyed by field element plus level.
    /// </summary>
    public class IshTypeDefinition
    {
        private readonly Dictionary<string, IIshFieldDefinition> _fieldDefinitions;

        public BaseIshType Name { get; }

        /// <summary>
        /// <para>Constructs an instance of the IshTypeDefinition</para>
        /// </summary>
        /// <param name="name">Splits up the IshType that has a third column 'table='</param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public IshTypeDefinition(IshTableType name)
        {
            Name = name;
            _fieldDefinitions = new Dictionary<string, IIshFieldDefinition>();
        }

        /// <summary>
        /// <para>Constructs an instance of the IshTypeDefinition</para>
        /// </summary>
        /// <param name="name">The IshType that has a global LifeCycle</param>
        /// <param name="configuration">For HotFolders to allow using mapped ISHTypes, optional parameter</param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public IshTypeDefinition(RalreRa.Configuration.ISHType name, Configuration.Interfaces.IProjectConfiguration configuration = null)
        {
            // Wraps the ISHType. The optional configuration is passed through as given, including
            // null.
            Name = new IshType("name", name, false, configuration);
            _fieldDefinitions = new Dictionary<string, IIshFieldDefinition>();
        }

        /// <summary>
        /// <para>Will add the metadata to the collection, note the key is Name of field + ISHLevel, cause the combination of the two can be used uniquely to describe the metadata</para>
        /// </summary>
        public void Add(IIshFieldDefinition fieldDefinition)
        {
            // The same element may be added once per level. Adding an element and level pair that
            // already exists throws from Dictionary.Add.
            _fieldDefinitions.Add(Fields.IshField.GenerateKey(fieldDefinition.Name, fieldDefinition.Level), fieldDefinition);
        }

        /// <summary>Tries to get the field definition based on the field element and level, returns false if no field could be found</summary>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Get")]
        public bool TryGetValue(string fieldElement, string ishLevel, out IIshFieldDefinition fieldDefinition)
        {
            ISHLevel level;
            // A level string that cannot be converted yields false and a null definition instead
            // of an exception.
            if (RalreRa.Configuration.Enumerations.TryConvertToISHLevel(ishLevel, out level))
                return _fieldDefinitions.TryGetValue(IshField.GenerateKey(fieldElement, level), out fieldDefinition);
            fieldDefinition = null;
            return false;
        }
        /// <summary>Tries to get the field definition based on the field element and level, returns false if no field could be found</summary>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Get")]
        public bool TryGetValue(string fieldElement, ISHLevel ishLevel, out IIshFieldDefinition fieldDefinition)
        {
            // The key must be built with the same GenerateKey call as in Add, or lookups miss.
            return _fieldDefinitions.TryGetValue(IshField.GenerateKey(fieldElement, ishLevel), out fieldDefinition);
        }
        
        /// <summary>
        /// Debugging purposes only
        /// </summary>
        public override string ToString()
        {
            using (var xmlwriter = new IshXmlWriter(false))
            {
                GetXml(xmlwriter);
                return xmlwriter.ToString();
            }
        }

        /// <summary>Core implementation of ToXml serializer(s)</summary>
        public void GetXml(IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishtypedefinition");
            xmlWriter.WriteAttributeString("name", Name.ToString());
            // Fields are written through the public GetEnumerator method, in dictionary
            // enumeration order.
            foreach (IIshFieldDefinition fieldDefinition in this)
            {
                fieldDefinition.GetXml(xmlWriter);
            }
            xmlWriter.WriteEndElement();
        }

        public IEnumerator<IIshFieldDefinition> GetEnumerator()
        {
            return new DictionaryEnumerator<string, IIshFieldDefinition>(_fieldDefinitions);
        }
    }
}
