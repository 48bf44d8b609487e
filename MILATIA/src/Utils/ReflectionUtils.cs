/*
 * Reads a named property from an attribute on a type, returning default(T) when the attribute or
 * property is missing. It also lazily lists the types in an assembly that carry an attribute,
 * optionally limited to one namespace.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MILATIA.Utils
{
    public class ReflectionUtils
    {
        public static T GetAttributePropertyValue<T>(Type type, Type attributeType, string propertyName)
        {
            // Inherited attributes count, and more than one matching attribute throws
            // AmbiguousMatchException.
            var attribute = Attribute.GetCustomAttribute(type, attributeType, true);

            if (attribute == null)
            {
                return default(T);
            }

            var protocolAttributeProperty = attribute.GetType().GetProperty(propertyName);
            if (protocolAttributeProperty == null)
            {
                return default(T);
            }
            // The cast unboxes, so for a value type the property's type must be exactly T; an int
            // property read as long throws.
            return (T) protocolAttributeProperty.GetValue(attribute, null);
        }

        public static IEnumerable<Type> GetTypesWithAttribute(Assembly assembly, Type attributeType,
            string namespaceFilter = "")
        {
            foreach (var fileType in assembly.GetTypes())
            {
                if (fileType.GetCustomAttributes(attributeType, true).Length > 0)
                {
                    // The namespace must match exactly: the filter "A.B" skips a type in "A.B.C",
                    // and a blank filter keeps every type.
                    if (string.IsNullOrWhiteSpace(namespaceFilter) || fileType.Namespace == namespaceFilter)
                    {
                        yield return fileType;
                    }
                }
            }
        }
    }
}
