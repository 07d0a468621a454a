/*
 * Caches reflection results in two static lists that only grow: GetMemberEntry keeps one
 * MemberEntry per MemberInfo and GetTypeMembers one MemberScanner per Type. Each is built on the
 * first request for its key, then found again by a linear scan.
 */
using System;
using System.Reflection;

namespace Annotations
{
    internal static class MemberCache
    {
        #region Static methods.
        internal static MemberEntry GetMemberEntry(MemberInfo memberInfo)
        {
            MemberEntry result = null;
            foreach (MemberEntry inM in memberEntries)
            {
                if (inM.Member == memberInfo)
                {
                    result = inM;
                    break;
                }
            }

            // No cached entry matched, so a new one is built, stored for later calls and returned.
            if(result == null)
            {
                MemberEntry newMemberInfo = new MemberEntry(memberInfo);
                memberEntries.Add(newMemberInfo);
                return (newMemberInfo);
            }

            return(result);
        }
        #endregion
        #region Static fields.

        private static System.Collections.ArrayList memberEntries = new System.Collections.ArrayList();

        #endregion

        #region Static methods.

        internal static MemberInfo[] GetTypeMembers(Type type)
        {
            foreach(MemberScanner inA in memberScanners)
            {
                if(inA.TargetType == type)
                {
                    return(inA.Members);
                }
            }
            
            // Cache miss for this type: the scanner is built once and its Members are returned by
            // every later call.
            MemberScanner newAttributes = new MemberScanner(type);
            memberScanners.Add(newAttributes);
            return(newAttributes.Members);
        }

        #endregion
        #region Static fields.

        private static System.Collections.ArrayList memberScanners = new System.Collections.ArrayList();

        #endregion
    }
}
