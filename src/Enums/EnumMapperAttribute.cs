/*
 * Attaches a display description and an optional remark object to individual enum fields. GetSelf
 * reads the attribute back from a field, giving null when the field lacks it.
 */
using System;
using System.Reflection;
namespace BrideDex.Utility.Enums
{
    [AttributeUsage(AttributeTargets.Field, Inherited = false)]
    public class EnumMapperAttribute : Attribute
    {
        public string Description
        {
            get;

            set;
        }

        public object Remark
        {
            get;
            set;
        }

        public static EnumMapperAttribute GetSelf(MemberInfo memberInfo)
        {
            return Attribute.GetCustomAttribute(memberInfo, typeof(EnumMapperAttribute)) as EnumMapperAttribute;
        }
    }
}
