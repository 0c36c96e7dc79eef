/*
 * Maps serializable models to and from XML through reflection over their public properties. For
 * each property GetMapping builds a Mapping: a card field attribute becomes an ishfield XPath,
 * otherwise an XPath attribute for the current schema type is used, and unmapped properties are
 * skipped. Writing builds elements along each XPath with GetOrCreateElement and fills them with
 * values from XmlPropertySerialization. Reading selects each XPath and passes the extracted string
 * back to XmlPropertySerialization. Collection items are written and loaded as documents of their
 * own, so item XPaths are relative to the item element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Dalvovia.RalreRa.API.ClientModels.Serialization
{
    public static class XmlSerialization
    {
        /// <summary>
        /// Uses the model's own type as schema type, so card field mappings and XPath attributes
        /// without a SchemaType apply. With asTemplate the element structure is built but all
        /// values stay empty.
        /// </summary>
        public static string ToXml(this ISerializableModel model, bool asTemplate = false)
        {
            return ToXml(model, model.GetType(), null, null, asTemplate);
        }

        /// <summary>
        /// A null or empty filter gives an empty property list, which the private ToXml treats as
        /// no restriction, so every mapped property is written.
        /// </summary>
        public static string ToXml<TFilter>(this ISerializableModel model, PropertyFilter<TFilter> filter = null, bool asTemplate = false)
        {
            PropertyInfo[] useProperties = GetFilterProperties(model, filter);
            return ToXml(model, model.GetType(), useProperties, null, asTemplate);
        }

        /// <summary>
        /// Fills the model's mapped public properties. A non-collection property whose element is
        /// missing is reset to its default, or throws when it is mandatory.
        /// </summary>
        public static void LoadFromXml(this ISerializableModel model, string xmlString)
        {
            XDocument xdoc = XDocument.Parse(xmlString);
            PropertyInfo[] properties = model
                .GetType()
                .GetProperties();
            foreach (var property in properties)
            {
                // Owner and schema type are the same here, so the same mappings apply as in the
                // one-argument ToXml.
                Mapping mapping = GetMapping(property, model.GetType(), model.GetType());
                if (mapping == null)
                {
                    continue;
                }
                if (mapping.IsCollection)
                {
                    // The item type is read from the indexer named Item, so the collection type
                    // must expose one, as List<T> does.
                    var collectionPropertyInfo = property.PropertyType.GetProperty("Item");
                    if (collectionPropertyInfo == null)
                    {
                        throw new SerializationException(
                            string.Format(
                                "Cannot deserialize property '{0}', type '{1}'. Type '{2}' does not have an indexer.",
                                property.Name, model.GetType(),
                                property.PropertyType)
                        );
                    }
                    Type itemPropertyType = collectionPropertyInfo.PropertyType;
                    if (typeof (ISerializableModel).IsAssignableFrom(itemPropertyType))
                    {
                        var collection = property.GetValue(model, null);
                        // The item class needs a class-level MappingXPathAttribute whose
                        // SchemaType is the owning model type, or null when item and owner are the
                        // same type. Its XPath is evaluated from the document root.
                        var itemMappingAttribute = GetMappingPathAttribute(itemPropertyType, model.GetType());
                        if (itemMappingAttribute == null)
                        {
                            throw new SerializationException(
                                string.Format(
                                    "Cannot deserialize collection property '{0}', type '{1}'. Type {2} does not have a mapping on a class level for schema type '{1}'.",
                                    property.Name, model.GetType(),
                                    itemPropertyType));
                        }
                        foreach (var itemElement in xdoc.Root.XPathSelectElements(itemMappingAttribute.ElementXPath))
                        {
                            // The item type is known only at run time, so the generic helper is
                            // found by name through reflection; renaming
                            // LoadElementFromXmlAndAddToCollection or making it public breaks the
                            // lookup. Items are added after whatever the collection already holds.
                            typeof(XmlSerialization)
                                .GetMethod("LoadElementFromXmlAndAddToCollection", BindingFlags.Static | BindingFlags.NonPublic)
                                .MakeGenericMethod(itemPropertyType)
                                .Invoke(null, new object[] { itemElement.ToString(), collection });
                        }
                    }
                    else
                    {
                        throw new SerializationException(
                            string.Format(
                                "Cannot deserialize property '{0}', type '{1}'. Type '{2}' is not supported for the collection mapping.",
                                property.Name, model.GetType(),
                                property.PropertyType));
                    }
                }
                else
                {
                    bool isMandatory = false;
                    if (XmlPropertySerialization.GetSingleCustomAttribute<MandatoryFieldAttribute>(property) != null)
                    {
                        isMandatory = true;
                    }

                    // A missing optional element leaves stringValue empty, which
                    // SetPropertyXmlValue turns into the property's default.
                    XElement mappedElement = xdoc.Root.XPathSelectElement(mapping.ElementXPath);
                    if (mappedElement == null && isMandatory)
                    {
                        throw new SerializationException(
                            string.Format("Cannot deserialize property '{0}', type '{1}'. Could not find element with path '{2}'", property.Name, model.GetType(), mapping.ElementXPath));
                    }
                    string stringValue = string.Empty;
                    if (mappedElement != null)
                    {
                        // Can return null when an optional attribute is missing;
                        // SetPropertyXmlValue treats null like empty for non-mandatory properties.
                        stringValue = ExtractPropertyValue(model, property, mapping, mappedElement, isMandatory);
                    }

                    XmlPropertySerialization.SetPropertyXmlValue(model, property, stringValue);
                }
            }
        }

        /// <summary>
        /// Writes the model's properties that map for the item schema type, then one element per
        /// item under the collection's element. The filter limits each item's properties, not the
        /// model's.
        /// </summary>
        public static string ToXml<TObject, TCollectionItem, TFilter>(this ISerializableModel model, Expression<Func<TObject, IList<TCollectionItem>>> collection, PropertyFilter<TFilter> filter = null, bool asTemplate = false)
            where TObject : ISerializableModel
            where TCollectionItem : ISerializableModel
        {
            return CollectionToXml(model, collection, filter, asTemplate);
        }

        /// <summary>
        /// Loads only the collection named by the lambda and leaves the model's other properties
        /// untouched. Loading stops with nothing added when the lambda is not a plain member
        /// access, when a mapping is missing, or when the collection element is absent.
        /// </summary>
        public static void LoadFromXml<TObject, TCollectionItem>(this ISerializableModel model, string xmlString, Expression<Func<TObject, IList<TCollectionItem>>> collection)
            where TObject: ISerializableModel
            where TCollectionItem: ISerializableModel, new()
        {
            XDocument xdoc = XDocument.Parse(xmlString);
            var memberExpression = collection.Body as MemberExpression;
            if (memberExpression == null)
            {
                return;
            }
            string propertyName = memberExpression.Member.Name;
            // The property is looked up by name on the model's runtime type, not on TObject.
            PropertyInfo property = model.GetType().GetProperty(propertyName);
            IList<TCollectionItem> collectionInstance = property.GetValue(model, null) as IList<TCollectionItem>;
            // Needs a MappingXPathAttribute whose SchemaType is TCollectionItem; card field
            // mappings apply only if the model's type is TCollectionItem itself.
            Mapping collectionMapping = GetMapping(property, model.GetType(), typeof(TCollectionItem));
            if (collectionMapping == null)
            {
                return;
            }
            XElement collectionElement = xdoc.XPathSelectElement(collectionMapping.ElementXPath);
            // Passing the item type as both owner and schema type matches a class-level attribute
            // whose SchemaType is null or TCollectionItem.
            var itemMappingAttribute = GetMappingPathAttribute(typeof(TCollectionItem), typeof(TCollectionItem));
            if (itemMappingAttribute == null)
            {
                return;
            }
            // Nothing is loaded when the collection element is not in the document.
            if (collectionElement == null)
            {
                return;
            }
            // Item paths are evaluated relative to the collection element. Each item loads from
            // its own element as a standalone document, so its XPaths start at that element.
            foreach (var itemElement in collectionElement.XPathSelectElements(itemMappingAttribute.ElementXPath))
            {
                var item = new TCollectionItem();
                item.LoadFromXml(itemElement.ToString());
                collectionInstance.Add(item);
            }
        }

        /// <summary>
        /// schemaType picks which mappings apply, a non-empty useProperties limits writing to the
        /// listed properties, and ignoreProperties removes properties. All writes go into one
        /// XDocument, so properties that share an XPath prefix share its elements; for example,
        /// every card field lands under a single ishfields root.
        /// </summary>
        private static string ToXml(ISerializableModel model, Type schemaType = null, PropertyInfo[] useProperties = null, PropertyInfo[] ignoreProperties = null, bool asTemplate = false)
        {
            var doc = new XDocument();
            // AsXml values go first, so mapped properties update the elements they hold in place.
            foreach (var property in model
                .GetType()
                .GetProperties()
                .OrderBy(x => GetMapping(x, model.GetType(), schemaType)?.AsXml != true)
                .Where(x => (useProperties == null || useProperties.Length == 0 || useProperties.Contains(x)) && (ignoreProperties == null || !ignoreProperties.Contains(x))).ToArray())
            {
                Mapping mapping = GetMapping(property, model.GetType(), schemaType);
                if (mapping == null)
                {
                    continue;
                }
                // For a collection mapping ElementXPath names the container, and each item's XML
                // is appended to it as a child element.
                if (mapping.IsCollection)
                {
                    // value is IEnumerable
                    dynamic collection = property.GetValue(model, null) as IEnumerable;
                    // Each item must implement ISerializableModel; the first item that does not
                    // stops serialization with an exception.
                    foreach (var collectionItem in collection)
                    {
                        if (collectionItem is ISerializableModel == false)
                        {
                            throw new SerializationException(string.Format("Cannot serialize property '{0}', type '{1}'. Type '{2}' is not supported for the collection mapping.", property.Name, model.GetType(), property.PropertyType));
                        }
                        var itemModel = collectionItem as ISerializableModel;
                        // Text here is a placeholder's copy of the items' text from loading.
                        GetOrCreateElement(doc, mapping.ElementXPath).Nodes().OfType<XText>().Remove();
                        // The item is serialized as its own document with its values, and that
                        // document's root element is appended.
                        GetOrCreateElement(doc, mapping.ElementXPath).Add(XElement.Parse(ToXml(itemModel, false)));
                    }
                    continue;
                }
                // The element path is created even when the value is empty, so templates and null
                // optional values still produce the element.
                XElement mappedElement = GetOrCreateElement(doc, mapping.ElementXPath);
                string stringValue = string.Empty;
                // Templates skip GetPropertyXmlValue, so a null mandatory property does not throw
                // in template mode.
                if (!asTemplate)
                {
                    stringValue = XmlPropertySerialization.GetPropertyXmlValue(model, property).ToString();
                }
                if (string.IsNullOrWhiteSpace(mapping.AttributeName))
                {
                    // XElement.Parse needs the value to be a single well-formed element; an empty
                    // value adds nothing.
                    if (mapping.AsXml)
                    {
                        if (!string.IsNullOrWhiteSpace(stringValue))
                        {
                            mappedElement.Add(XElement.Parse(stringValue));
                        }
                    }
                    else
                    {
                        // Setting Value replaces all existing content of the element, including
                        // child elements added earlier under the same XPath.
                        mappedElement.Value = stringValue;
                    }
                }
                else
                {
                    // An empty value still writes the attribute as an empty string and does not
                    // omit it.
                    mappedElement.SetAttributeValue(mapping.AttributeName, stringValue);
                }
            }
            return doc.ToString();
        }

        /// <summary>
        /// Serializes the model without its collection property, then appends each item under the
        /// collection's element.
        /// </summary>
        private static string CollectionToXml<TObject, TCollectionItem, TFilter>(ISerializableModel model, Expression<Func<TObject, IList<TCollectionItem>>> collection, PropertyFilter<TFilter> filter = null, bool asTemplate = false)
            where TObject : ISerializableModel
            where TCollectionItem : ISerializableModel
        {
            var doc = new XDocument();
            var memberExpression = collection.Body as MemberExpression;
            if (memberExpression == null)
            {
                // The lambda must be a plain member access such as x => x.Items; anything else
                // yields an empty string.
                return doc.ToString();
            }
            string propertyName = memberExpression.Member.Name;
            PropertyInfo property = model.GetType().GetProperty(propertyName);
            // serializes item except for collection property
            string xml = ToXml(model, typeof(TCollectionItem), null, new PropertyInfo[] { property }, asTemplate);
            // An XDocument without a root renders as an empty string, and parsing that would
            // throw; doc stays empty when no property maps for the item schema type.
            if (!string.IsNullOrWhiteSpace(xml))
            {
                doc = XDocument.Parse(xml);
            }
            Mapping collectionMapping = GetMapping(property, model.GetType(), typeof(TCollectionItem));
            if (collectionMapping == null)
            {
                return doc.ToString();
            }
            // Found or created in the document already written, so the collection element nests
            // under existing elements when their path matches.
            var collectionParentElement = GetOrCreateElement(doc, collectionMapping.ElementXPath);
            var collectionInstance = property.GetValue(model, null) as IList<TCollectionItem>;
            foreach (TCollectionItem item in collectionInstance)
            {
                // Uses the filtered public ToXml, so each item is written with its own type as
                // schema type.
                var itemXml = ToXml(item, filter, asTemplate);
                collectionParentElement.Add(XElement.Parse(itemXml));
            }
            return doc.ToString();
        }

        private static Mapping GetMapping(PropertyInfo property, Type ownerType, Type schemaType)
        {
            var cardFieldAttribute = XmlPropertySerialization.GetSingleCustomAttribute<CardFieldAttribute>(property);
            if (cardFieldAttribute != null && ownerType == schemaType)
            {
                return new Mapping
                {
                    ElementXPath = string.Format("/ishfields/ishfield[@name='{0}' and @level='{1}' and @ishvaluetype='{2}']", cardFieldAttribute.Name, cardFieldAttribute.Level.ToString(), cardFieldAttribute.ValueType.ToString())
                };
            }
            MappingXPathAttribute mappingAttribute = GetMappingPathAttribute(property, ownerType, schemaType);
            if (mappingAttribute != null)
            {
                return new Mapping
                {
                    ElementXPath = mappingAttribute.ElementXPath,
                    AttributeName = mappingAttribute.AttributeName,
                    AsXml = mappingAttribute.AsXml,
                    IsCollection = mappingAttribute.IsCollection
                };
            }
            return null;
        }

        /// <summary>
        /// An attribute without SchemaType counts as declared for the owner type, so it applies
        /// only when the owner type itself is serialized. The first attribute matching the schema
        /// type wins.
        /// </summary>
        private static MappingXPathAttribute GetMappingPathAttribute(PropertyInfo property, Type ownerType, Type schemaType)
        {
            var attributes = property.GetCustomAttributes(typeof(MappingXPathAttribute), true);
            foreach (var attr in attributes)
            {
                MappingXPathAttribute mappingAttribute = attr as MappingXPathAttribute;
                if (mappingAttribute != null)
                {
                    var mappedSchemaType = mappingAttribute.SchemaType ?? ownerType;
                    if (mappedSchemaType == schemaType)
                    {
                        return mappingAttribute;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same rule as the property overload, applied to attributes on the class, which give the
        /// path where items of that class sit.
        /// </summary>
        private static MappingXPathAttribute GetMappingPathAttribute(Type ownerType, Type schemaType)
        {
            var attributes = ownerType.GetCustomAttributes(typeof(MappingXPathAttribute), true);
            foreach (var attr in attributes)
            {
                MappingXPathAttribute mappingAttribute = attr as MappingXPathAttribute;
                if (mappingAttribute != null)
                {
                    var mappedSchemaType = mappingAttribute.SchemaType ?? ownerType;
                    if (mappedSchemaType == schemaType)
                    {
                        return mappingAttribute;
                    }
                }
            }
            return null;
        }
                
        private static XElement GetOrCreateElement(XDocument doc, string path)
        {
            var rootStep = path.Trim(new char[] { '/' }).Split(new[] { '/' }).First();
            if (doc.Root != null && !string.IsNullOrEmpty(rootStep) && doc.XPathSelectElement(rootStep) != null)
            {
                return GetOrCreateElement(doc, doc.Root, string.Join("/", path.Trim(new char[] { '/' }).Split(new[] { '/' }).Skip(1).ToArray()));
            }
            return GetOrCreateElement(doc, doc.Root, path);
        }

        /// <summary>
        /// Handles one step per call: a child matching the step, predicate included, is reused,
        /// otherwise an element is created with the step's name and its predicate values as
        /// attributes. An empty remaining path returns the element reached so far.
        /// </summary>
        private static XElement GetOrCreateElement(XDocument doc, XElement parent, string path)
        {
            var pathParts = path.Trim(new char[] { '/' })
                .Split(new[] { '/' });
            var nextElementPath = pathParts.First();
            if (string.IsNullOrEmpty(nextElementPath))
            {
                return parent;
            }
            var elementName = XPathHelper.GetElementNameWithoutAttributes(nextElementPath);
            XElement child;
            // A null parent means the document has no root yet, so the created element becomes the
            // root.
            if (parent == null)
            {
                child = new XElement(elementName, XPathHelper.GetAttributes(nextElementPath));
                doc.Add(child);
            }
            else
            {
                // Only a direct child of parent is matched and reused.
                child = parent.XPathSelectElement(nextElementPath);
                if (child == null)
                {
                    child = new XElement(elementName, XPathHelper.GetAttributes(nextElementPath));
                    parent.Add(child);
                }
            }
            var nextPath = string.Join("/", pathParts.Skip(1).ToArray());
            return GetOrCreateElement(doc, child, nextPath);
        }

        /// <summary>
        /// Reduces each lambda to the member it reads. A value-type member such as x =&gt; x.Count
        /// arrives wrapped in a Convert node because the lambda returns object, so the unary
        /// operand is unwrapped first. Lambdas that are not member accesses are ignored.
        /// </summary>
        private static PropertyInfo[] GetFilterProperties<TFilter>(ISerializableModel model, PropertyFilter<TFilter> filter)
        {
            var usedProperties = new List<PropertyInfo>();
            if (filter == null)
            {
                return usedProperties.ToArray();
            }
            foreach (Expression<Func<TFilter, object>> exp in filter)
            {
                MemberExpression body;
                UnaryExpression ubody = exp.Body as UnaryExpression;
                if (ubody != null)
                {
                    body = ubody.Operand as MemberExpression;
                }
                else
                {
                    body = exp.Body as MemberExpression;
                }
                if (body != null)
                {
                    string propertyName = body.Member.Name;
                    PropertyInfo property = model.GetType().GetProperty(propertyName);
                    usedProperties.Add(property);
                }
            }
            return usedProperties.ToArray();
        }

        /// <summary>
        /// Returns the element's inner XML for AsXml mappings, the concatenated text of the element
        /// otherwise, or the named attribute's value. Null comes back only when an optional
        /// attribute is missing.
        /// </summary>
        private static string ExtractPropertyValue(ISerializableModel model, PropertyInfo property, Mapping mapping, XElement mappedElement, bool isMandatory)
        {
            string result = null;
            if (string.IsNullOrWhiteSpace(mapping.AttributeName))
            {
                if (mapping.AsXml)
                {
                    var xmlReader = mappedElement.CreateReader();
                    xmlReader.MoveToContent();
                    // ReadInnerXml gives the child markup without the mapped element's own tags,
                    // the form ToXml later parses back as an element.
                    result = xmlReader.ReadInnerXml();
                }
                else
                {
                    result = mappedElement.Value;
                }
            }
            else
            {
                var attribute = mappedElement.Attribute(mapping.AttributeName);
                if (attribute == null)
                {
                    if (isMandatory)
                    {
                        throw new SerializationException(string.Format("Cannot deserialize property '{0}', type '{1}'. Could not find attribute '{2}', path '{3}'", property.Name, model.GetType(), mapping.AttributeName, mapping.ElementXPath));
                    }
                }
                else
                {
                    result = attribute.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Found by name through reflection from LoadFromXml. collection is dynamic, so Add binds
        /// against the collection's runtime type.
        /// </summary>
        private static void LoadElementFromXmlAndAddToCollection<TCollectionItem>(string xml, dynamic collection)
            where TCollectionItem: ISerializableModel, new()
        {
            var itemCollectionModel = new TCollectionItem();
            itemCollectionModel.LoadFromXml(xml);
            collection.Add(itemCollectionModel);
        }
    }
}
