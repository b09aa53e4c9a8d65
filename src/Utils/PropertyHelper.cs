/*
 * Reads or writes a public property by name through reflection. An unknown name makes
 * GetPropertyValue return null and makes SetPropertyValue do nothing, while a null object throws
 * at GetType.
 */
using System.Reflection;

namespace MiteRex.Utils
{
    public static class PropertyHelper
    {
        public static object GetPropertyValue(object obj, string propertyName)
        {
            PropertyInfo property = obj.GetType().GetProperty(propertyName);
            if (property != null)
            {
                return property.GetValue(obj);
            }
            return null;
        }

        public static void SetPropertyValue(object obj, string propertyName, object value)
        {
            PropertyInfo property = obj.GetType().GetProperty(propertyName);
            if (property != null)
            {
                property.SetValue(obj, value);
            }
        }
    }
}
