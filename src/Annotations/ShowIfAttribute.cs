/*
 * Attribute allowed once on a property or field. It carries the name of another member as
 * ConditionMember and a bool Value, which is true unless set.
 */
namespace Annotations
{
    using System;

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal class ShowIfAttribute : Attribute
    {
        private string _conditionMemberName;
        private bool _value = true;

        public ShowIfAttribute() { }
        

        public string ConditionMember
        {
            get { return _conditionMemberName; }
            set { _conditionMemberName = value; }
        }

        public bool Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
