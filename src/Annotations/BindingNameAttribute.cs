/*
 * Defines an attribute that attaches one binding name string to a class, property or field; each
 * target can carry it at most once.
 */
using System;

namespace Annotations
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal class BindingNameAttribute : System.Attribute
    {
        private string _name = string.Empty;

        internal BindingNameAttribute(string value)
        {
            _name = value;
        }

        internal string Name
        {
            get{return(_name);}
        }
    }
}
