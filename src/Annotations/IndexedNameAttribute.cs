/*
 * Defines an internal attribute for classes, properties and fields. It carries a name, which only
 * the constructor can set, and a settable IsIndexed flag that starts false. Only one can be
 * applied to each target.
 */
namespace Annotations
{
  using System;

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
  internal class IndexedNameAttribute : Attribute
  {
    private bool isIndexed = false;

    private string name = string.Empty;

    internal IndexedNameAttribute()
    {
    }

    internal IndexedNameAttribute(string name)
    {
      this.name = name;
    }

    internal string Name
    {
      get
      {
        return name;
      }
    }

    public bool IsIndexed
    {
      get
      {
        return isIndexed;
      }

      set
      {
        isIndexed = value;
      }
    }
  }
}
