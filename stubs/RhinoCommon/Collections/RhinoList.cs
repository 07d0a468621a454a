// RhinoCommon stand-in: Rhino.Collections.RhinoList<T>, a growable list.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Rhino.Collections
{
  [Serializable]
  public partial class RhinoList<T> : IList<T>, IReadOnlyList<T>
  {
    internal List<T> m_items;

    public RhinoList() { m_items = new List<T>(); }
    public RhinoList(int initialCapacity) { m_items = new List<T>(Math.Max(0, initialCapacity)); }
    public RhinoList(IEnumerable<T> collection) { m_items = collection != null ? new List<T>(collection) : new List<T>(); }
    public RhinoList(RhinoList<T> list) : this((IEnumerable<T>)list) { }

    public int Count => m_items.Count;
    public int Capacity { get => m_items.Capacity; set => m_items.Capacity = value; }
    public bool IsReadOnly => false;

    public T this[int index] { get => m_items[index]; set => m_items[index] = value; }

    public T First => m_items.Count > 0 ? m_items[0] : default(T);
    public T Last => m_items.Count > 0 ? m_items[m_items.Count - 1] : default(T);

    public void Add(T item) => m_items.Add(item);
    public void AddRange(IEnumerable<T> collection) => m_items.AddRange(collection);
    public void Insert(int index, T item) => m_items.Insert(index, item);
    public void InsertRange(int index, IEnumerable<T> collection) => m_items.InsertRange(index, collection);
    public bool Remove(T item) => m_items.Remove(item);
    public void RemoveAt(int index) => m_items.RemoveAt(index);
    public void RemoveRange(int index, int count) => m_items.RemoveRange(index, count);
    public int RemoveAll(Predicate<T> match) => m_items.RemoveAll(match);
    public void Clear() => m_items.Clear();
    public bool Contains(T item) => m_items.Contains(item);
    public int IndexOf(T item) => m_items.IndexOf(item);
    public bool Exists(Predicate<T> match) => m_items.Exists(match);
    public T Find(Predicate<T> match) => m_items.Find(match);
    public int FindIndex(Predicate<T> match) => m_items.FindIndex(match);
    public void Reverse() => m_items.Reverse();
    public void Reverse(int index, int count) => m_items.Reverse(index, count);
    public void Sort() => m_items.Sort();
    public void Sort(Comparison<T> comparison) => m_items.Sort(comparison);
    public void Sort(IComparer<T> comparer) => m_items.Sort(comparer);
    public T[] ToArray() => m_items.ToArray();
    public RhinoList<TOutput> ConvertAll<TOutput>(Converter<T, TOutput> converter) => new RhinoList<TOutput>(m_items.ConvertAll(converter));
    public RhinoList<T> GetRange(int index, int count) => new RhinoList<T>(m_items.GetRange(index, count));
    public void CopyTo(T[] array, int arrayIndex) => m_items.CopyTo(array, arrayIndex);

    public IEnumerator<T> GetEnumerator() => m_items.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => m_items.GetEnumerator();
  }
}
