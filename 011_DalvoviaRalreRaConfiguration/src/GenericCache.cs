using System.Collections.Generic;

namespace Dalvovia.RalreRa.Configuration
{
  /// <summary>
  /// Cache of objects keyed by their database id.
  /// </summary>
  public class GenericCache<T>
  {
    protected Dictionary<long, T> CacheDictionary { get; } = new Dictionary<long, T>();

    /// <summary>
    /// Adds or replaces the object cached under the id.
    /// </summary>
    public void Add(long id, T value)
    {
      CacheDictionary[id] = value;
    }

    public bool TryGetValue(long id, out T value)
    {
      return CacheDictionary.TryGetValue(id, out value);
    }

    public bool ContainsKey(long id)
    {
      return CacheDictionary.ContainsKey(id);
    }

    public void Clear()
    {
      CacheDictionary.Clear();
    }
  }
}
