/*
 * Keeps an ordered collection of LOVValue items indexed two ways, by numeric Id and by Element
 * string, plus a list holding insertion order. Add writes all three stores together and Remove
 * clears all three, so lookups, enumeration, positional indexing and the string renderings stay in
 * step. Lookups by Value text scan the list instead of an index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Dalvovia.RalreRa.Configuration
{
  public class LOVValues : IEnumerable<LOVValue>
  {
    /// <summary>
    /// Id index; its key set decides whether an item is already present, and its size is what Count
    /// reports.
    /// </summary>
    private Dictionary<long, LOVValue> _lovValuesById;
    private Dictionary<string, LOVValue> _lovValuesByElement;
    /// <summary>
    /// Insertion order, used by the indexer, enumeration, Value scans, string output and Equals.
    /// </summary>
    private List<LOVValue> _list;
    public LOVValue this[int index] => _list[index];
    public Int32 Count => _lovValuesById.Count;

    #region Constructors

    public LOVValues()
    {
      _lovValuesById = new Dictionary<long, LOVValue>();
      // no locale/extra or other data to consider, plain and simple ordinal comparing the QName is what we want
      _lovValuesByElement = new Dictionary<string, LOVValue>(StringComparer.Ordinal);
      _list = new List<LOVValue>();
    }

    public LOVValues(LOVValues lovValues)
    {
      _lovValuesById = new Dictionary<long, LOVValue>();
      // no locale/extra or other data to consider, plain and simple ordinal comparing the QName is what we want
      _lovValuesByElement = new Dictionary<string, LOVValue>(StringComparer.Ordinal);
      _list = new List<LOVValue>();
      foreach (var val in lovValues)
      {
        this.Add(val);
      }
    }

    public LOVValues(LOVValue lovValue)
    {
      _lovValuesById = new Dictionary<long, LOVValue>();
      // no locale/extra or other data to consider, plain and simple ordinal comparing the QName is what we want
      _lovValuesByElement = new Dictionary<string, LOVValue>(StringComparer.Ordinal);
      _list = new List<LOVValue>();
      Add(lovValue);
    }

    #endregion

    public virtual void Add(LOVValue value)
    {
      // Duplicates are detected by Id only; a second item with an Id already present is ignored,
      // so the first instance and its position are kept.
      if (_lovValuesById.ContainsKey(value.Id))
        return;
      _lovValuesById.Add(value.Id, value);
      _lovValuesByElement.Add(value.Element, value);
      _list.Add(value);
    }

    public void Add(LOVValues lovValues)
    {
      foreach (var val in lovValues)
      {
        Add(val);
      }
    }

    public void Remove(LOVValue value)
    {
      var result = _lovValuesById.TryGetValue(value.Id, out var removeValue);
      if (!result) //if the key doesn't exist, no need to remove.
        return;
      // Removes the stored instance found by Id, which can be a different object from the argument
      // that only shares its Id.
      _list.Remove(removeValue);
      _lovValuesById.Remove(value.Id);
      _lovValuesByElement.Remove(value.Element);
    }

    public bool Exists(Int64 lovValueId)
    {
      return _lovValuesById.ContainsKey(lovValueId);
    }

    public bool TryGetValue(Int64 lovValueId, out LOVValue lovValue)
    {
      return _lovValuesById.TryGetValue(lovValueId, out lovValue);
    }

    public bool TryGetValue(string element, out LOVValue lovValue)
    {
      return _lovValuesByElement.TryGetValue(element, out lovValue);
    }

    public bool TryGetValue(string value, bool isElement, out LOVValue lovValue)
    {
      if (isElement)
      {
        return TryGetValue(value, out lovValue);
      }
      else
      {
        lovValue = null;
        // Linear scan in insertion order; when several items share the same Value text, the
        // earliest added one is returned.
        foreach (LOVValue dictionaryValue in _list.Where(dictionaryValue => dictionaryValue.Value == value))
        {
          lovValue = dictionaryValue;
          return true;
        }
        return false;
      }
    }

    public LOVValue Get(Int64 lovValueId)
    {
      // Dictionary indexer, so an unknown id throws KeyNotFoundException; use TryGetValue when
      // absence is expected.
      return _lovValuesById[lovValueId];
    }

    public LOVValue Get(string element)
    {
      return _lovValuesByElement[element];
    }

    public Boolean ContainsKey(Int64 lovValueId)
    {
      return _lovValuesById.ContainsKey(lovValueId);
    }

    public Boolean ContainsKey(string element)
    {
      return _lovValuesByElement.ContainsKey(element);
    }

    /// <summary>
    /// Determines if the name exists using the right key type (element)
    /// </summary>
    public Boolean ContainsKey(string value, bool isElement)
    {
      // Value text has no index, so this falls back to the list scan in TryGetValue.
      if (!isElement)
      {
        return TryGetValue(value, false, out var lovValue);
      }
      else
      {
        return _lovValuesByElement.ContainsKey(value);
      }
    }

    public List<string> ToStringList()
    {
      return ToStringList(IshValueType.value, false);
    }

    public List<string> ToStringList(IshValueType ishValueType, bool removeDuplicates)
    {
      List<string> list = new List<string>();
      foreach (LOVValue value in _list)
      {
        string text = value.ToString(ishValueType);
        // The duplicate check uses List.Contains, which makes the whole pass quadratic in Count;
        // first occurrences keep their order, so texts a, b, a become a, b.
        if (removeDuplicates)
        {
          if (!list.Contains(text))
          {
            list.Add(text);
          }
        }
        else
        {
          list.Add(text);
        }
      }
      return list;
    }

    public string ToString(string valueSeparator, IshValueType ishValueType)
    {
      StringBuilder sb = new StringBuilder("");
      foreach (string val in ToStringList(ishValueType, false))
      {
        // The separator is added only once something has been written, so an empty collection
        // gives an empty string.
        if (sb.Length > 0)
        {
          sb.Append(valueSeparator);
        }

        sb.Append(val);
      }
      return sb.ToString();
    }

    public string ToString(string valueSeparator)
    {
      return this.ToString(valueSeparator, IshValueType.value);
    }

    public override string ToString()
    {
      return this.ToString(", ");
    }

    public IEnumerator<LOVValue> GetEnumerator()
    {
      return _list.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    public bool Equals(LOVValues lovValues)
    {
      if (this.Count != lovValues.Count)
        return false;

      // Order-sensitive: with equal counts, each item is compared with the item at the same
      // position using LOVValue.Equals, so the same items in another order are unequal.
      bool anyDifferent = this._list.Where((t, i) => !t.Equals(lovValues._list[i])).Any();
      return !anyDifferent;
    }
  }
}
