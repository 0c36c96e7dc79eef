/*
 * Parses an XML list of ishfield nodes into typed metadata values and serves them by name, level
 * and value type. Create runs AddFields, which resolves each field's type from project
 * configuration and caches it per name and level in _fieldtypes. It then parses the node's inner
 * XML into a number, date, list or string and stores it in _metadataFields under a
 * name-level-valuetype key. The typed getters fetch entries through GetField, compare the stored
 * FieldType and then cast the value, so asking for the wrong kind throws
 * RalreRaInvalidOperationException instead of a cast error. MultiValueSeparator and DateTimeFormat
 * are read from the current authorization on every access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using FieldType = Dalvovia.RalreRa.Plugins.SDK.FieldType;
using IshValueType = Dalvovia.RalreRa.Plugins.SDK.IshValueType;

namespace Dalvovia.RalreRa.BorderControl.Fields
{
  public class MetadataProvider : IMetadataProvider
  {
    #region IMetadataProvider properties implementation
    public string       MultiValueSeparator
    {
      get
      {
        // Not cached: each get reads Authorization.Current anew.
        return Authorization.Current.MultiValueSeparator;
      }
    }

    public string       DateTimeFormat
    {
      get
      {
        return Authorization.Current.DisplayDateTimeFormat;
      }
    }
    #endregion

    #region public static properties / methods
    /// <summary>
    /// The field stores are filled only here through AddFields. A provider made with new stays
    /// empty, so every GetField-based lookup throws and IsFieldAvailable returns false.
    /// </summary>
    public static MetadataProvider Create(XmlDocument metadataXml)
    {
      var metadataFieldProvider = new MetadataProvider();

      metadataFieldProvider.AddFields(metadataXml);

      return metadataFieldProvider;
    }
    #endregion

    #region IMetadataProvider method implementation
    public IEnumerable<MetadataField> GetList()
    {
      // Returns the dictionary's live value collection. A field read under several value types
      // appears once per value type.
      return _metadataFields.Values;
    }

    /// <summary>
    /// Consults only the type map, so it is true once any ishfield with this name and level was
    /// read, whatever its ishvaluetype.
    /// </summary>
    public bool       IsFieldAvailable(string name, IshLevel level)
    {
      FieldType fieldType;
      return (_fieldtypes.TryGetValue(GenerateFieldTypeKey(name, level), out fieldType));
    }

    public FieldType  GetFieldType(string name, IshLevel level)
    {
      var key = GenerateFieldTypeKey(name, level);
      FieldType value;
      // The exception reports the type key, for example "Logical=FTITLE=" for an unread FTITLE at
      // Logical level.
      if (!_fieldtypes.TryGetValue(key, out value))
        throw new InvalidObjectException("field", name, "key", key);
      return value;
    }

    // value type value
    public string GetFieldValueAsString(string name, IshLevel level)
    {
      return GetFieldValueAsString(name, level, IshValueType.value);
    }

    public string GetFieldValueAsString(string name, IshLevel level, IshValueType valueType)
    {
      // Skips the FieldType check that the typed getters make, so it works for fields of any type.
      return GetField(name, level, valueType).ToString();
    }

    public decimal? GetNumberFieldValue(string name, IshLevel level)
    {
      MetadataField metadataField = GetField(name, level, IshValueType.value);
      // The check guards the cast below: the stored object came from the parser that AddFields
      // chose for the same FieldType.
      if (metadataField.FieldType != global::Dalvovia.RalreRa.Plugins.SDK.FieldType.Number)
        throw new RalreRaInvalidOperationException(string.Format("Field '{0}' is not a numeric field.", name));
      return (decimal?) metadataField.Value;
    }

    public DateTime? GetDateTimeFieldValue(string name, IshLevel level)
    {
      MetadataField metadataField = GetField(name, level, IshValueType.value);
      if (metadataField.FieldType != global::Dalvovia.RalreRa.Plugins.SDK.FieldType.DateTime)
        throw new RalreRaInvalidOperationException(string.Format("Field '{0}' is not a date time field.", name));
      return (DateTime?)metadataField.Value;
    }

    // value type value
    public string GetStringFieldValue(string name, IshLevel level)
    {
      return GetStringFieldValue(name, level, IshValueType.value);
    }

    // value type none or value
    public string GetStringFieldValue(string name, IshLevel level, IshValueType valueType)
    {
      MetadataField metadataField = GetField(name, level, valueType);
      if (metadataField.FieldType != global::Dalvovia.RalreRa.Plugins.SDK.FieldType.String)
        throw new RalreRaInvalidOperationException(string.Format("Field '{0}' is not a string field.", name));
      return metadataField.ToString();
    }

    public List<decimal> GetMultiNumberFieldValue(string name, IshLevel level)
    {
      MetadataField metadataField = GetField(name, level, IshValueType.value);
      if (metadataField.FieldType != global::Dalvovia.RalreRa.Plugins.SDK.FieldType.MultiNumber)
        throw new RalreRaInvalidOperationException(string.Format("Field '{0}' is not a multi-numeric field.", name));
      // The cast returns the stored list itself, so a caller that changes it also changes what
      // later calls return. The same holds for the other multi-value getters.
      return (List<decimal>)metadataField.Value;
    }

    public List<DateTime> GetMultiDateTimeFieldValue(string name, IshLevel level)
    {
      MetadataField metadataField = GetField(name, level, IshValueType.value);
      if (metadataField.FieldType != global::Dalvovia.RalreRa.Plugins.SDK.FieldType.MultiDateTime)
        throw new RalreRaInvalidOperationException(string.Format("Field '{0}' is not a multi date time field.", name));
      return (List<DateTime>)metadataField.Value;
    }

    // value type value
    public List<string> GetMultiStringFieldValue(string name, IshLevel level)
    {
      return GetMultiStringFieldValue(name, level, IshValueType.value);
    }

    // value type none or value
    public List<string> GetMultiStringFieldValue(string name, IshLevel level, IshValueType valueType)
    {
      MetadataField metadataField = GetField(name, level, valueType);
      if (metadataField.FieldType != global::Dalvovia.RalreRa.Plugins.SDK.FieldType.MultiString)
        throw new RalreRaInvalidOperationException(string.Format("Field '{0}' is not a multi-string field.", name));
      return (List<string>)metadataField.Value;
    }
    #endregion

    #region static utility methods
    /// <summary>
    /// Maps the configuration ISHLevel onto the SDK IshLevel; any member other than the four listed
    /// throws.
    /// </summary>
    private       IshLevel    ConvertToIshLevel(ISHLevel ishLevel)
    {
      switch (ishLevel)
      {
        case ISHLevel.None:
          return IshLevel.None;
        case ISHLevel.Logical:
          return IshLevel.Logical;
        case ISHLevel.Version:
          return IshLevel.Version;
        case ISHLevel.Language:
          return IshLevel.Language;
        default:
          throw new RalreRaInvalidOperationException(string.Format("IshLevel '{0}' is not supported.", ishLevel));
      }
    }
    /// <summary>
    /// Public and static, unlike the other converters, so it can be used without a provider
    /// instance.
    /// </summary>
    public static IshValueType   ConvertToIshValueType(Configuration.IshValueType ishValueType)
    {
      switch (ishValueType)
      {
        case Configuration.IshValueType.value:
          return IshValueType.value;
        case Configuration.IshValueType.none:
          return IshValueType.none;
        case Configuration.IshValueType.element:
          return IshValueType.element;
        case Configuration.IshValueType.id:
          return IshValueType.id;
        case Configuration.IshValueType.label:
          return IshValueType.label;
        default:
          throw new RalreRaInvalidOperationException(string.Format("IshValueType '{0}' is not supported.", ishValueType));
      }
    }

    private       MetadataField GetField(string name, IshLevel level, IshValueType valueType)
    {
      MetadataField value;
      // Example: GetField("FTITLE", Logical, value) tries "Logical=FTITLE=value" and then
      // "Logical=FTITLE=none". If both are missing, the exception names the first key.
      var key = GenerateFieldValueKey(name, level, valueType);
      if (_metadataFields.TryGetValue(key, out value))
        return value;

      // A value request falls back to the none entry, and a none request to the
      // value entry; other value types get no fallback.
      if (valueType == IshValueType.value && _metadataFields.TryGetValue(GenerateFieldValueKey(name, level, IshValueType.none), out value))
        return value;

      if (valueType == IshValueType.none && _metadataFields.TryGetValue(GenerateFieldValueKey(name, level, IshValueType.value), out value))
        return value;

      // Value types element, id and label reach this throw as soon as their exact key is missing.
      throw new InvalidObjectException("field", name, "key", key);
    }
    private string      GenerateFieldTypeKey(string name, IshLevel level)
    {
      var delimiter = "=";
      // Example: level Logical and name FTITLE give "Logical=FTITLE=".
      return level + delimiter + name + delimiter;
    }
    private string      GenerateFieldValueKey(string name, IshLevel level, IshValueType valueType)
    {
      var delimiter = "=";
      // Example: level Logical, name FTITLE and value give "Logical=FTITLE=value".
      return level + delimiter + name + delimiter + valueType;
    }

    /// <summary>
    /// Holds one entry per name, level and value type, keyed by GenerateFieldValueKey.
    /// </summary>
    private Dictionary<string, MetadataField>   _metadataFields = new Dictionary<string, MetadataField>();
    /// <summary>
    /// Keyed by name and level only, so every value type of a field shares the type resolved for
    /// its first occurrence.
    /// </summary>
    private Dictionary<string, FieldType>       _fieldtypes = new Dictionary<string, FieldType>();

    private void    AddFields(XmlDocument metadataXml)
    {
      // The XPath picks ishfield children of any ishfields element in the document. Each picked
      // node must carry name and level attributes, because their Value is read with no null check.
      XmlNodeList xmlNodes = metadataXml.SelectNodes("//ishfields/ishfield");
      foreach (XmlNode xmlNode in xmlNodes)
      {
        string name = xmlNode.Attributes.GetNamedItem("name").Value;
        IshLevel level = ConvertToIshLevel(RalreRa.Configuration.Enumerations.ConvertToISHLevel(xmlNode.Attributes.GetNamedItem("level").Value));
        // A field without ishvaluetype is stored as none, which GetField still finds for
        // value requests through its fallback.
        XmlNode valueTypeNode = xmlNode.Attributes.GetNamedItem("ishvaluetype");
        IshValueType ishValueType;
        if (valueTypeNode == null)
          ishValueType = IshValueType.none;
        else
          ishValueType = ConvertToIshValueType(RalreRa.Configuration.Enumerations.ToIshValueType(valueTypeNode.Value));

        // Called before the duplicate check and before parsing, so the field's type is registered
        // even if this node then throws.
        FieldType fieldType = AddFieldType(name, level);

        var key = GenerateFieldValueKey(name, level, ishValueType);
        // For example, two FTITLE nodes at Logical level without ishvaluetype both map to
        // "Logical=FTITLE=none" and throw here. One node without ishvaluetype and one with
        // ishvaluetype value can coexist.
        if(_metadataFields.ContainsKey(key))
          throw new DuplicateValueErrorException(key);

        // InnerXml keeps markup and escaping, so a String field stores text such as "a &amp; b"
        // exactly as it appears in the document.
        string valueRaw = xmlNode.InnerXml;
        object value;
        switch (fieldType)
        {
          case global::Dalvovia.RalreRa.Plugins.SDK.FieldType.MultiNumber:
            value = StringParser.ParseDecimalList(name, valueRaw, true);
            break;
          case global::Dalvovia.RalreRa.Plugins.SDK.FieldType.Number:
            value = StringParser.ParseDecimal(name, valueRaw, true);
            break;
          case global::Dalvovia.RalreRa.Plugins.SDK.FieldType.MultiDateTime:
            value = StringParser.ParseDateTimeList(name, valueRaw, true);
            break;
          case global::Dalvovia.RalreRa.Plugins.SDK.FieldType.DateTime:
            value = StringParser.ParseDateTime(name, valueRaw, true);
            break;
          case global::Dalvovia.RalreRa.Plugins.SDK.FieldType.MultiString:
            UniqueList<string> list = StringParser.ParseStringList(name, valueRaw, true, false);
            // Copies the UniqueList into a List<string>, so the cast in GetMultiStringFieldValue
            // succeeds.
            value = list.ToList();
            break;
          case global::Dalvovia.RalreRa.Plugins.SDK.FieldType.String:
            value = valueRaw;
            break;
          default:
            throw new RalreRaInvalidOperationException(string.Format("Requested field '{0}' on level '{1}' has unsupported data type", name, level));
        }

        // Keeps both the raw inner XML and the parsed value, each tagged with its value type and
        // field type.
        _metadataFields.Add(key, new MetadataField(name, level, valueRaw, value, ishValueType, fieldType));
      }
    }

    /// <summary>
    /// Number maps to Number or MultiNumber, Date to DateTime or MultiDateTime, and the five
    /// text-like kinds to String or MultiString, depending on IsMultiValue; any other kind throws.
    /// A multi-value LOV field therefore becomes MultiString and is split by ParseStringList. The
    /// configuration lookup happens once per name and level.
    /// </summary>
    private FieldType AddFieldType(string name, IshLevel ishLevel)
    {
      var fieldTypeKey = GenerateFieldTypeKey(name, ishLevel);
      FieldType fieldType;
      if (!_fieldtypes.TryGetValue(fieldTypeKey, out fieldType))
      {
        // The definition is found by name only, so the same field at different levels resolves to
        // the same SDK type, and only the cache entries differ.
        IFieldDefinition fieldDefinition = ProjectConfiguration.Current.GetFieldDefinition(name);
        switch (fieldDefinition.Type)
        {
          case Configuration.FieldType.Number:
            fieldType = fieldDefinition.IsMultiValue() ? global::Dalvovia.RalreRa.Plugins.SDK.FieldType.MultiNumber : global::Dalvovia.RalreRa.Plugins.SDK.FieldType.Number;
            break;

          case Configuration.FieldType.Date:
            fieldType = fieldDefinition.IsMultiValue() ? global::Dalvovia.RalreRa.Plugins.SDK.FieldType.MultiDateTime : global::Dalvovia.RalreRa.Plugins.SDK.FieldType.DateTime;
            break;

          case Configuration.FieldType.LOV:
          case Configuration.FieldType.Text:
          case Configuration.FieldType.MLText:
          case Configuration.FieldType.Card:
          case Configuration.FieldType.CardReference:
            fieldType = fieldDefinition.IsMultiValue() ? global::Dalvovia.RalreRa.Plugins.SDK.FieldType.MultiString : global::Dalvovia.RalreRa.Plugins.SDK.FieldType.String;
            break;

          default:
            throw new RalreRaInvalidOperationException("Requested field '" + fieldDefinition.Element + "' has unsupported data type");
        }
        _fieldtypes.Add(fieldTypeKey, fieldType);
      }
      return fieldType;
    }
    #endregion
  }
}
