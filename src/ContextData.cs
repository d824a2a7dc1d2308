/*
 * Stores values of any type under non-empty string keys, and enumerating it yields the keys. `Set`
 * rejects an empty key or a null value and overwrites any existing entry. `Get` casts the stored
 * object back to the requested type.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class ContextData : IEnumerable<string>
{
    IDictionary<string, object> dict = new Dictionary<string, object>();

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public void Set<T>(string key, T value)
    {
        if (String.IsNullOrEmpty(key))
        {
            throw new ArgumentException("Argument can not be null or empty", "key");
        }

        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        dict[key] = value;
    }

    public T Get<T>(string key)
    {
        if (String.IsNullOrEmpty(key))
        {
            throw new ArgumentException("Argument can not be null or empty", "key");
        }

        object value;

        if (dict.TryGetValue(key,out value))
        {
            // Throws `InvalidCastException` if the value was stored as a different type, for
            // example set as `int` but read as `string`.
            return (T) value;
        }

        // A missing key gives `default(T)`, such as 0 for `int`, so a stored 0 and an absent key
        // look the same; use `HasKey` to tell them apart.
        return default(T);
    }

    public bool HasKey(string key)
    {
        if (dict.ContainsKey(key))
        {
            return true;
        }

        return false;
    }

    public void Clear()
    {
        dict.Clear();
    }

    public void Remove(string key)
    {
        // Removing a key that isn't present does nothing.
        if (dict.ContainsKey(key))
        {
            dict.Remove(key);
        }
    }

    public IEnumerator<string> GetEnumerator()
    {
        return dict.Keys.GetEnumerator();
    }
}
