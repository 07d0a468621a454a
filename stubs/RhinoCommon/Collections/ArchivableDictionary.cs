// RhinoCommon stand-in: Rhino.Collections.ArchivableDictionary, a string-keyed dictionary of simple values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;

namespace Rhino.Collections
{
  [Serializable]
  public partial class ArchivableDictionary : IDictionary<string, object>, ICloneable
  {
    readonly Dictionary<string, object> m_items = new Dictionary<string, object>();

    public ArchivableDictionary() { }
    public ArchivableDictionary(int version) { Version = version; }
    public ArchivableDictionary(int version, string name) { Version = version; Name = name; }

    public int Version { get; set; }
    public string Name { get; set; }

    public int Count => m_items.Count;
    public bool IsReadOnly => false;
    public string[] Keys => m_items.Keys.ToArray();
    public object[] Values => m_items.Values.ToArray();
    ICollection<string> IDictionary<string, object>.Keys => m_items.Keys;
    ICollection<object> IDictionary<string, object>.Values => m_items.Values;

    public object this[string key]
    {
      // A key that is not held gives null in this stub, unlike RhinoCommon, which throws
      // KeyNotFoundException.
      get => m_items.TryGetValue(key, out var v) ? v : null;
      set => m_items[key] = value;
    }

    public bool ContainsKey(string key) => key != null && m_items.ContainsKey(key);
    public bool Remove(string key) => key != null && m_items.Remove(key);
    public void Clear() => m_items.Clear();
    public bool TryGetValue(string key, out object value) => m_items.TryGetValue(key, out value);

    bool SetItem(string key, object value)
    {
      if (key == null)
        return false;
      m_items[key] = value;
      return true;
    }

    public bool Set(string key, bool val) => SetItem(key, val);
    public bool Set(string key, byte val) => SetItem(key, val);
    public bool Set(string key, short val) => SetItem(key, val);
    public bool Set(string key, int val) => SetItem(key, val);
    public bool Set(string key, long val) => SetItem(key, val);
    public bool Set(string key, float val) => SetItem(key, val);
    public bool Set(string key, double val) => SetItem(key, val);
    public bool Set(string key, string val) => SetItem(key, val);
    public bool Set(string key, Guid val) => SetItem(key, val);
    public bool Set(string key, Color val) => SetItem(key, val);
    public bool Set(string key, Point2d val) => SetItem(key, val);
    public bool Set(string key, Point3d val) => SetItem(key, val);
    public bool Set(string key, Point3f val) => SetItem(key, val);
    public bool Set(string key, Vector3d val) => SetItem(key, val);
    public bool Set(string key, Interval val) => SetItem(key, val);
    public bool Set(string key, BoundingBox val) => SetItem(key, val);
    public bool Set(string key, Line val) => SetItem(key, val);
    public bool Set(string key, Plane val) => SetItem(key, val);
    public bool Set(string key, Transform val) => SetItem(key, val);
    public bool Set(string key, GeometryBase val) => SetItem(key, val?.Duplicate());
    public bool Set(string key, ArchivableDictionary val) => SetItem(key, val?.Clone());
    public bool Set(string key, IEnumerable<byte> val) => SetItem(key, val?.ToArray());
    public bool Set(string key, IEnumerable<int> val) => SetItem(key, val?.ToArray());
    public bool Set(string key, IEnumerable<double> val) => SetItem(key, val?.ToArray());
    public bool Set(string key, IEnumerable<string> val) => SetItem(key, val?.ToArray());
    public bool Set(string key, IEnumerable<Guid> val) => SetItem(key, val?.ToArray());
    public bool Set(string key, IEnumerable<Point3d> val) => SetItem(key, val?.ToArray());

    T Get<T>(string key)
    {
      if (key != null && m_items.TryGetValue(key, out var v) && v is T t)
        return t;
      throw new KeyNotFoundException(key);
    }

    bool TryGet<T>(string key, out T value)
    {
      if (key != null && m_items.TryGetValue(key, out var v) && v is T t)
      {
        value = t;
        return true;
      }
      value = default(T);
      return false;
    }

    public bool GetBool(string key) => Get<bool>(key);
    public bool GetBool(string key, bool defaultValue) => TryGet<bool>(key, out var v) ? v : defaultValue;
    public int GetInteger(string key) => Get<int>(key);
    public int GetInteger(string key, int defaultValue) => TryGet<int>(key, out var v) ? v : defaultValue;
    public double GetDouble(string key) => Get<double>(key);
    public double GetDouble(string key, double defaultValue) => TryGet<double>(key, out var v) ? v : defaultValue;
    public float GetFloat(string key) => Get<float>(key);
    public string GetString(string key) => Get<string>(key);
    public string GetString(string key, string defaultValue) => TryGet<string>(key, out var v) ? v : defaultValue;
    public Guid GetGuid(string key) => Get<Guid>(key);
    public Guid GetGuid(string key, Guid defaultValue) => TryGet<Guid>(key, out var v) ? v : defaultValue;
    public Point3d GetPoint3d(string key) => Get<Point3d>(key);
    public Plane GetPlane(string key) => Get<Plane>(key);
    public byte[] GetBytes(string key) => Get<byte[]>(key);
    public ArchivableDictionary GetDictionary(string key) => Get<ArchivableDictionary>(key);

    public bool TryGetBool(string key, out bool value) => TryGet(key, out value);
    public bool TryGetInteger(string key, out int value) => TryGet(key, out value);
    public bool TryGetDouble(string key, out double value) => TryGet(key, out value);
    public bool TryGetFloat(string key, out float value) => TryGet(key, out value);
    public bool TryGetString(string key, out string value) => TryGet(key, out value);
    public bool TryGetGuid(string key, out Guid value) => TryGet(key, out value);
    public bool TryGetPoint3d(string key, out Point3d value) => TryGet(key, out value);
    public bool TryGetVector3d(string key, out Vector3d value) => TryGet(key, out value);
    public bool TryGetPlane(string key, out Plane value) => TryGet(key, out value);
    public bool TryGetTransform(string key, out Transform value) => TryGet(key, out value);
    public bool TryGetBytes(string key, out byte[] value) => TryGet(key, out value);
    public bool TryGetDictionary(string key, out ArchivableDictionary value) => TryGet(key, out value);

    public ArchivableDictionary Clone()
    {
      var d = new ArchivableDictionary(Version, Name);
      foreach (var kv in m_items)
      {
        object v = kv.Value;
        if (v is GeometryBase g) v = g.Duplicate();
        else if (v is ArchivableDictionary a) v = a.Clone();
        else if (v is Array arr) v = arr.Clone();
        d.m_items[kv.Key] = v;
      }
      return d;
    }

    object ICloneable.Clone() => Clone();

    void IDictionary<string, object>.Add(string key, object value) => m_items.Add(key, value);
    void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item) => m_items.Add(item.Key, item.Value);
    bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)m_items).Contains(item);
    void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, object>>)m_items).CopyTo(array, arrayIndex);
    bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)m_items).Remove(item);
    public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => m_items.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => m_items.GetEnumerator();
  }
}
