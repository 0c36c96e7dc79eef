/*
 * Marks a property or field with a field name, level and value type. XmlSerialization turns these
 * three into an ishfield XPath, and XmlPropertySerialization also uses the name to pick date
 * parsing styles.
 */
using System;

namespace Dalvovia.RalreRa.API.ClientModels.Serialization
{
    /// <summary>
    /// Data type attribute. <br/>
    /// Reference: http://msdn.microsoft.com/en-us/library/yekzsz1b.aspx
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class CardFieldAttribute : Attribute
    {
        public CardFieldAttribute(string name, IshLevel level = IshLevel.none, IshValueType valueType = IshValueType.value)
        {
            Name = name;
            Level = level;
            ValueType = valueType;
        }

        public string Name { get; set; }
        public IshLevel Level { get; set; }
        public IshValueType ValueType { get; set; }        
    }
}
