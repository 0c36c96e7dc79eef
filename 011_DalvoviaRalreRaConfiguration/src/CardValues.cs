using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Dalvovia.RalreRa.Configuration
{
  /// <summary>
  /// Collection holding <see cref="CardValue"/> objects.<br/>
  /// The collection can allow duplicate values.
  /// </summary>
  public class CardValues : IEnumerable<CardValue>
  {
    private bool _allowDuplicates;
    private Dictionary<long, CardValue> _cardValueByCardId;
    private Dictionary<long, long> _numberOfOccurrences;
    private List<CardValue> _cardValues;

    /// <summary>
    /// The cardvalue at a particulary index in the collection
    /// </summary>
    /// <param name="index">Zero-based index</param>
    /// <returns>The <see cref="CardValue"/> at a particular index.</returns>
    public CardValue this[int index]
    {
      get { return _cardValues[index]; }
    }

    /// <summary>
    /// Retrieves the number of <see cref="CardValue" />'s in the collection.
    /// </summary>
    public int Count
    {
      get { return _cardValues.Count; }
    }

    /// <summary>
    /// Initializes a static collection of <see cref="CardValue"/>'s
    /// </summary>
    /// <param name="allowDuplicates">Set to true you can add the same <see cref="CardValue"/> multiple times.</param>
    public CardValues(bool allowDuplicates)
    {
      Initialize(allowDuplicates);
    }
    /// <summary>
    /// Initializes a static collection of <see cref="CardValue"/>'s prefilled with at least one <see cref="CardValue"/>
    /// </summary>
    /// <param name="cardValue">Object to be added.</param>
    /// <param name="allowDuplicates">Set to true you can add the same <see cref="CardValue"/> multiple times.</param>
    public CardValues(CardValue cardValue, bool allowDuplicates)
    {
      Initialize(allowDuplicates);
      Add(cardValue);
    }
    /// <summary>
    /// Initializes a static collection of <see cref="CardValue"/>'s prefilled with at least one <see cref="CardValue"/>
    /// </summary>
    /// <param name="cardValues">Objects to be added.</param>
    /// <param name="allowDuplicates">Set to true you can add the same <see cref="CardValue"/> multiple times.</param>
    public CardValues(CardValues cardValues, bool allowDuplicates)
    {
      Initialize(allowDuplicates);
      for (int i = 0; i < cardValues.Count; i++)
        Add(cardValues[i]);
    }
    /// <summary>
    /// Initializes a collection without duplicates holding the one <see cref="CardValue"/>.
    /// </summary>
    /// <param name="cardValue">Object to be added.</param>
    public CardValues(CardValue cardValue)
      : this(cardValue, false)
    {
    }
    /// <summary>
    /// Initializes a copy of <paramref name="cardValues"/> that allows duplicates when the original does.
    /// </summary>
    /// <param name="cardValues">Objects to be added.</param>
    public CardValues(CardValues cardValues)
      : this(cardValues, cardValues._allowDuplicates)
    {
    }

    /// <summary>
    /// Adds an <see cref="CardValue">Object</see> to the end of the collection.
    /// </summary>
    /// <param name="value">The <see cref="CardValue"/> to be added to the end of the collection.</param>
    public void Add(CardValue value)
    {
      // The first occurrence of an id is the one kept in the id lookup; later duplicates only go
      // into the ordered list and raise the occurrence count.
      if (!_cardValueByCardId.ContainsKey(value.Id))
      {
        _cardValues.Add(value);
        _cardValueByCardId.Add(value.Id, value);
        _numberOfOccurrences.Add(value.Id, 1);
      }
      else
      {
        // With duplicates allowed, the same id can appear several times in the list, e.g. adding
        // id 7 three times gives Count 3 and an occurrence count of 3.
        if (_allowDuplicates)
        {
          _cardValues.Add(value);
          long i = _numberOfOccurrences[value.Id];
          _numberOfOccurrences[value.Id] = i + 1;
        }
        else
        {
          // Nothing has been added at this point, so the collection is unchanged when the
          // duplicate is rejected.
          throw new DuplicateValueErrorException(value.Value);
        }
      }
    }

    /// <summary>
    /// Removes specific object from the collection.
    /// </summary>
    /// <param name="value">The <see cref="CardValue"/> to be removed from the collection.</param>
    public void Remove(CardValue value)
    {
      long id = value.Id;
      if (_cardValueByCardId.ContainsKey(id))
      {
        // The occurrence count decides the path: with one occurrence the id leaves every
        // structure, otherwise only one list entry goes and the id stays findable.
        long numberOfOccurrences = _numberOfOccurrences[id];
        bool removed = false;
        int indexFound = -1;
        for (int i = 0, len = _cardValues.Count; i < len; i++)
        {
          if (_cardValues[i].Id == id)
          {
            // Only occurrence of this id, so it is removed whatever object reference was passed
            // in.
            if (numberOfOccurrences == 1)
            {
              _cardValues.Remove(_cardValues[i]);
              _cardValueByCardId.Remove(id);
              _numberOfOccurrences.Remove(id);
              removed = true;
              break;
            }
            else if (ReferenceEquals(_cardValues[i], value))
            {
              _cardValues.RemoveAt(i);
              _numberOfOccurrences[id] = numberOfOccurrences - 1;
              removed = true;
              break;
            }
            else if (indexFound == -1)
            {
              indexFound = i;
            }
          }
        }
        // Reached only with two or more occurrences and no reference match; the first matching
        // entry goes and the id lookup keeps its first-added object.
        if (!removed)
        {// removing last element with that id which is not the exact object by the user.
          _cardValues.RemoveAt(indexFound);
          _numberOfOccurrences[id] = numberOfOccurrences - 1;
        }
      }
    }

    /// <summary>
    /// Verifies if there is anything in the collection with a certain cardId.
    /// </summary>
    /// <param name="id">Value of id to search for.</param>
    /// <returns>true if is contained in the collection, otherwise false.</returns>
    public bool ContainsKey(long id)
    {
      return _cardValueByCardId.ContainsKey(id);
    }

    /// <summary>
    /// Checks if the collection contains a <see cref="CardValue"/> with a given id.
    /// </summary>
    /// <param name="id">Identifier of the <see cref="CardValue"/>.</param>
    /// <param name="cardValue">Returns the <see cref="CardValue"/> if found.</param>
    /// <returns>If found it returns true, <see cref="CardValue.Element"/> is filled.</returns>
    public bool TryGetValue(long id, out CardValue cardValue)
    {
      return _cardValueByCardId.TryGetValue(id, out cardValue);
    }

    /// <summary>
    /// Checks if the collection contains a <see cref="CardValue"/> with a given element.
    /// </summary>
    /// <param name="element">Element of the <see cref="CardValue"/> to search for.</param>
    /// <param name="cardValue">Returns the <see cref="CardValue"/> if found.</param>
    /// <returns>If found it returns true, <see cref="CardValue.Element"/> is filled.</returns>
    public bool TryGetValue(string element, out CardValue cardValue)
    {
      // Searches only the first-added object for each id, so duplicates never change the result;
      // the first match in dictionary order wins.
      bool result = false;
      cardValue = null;
      foreach (CardValue cardValueInner in _cardValueByCardId.Values)
      {
        if (cardValueInner.Element == element)
        {
          cardValue = cardValueInner;
          result = true;
          break;
        }
      }
      return result;
    }

    /// <summary>
    /// Retrieves the <see cref="CardValue" /> of the specified id.
    /// </summary>
    /// <param name="id">Id of <see cref="CardValue" /> to find.</param>
    /// <returns>CardValue.</returns>
    public CardValue Get(long id)
    {
      // Throws KeyNotFoundException when no value with this id is present; use TryGetValue to
      // avoid that.
      return (_cardValueByCardId[id]);
    }

    /// <summary>
    /// true if the collection contains the exact same values, otherwise false.
    /// </summary>
    /// <param name="cardValues">Collection of values to be compared to.</param>
    /// <returns>Equality.</returns>
    public bool Equals(CardValues cardValues)
    {
      // Compares ids position by position, so the same ids in another order count as unequal, and
      // duplicates count as separate positions.
      if (this.Count != cardValues.Count)
        return false;
      else
        for (int i = 0; i < _cardValues.Count; i++)
          if (_cardValues[i].Id != cardValues[i].Id)
            return false;
      return true;
    }

    /// <summary>
    /// Returns a generic List<typeparamref name="string"/> with the values of this configuration cards.
    /// </summary>
    /// <returns>Generic list of string.</returns>
    public List<string> ToStringList()
    {
      // Defaults to the 'value' representation and keeps duplicates.
      return ToStringList(IshValueType.value, false);
    }

    /// <summary>
    /// Returns a generic List<typeparamref name="string"/> with the values of this configuration cards.
    /// </summary>
    /// <param name="ishValueType">Requested value type.</param>
    /// <param name="removeDuplicates">Specify whether duplicate entries should be removed.</param>
    /// <returns>Generic list of string.</returns>
    public List<string> ToStringList(IshValueType ishValueType, bool removeDuplicates)
    {
      List<string> stringList = new List<string>();
      foreach (CardValue value in _cardValues)
      {
        string val = value.ToString(ishValueType);
        if (removeDuplicates)
        {
          // Contains is a linear search, so removing duplicates costs quadratic time in the number
          // of values; the first occurrence keeps its position.
          if (!stringList.Contains(val))
          {
            stringList.Add(val);
          }
        }
        else
        {
          stringList.Add(val);
        }
      }
      return stringList;
    }

    /// <summary>
    /// Returns a string where all 'value' values are contatenated based on a valueSeparator
    /// </summary>
    /// <param name="valueSeparator">Value separator to put between each value.</param>
    /// <returns>Concatenated string.</returns>
    public string ToString(string valueSeparator)
    {
      StringBuilder valuesStringBuilder = new StringBuilder("");
      foreach (CardValue value in _cardValues)
      {
        // The separator is added only after something has been written, so there is no leading
        // separator; an empty collection gives an empty string. If the first values are empty
        // strings, the check also skips their separators.
        if (valuesStringBuilder.Length > 0)
        {
          valuesStringBuilder.Append(valueSeparator);
        }
        valuesStringBuilder.Append(value.Value);
      }
      return valuesStringBuilder.ToString();
    }

    /// <summary>
    /// Returns a string where all 'value' values are concatenated based on the default valueSeparator: ', '
    /// </summary>
    /// <returns>Concatenated string.</returns>
    public override string ToString()
    {
      return ToString(", ");
    }

    /// <summary>
    /// Gets an enumerator that enumerates all the <see cref="CardValue" />s in the collection.
    /// </summary>
    /// <returns>Enumerator of <see cref="CardValue" />s.</returns>
    public IEnumerator<CardValue> GetEnumerator()
    {
      // Enumerates in insertion order, duplicates included.
      return _cardValues.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    /// <summary>
    /// Shared by every constructor so the list, the id lookup and the occurrence counts always
    /// start empty together.
    /// </summary>
    private void Initialize(bool allowDuplicates)
    {
      _allowDuplicates = allowDuplicates;
      _cardValues = new List<CardValue>();
      _cardValueByCardId = new Dictionary<long, CardValue>();
      _numberOfOccurrences = new Dictionary<long, long>();
    }
  }
}
