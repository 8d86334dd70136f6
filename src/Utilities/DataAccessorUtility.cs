/*
 * Reads and writes public members of an object by name through reflection. When the object is null
 * or the member is not found, each accessor returns null or an empty string, or does nothing,
 * rather than throwing. GetValue picks field, property or method access from a member-kind string.
 */
namespace Brimerel.TriPlusII.Utilities
{
    using System;
    using System.Reflection;

    public class DataAccessorUtility
    {
        internal static object GetValue(object obj, string type, string name)
        {
            // The kind is matched case-sensitively against "Field", "Property" and "Method". Any
            // other text, including "field", gives null.
            if (string.Compare(type, "Field", StringComparison.CurrentCulture) == 0)
            {
                return GetField(obj, name);
            }
            else if (string.Compare(type, "Property", StringComparison.CurrentCulture) == 0)
            {
                return GetProperty(obj, name);
            }
            else if (string.Compare(type, "Method", StringComparison.CurrentCulture) == 0)
            {
                return ExecuteMethod(obj, name);
            }

            return null;
        }

        public static string GetStringProperty(object obj, string propertyName)
        {
            if (null == obj)
            {
                return string.Empty;
            }

            // GetProperty by name finds public properties only. It throws AmbiguousMatchException
            // when several properties share the name.
            PropertyInfo pinfo = obj.GetType().GetProperty(propertyName);
            if (null == pinfo)
            {
                return string.Empty;
            }

            string value = string.Empty;
            if (pinfo.CanRead)
            {
                // A null property value yields "". When the value is not null, the getter is
                // called twice.
                value = pinfo.GetValue(obj, null) != null ? pinfo.GetValue(obj, null).ToString() : "";
            }

            return value;
        }

        public static void SetStringProperty(object obj, string propertyName, string value)
        {
            if (null == obj)
            {
                return;
            }

            PropertyInfo pinfo = obj.GetType().GetProperty(propertyName);
            if (null == pinfo)
            {
                return;
            }

            // Read-only properties are skipped silently. If the property's type cannot take a
            // string, SetValue throws ArgumentException.
            if (pinfo.CanWrite)
            {
                pinfo.SetValue(obj, value, null);
            }
        }

        public static object GetProperty(object obj, string propertyName)
        {
            if (null == obj)
            {
                return null;
            }

            PropertyInfo pinfo = obj.GetType().GetProperty(propertyName);
            if (null == pinfo)
            {
                return null;
            }

            object value = null;
            if (pinfo.CanRead)
            {
                // A write-only property yields null, the same as a missing one.
                value = pinfo.GetValue(obj, null);
            }

            return value;
        }

        public static void SetProperty(object obj, string propertyName, object value)
        {
            if (null == obj)
            {
                return;
            }

            PropertyInfo pinfo = obj.GetType().GetProperty(propertyName);
            if (null == pinfo)
            {
                return;
            }

            if (pinfo.CanWrite)
            {
                pinfo.SetValue(obj, value, null);
            }
        }

        public static object GetField(object obj, string fieldName)
        {
            if (null == obj)
            {
                return null;
            }

            // Only public fields are found. A missing field gives null, which cannot be told apart
            // from a field that holds null.
            FieldInfo finfo = obj.GetType().GetField(fieldName);
            if (null == finfo)
            {
                return null;
            }

            return finfo.GetValue(obj);
        }

        public static void SetField(object obj, string fieldName, object value)
        {
            if (null == obj)
            {
                return;
            }

            FieldInfo finfo = obj.GetType().GetField(fieldName);
            if (null == finfo)
            {
                return;
            }

            // SetValue throws ArgumentException when value cannot be assigned to the field's type.
            finfo.SetValue(obj, value);
        }

        public static object ExecuteMethod(object obj, string methodName)
        {
            if (null == obj)
            {
                return null;
            }

            // GetMethod by name throws AmbiguousMatchException for overloaded methods. The method
            // is invoked with no arguments, so it must take none.
            MethodBase method = obj.GetType().GetMethod(methodName);
            if (null == method)
            {
                return null;
            }

            // An exception thrown inside the method reaches the caller wrapped in
            // TargetInvocationException. A void method gives null.
            return method.Invoke(obj, null);
        }

        public static object ExecuteMethod(object obj, string methodName, object[] parameters)
        {
            if (null == obj)
            {
                return null;
            }

            MethodBase method = obj.GetType().GetMethod(methodName);
            if (null == method)
            {
                return null;
            }

            // parameters must match the method's parameter list in count and types.
            return method.Invoke(obj, parameters);
        }
    }
}
