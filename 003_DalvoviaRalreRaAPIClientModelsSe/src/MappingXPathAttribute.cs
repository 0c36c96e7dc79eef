using System;

namespace Dalvovia.RalreRa.API.ClientModels.Serialization
{
    /// <summary>
    /// Property or class with mapping.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    // sample of xmlpath generator http://www.whitebeam.org/library/guide/TechNotes/xpathbuilder.rhtm
    public class MappingXPathAttribute : Attribute
    {
        /// <summary>
        /// An empty attribute name means the element's text is used instead of an attribute.
        /// </summary>
        public MappingXPathAttribute(string elementXPath, string attributeName = "", bool isCollectionPlaceholder = false)
        {
            ElementXPath = elementXPath;
            AttributeName = attributeName;
            IsCollection = isCollectionPlaceholder;              
        }

        /// <summary>
        /// Xpath referencing an element value
        /// </summary>
        public string ElementXPath { get; set; }

        /// <summary>
        /// Schema type that this mapping must be used for.
        /// </summary>
        public Type SchemaType { get; set; }

        /// <summary>
        /// Value attribute name. If it is not set element value is used.
        /// </summary>
        public string AttributeName { get; set; }

        /// <summary>
        /// True indicates that the element value is read and written as XML.
        /// </summary>
        public bool AsXml { get; set; }

        /// <summary>
        /// True indicates that the class represents a collection
        /// </summary>
        public bool IsCollection { get; set; }
    }
}
