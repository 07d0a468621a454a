/*
 * Collects the public instance fields and properties of a type that the member cache marks as
 * included, and declares two attributes for fields and properties: one carrying a text value kind
 * and a quotes flag, one a plain marker. The scanner runs its filter once in the constructor, so
 * Members is a fixed snapshot and later cache changes do not alter it.
 */
using Annotations;
using System;
using System.Reflection;

namespace Annotations
{
    internal class MemberScanner
    {
        private Type targetType;
        private MemberInfo[] members;

        internal MemberScanner(Type type)
        {
            targetType = type;
            // FindMembers calls FilterMember for each candidate member; the criteria argument is
            // passed as null and the filter does not read it.
            members = targetType.FindMembers(MemberTypes.Field | MemberTypes.Property, 
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty | BindingFlags.GetField, new 			
            MemberFilter(FilterMember), null);
        }

        internal Type TargetType
        {
            get
            {
                return targetType;
            }
        }

        internal MemberInfo[] Members
        {
            get
            {
                return members;
            }
        }

        private bool FilterMember(MemberInfo member, object 			
        criteria)
        {
            // Whether a member is kept depends only on the Included flag of the entry returned for
            // it.
            MemberEntry entry = MemberCache
            .GetMemberEntry(member);
            return entry.Included;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    internal class TextDataAttribute : Attribute
    {
        private TextValueKind _type;
        private bool quotes;

        internal TextDataAttribute()
        {
        }

        internal TextDataAttribute(TextValueKind kind)
        {
            _type = kind;
        }

        public bool Quotes
        {
            get
            {
                return quotes;
            }
            set
            {
                quotes = value;
            }
        }

        public TextValueKind TextDataType
        {
            get
            {
                return _type;
            }
        }
    }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    internal class TextIgnoreAttribute : Attribute
    {
        public TextIgnoreAttribute()
        {
        }
    }
}
