/*
 * One member seen by MemberScanner: the MemberInfo and whether the text writer includes it (it does unless
 * the member carries TextIgnoreAttribute).
 */
using System;
using System.Reflection;

namespace Annotations
{
    internal class MemberEntry
    {
        private MemberInfo member;
        private bool included;

        internal MemberEntry(MemberInfo memberInfo)
        {
            member = memberInfo;
            included = !Attribute.IsDefined(memberInfo, typeof(TextIgnoreAttribute));
        }

        internal MemberInfo Member
        {
            get
            {
                return member;
            }
        }

        internal bool Included
        {
            get
            {
                return included;
            }
        }
    }
}
