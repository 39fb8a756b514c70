// Host helper: sets serialized fields the way a scene or prefab file holds them (Unity writes them
// from the inspector; here the content and scene builders write them by name).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Host.Content
{
    public static class Wire
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Sets the field <paramref name="field"/> (public or private, on the type or a base type). Throws when there is none.</summary>
        public static T Set<T>(this T target, string field, object value)
        {
            FieldInfo f = Field(target.GetType(), field);
            f.SetValue(target, Convert(value, f.FieldType, field));
            return target;
        }

        /// <summary>Sets several fields: name, value, name, value...</summary>
        public static T SetMany<T>(this T target, params object[] nameValuePairs)
        {
            for (int i = 0; i + 1 < nameValuePairs.Length; i += 2)
                Set(target, (string)nameValuePairs[i], nameValuePairs[i + 1]);
            return target;
        }

        public static object Get(object target, string field) => Field(target.GetType(), field).GetValue(target);

        public static bool Has(Type type, string field) => TryField(type, field) != null;

        /// <summary>A new instance of a field's type (a [Serializable] class held inline, often private and nested).</summary>
        public static object NewFor(object target, string field) => Activator.CreateInstance(Field(target.GetType(), field).FieldType, true);

        /// <summary>A new instance of any type with a parameterless constructor, public or not.</summary>
        public static object New(Type type) => Activator.CreateInstance(type, true);

        /// <summary>Calls a method by name (private included), as the editor calls OnValidate.</summary>
        public static object Call(object target, string method, params object[] args)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, Flags, null, Array.ConvertAll(args, a => a.GetType()), null);
                if (m != null) return m.Invoke(target, args);
            }
            throw new MissingMethodException(target.GetType().Name, method);
        }

        private static FieldInfo Field(Type type, string field)
        {
            return TryField(type, field) ?? throw new MissingFieldException(type.Name, field);
        }

        private static FieldInfo TryField(Type type, string field)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, Flags);
                if (f != null) return f;
            }
            return null;
        }

        // Lists and arrays convert into each other, element by element.
        private static object Convert(object value, Type to, string field)
        {
            if (value == null || to.IsInstanceOfType(value)) return value;
            if (value is IEnumerable items && !(value is string))
            {
                if (to.IsArray)
                {
                    var list = new List<object>();
                    foreach (object o in items) list.Add(o);
                    Array array = Array.CreateInstance(to.GetElementType(), list.Count);
                    for (int i = 0; i < list.Count; i++) array.SetValue(list[i], i);
                    return array;
                }
                if (to.IsGenericType && to.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(to);
                    foreach (object o in items) list.Add(o);
                    return list;
                }
            }
            if (to.IsEnum && value is int n) return Enum.ToObject(to, n);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(to) && !to.IsEnum)
                return System.Convert.ChangeType(value, to, System.Globalization.CultureInfo.InvariantCulture);
            throw new ArgumentException($"field {field}: a {value.GetType().Name} can't go into a {to.Name}");
        }
    }
}
