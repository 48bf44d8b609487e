/*
 * Reads DescriptionAttribute or DefaultValueAttribute from the field behind an enum value and
 * returns its text. If the attribute is absent, the result is an empty string.
 */
namespace MILATIA.WPF.Helpers
{
    using System;
    using System.ComponentModel;
    using System.Reflection;

    public static class EnumHelper
    {
        public static string GetDescriptionAttribute(Enum enumValue)
        {
            DescriptionAttribute attribute = GetAttributeOfType<DescriptionAttribute>(enumValue);

            if (attribute != null)
            {
                return attribute.Description;
            }

            return string.Empty;
        }

        public static string GetDefaultValueAttribute(Enum enumValue)
        {
            DefaultValueAttribute attribute = GetAttributeOfType<DefaultValueAttribute>(enumValue);

            if (attribute != null)
            {
                return attribute.Value.ToString();
            }

            return string.Empty;
        }

        private static T GetAttributeOfType<T>(Enum enumValue) where T : Attribute
        {
            // GetMember looks the value up by its ToString name, so a combined flags value such as
            // "A, B" or an unnamed number such as "5" finds no member and the method returns null.
            MemberInfo[] enumMembers = enumValue.GetType().GetMember(enumValue.ToString());
            if (enumMembers.Length == 0)
            {
                return null;
            }
            object[] attributes = enumMembers[0].GetCustomAttributes(typeof(T), false);
            // If the first matching member has no attribute of type T, the second member, when
            // there is one, is tried before giving up.
            if (attributes.Length == 0 && enumMembers.Length > 1)
            {
                attributes = enumMembers[1].GetCustomAttributes(typeof(T), false);
            }
            if (attributes.Length == 0)
            {
                return null;
            }
            return (T)attributes[0];
        }
    }
}
