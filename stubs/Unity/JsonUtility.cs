// Stand-in for Unity's engine (UnityEngine.JsonUtility), not the real engine.
// Follows Unity's documented serialization rules: public fields and [SerializeField] private
// fields (base classes included; not static, const, readonly or [NonSerialized]) of
// [Serializable] classes and structs; primitives, strings, enums (as numbers), the engine's
// value types (Vector*, Quaternion, Color, ...), arrays and List<T> of those. Properties,
// dictionaries and UnityEngine.Object references are not written. A null string is written as
// "", a null list or array as [], a null serializable class as an object with default fields.
// Newtonsoft.Json does the parsing and the text layout.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>Unity's serializer stops nesting plain classes after this many levels.</summary>
        private const int MaxDepth = 10;

        public static string ToJson(object obj) => ToJson(obj, false);

        /// <summary>The JSON text of the object's serializable fields.</summary>
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            Type type = obj.GetType();
            // Unity's ToJson throws an ArgumentException for UnityEngine.Object instances other
            // than MonoBehaviour and ScriptableObject. This stub makes no such check, so such an
            // object is written from its own fields.
            if (IsPrimitiveLike(type) || IsListLike(type, out _))
                throw new ArgumentException("JsonUtility.ToJson only supports objects (classes and structs), not " + type.Name);

            JObject root = WriteObject(obj, type, 0);
            using (var sw = new StringWriter(CultureInfo.InvariantCulture))
            using (var writer = new JsonTextWriter(sw))
            {
                if (prettyPrint)
                {
                    writer.Formatting = Formatting.Indented;
                    writer.Indentation = 4;
                    writer.IndentChar = ' ';
                }
                else
                {
                    writer.Formatting = Formatting.None;
                }
                writer.FloatFormatHandling = FloatFormatHandling.String;
                root.WriteTo(writer);
                writer.Flush();
                return sw.ToString();
            }
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        /// <summary>A new object of the type with the fields the JSON names; null for empty text.</summary>
        public static object FromJson(string json, Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            // Unity's own FromJson returns null for empty or null text before it checks the type,
            // so a null type with empty text gives null there, and FromJson<T> with a struct T
            // fails on the cast. This stub checks the type first and throws, and it returns a
            // default struct for empty text.
            if (string.IsNullOrEmpty(json))
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (IsPrimitiveLike(type) || IsListLike(type, out _) || typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");

            JObject root = Parse(json);
            object target = CreateInstance(type);
            ReadObject(root, type, ref target, 0);
            return target;
        }

        private static JObject Parse(string json)
        {
            JToken token;
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    reader.FloatParseHandling = FloatParseHandling.Double;
                    token = JToken.ReadFrom(reader);
                }
            }
            catch (JsonReaderException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            if (token is JObject obj) return obj;
            throw new ArgumentException("JSON parse error: The document root must be an object.");
        }

        // ---- which fields and types are serialized ----

        private static bool IsPrimitiveLike(Type t)
            => t.IsPrimitive || t == typeof(string) || t.IsEnum || t == typeof(decimal);

        private static bool IsListLike(Type t, out Type elementType)
        {
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                elementType = t.GetElementType();
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                elementType = t.GetGenericArguments()[0];
                return true;
            }
            elementType = null;
            return false;
        }

        /// <summary>Engine value types (Vector3, Color, Rect...) are written field by field.</summary>
        private static bool IsEngineValueType(Type t)
            => t.IsValueType && t.Namespace == "UnityEngine" && t.Assembly == typeof(JsonUtility).Assembly;

        private static bool IsSerializableComposite(Type t)
        {
            if (IsPrimitiveLike(t) || IsListLike(t, out _)) return false;
            if (typeof(Object).IsAssignableFrom(t)) return false;
            if (t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition || t.IsPointer) return false;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (IsEngineValueType(t)) return true;
            // Framework types (Dictionary, HashSet, ...) are not serialized, as in Unity.
            if (t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System.", StringComparison.Ordinal))) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsSerializableFieldType(Type t)
        {
            if (IsPrimitiveLike(t)) return true;
            if (IsListLike(t, out Type element))
            {
                // No nested lists or arrays.
                if (IsListLike(element, out _)) return false;
                return IsPrimitiveLike(element) || IsSerializableComposite(element);
            }
            return IsSerializableComposite(t);
        }

        private static readonly Dictionary<Type, List<FieldInfo>> s_FieldCache = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>Serialized fields of the type, base class fields first, in declaration order.</summary>
        private static List<FieldInfo> SerializedFields(Type type)
        {
            lock (s_FieldCache)
            {
                if (s_FieldCache.TryGetValue(type, out List<FieldInfo> cached)) return cached;
            }

            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                // The engine's own object classes (Object, Component, MonoBehaviour...) add no fields.
                if (typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(JsonUtility).Assembly) break;
                chain.Add(t);
            }
            chain.Reverse();

            bool engineValue = IsEngineValueType(type);
            var fields = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    bool wanted = f.IsPublic
                        || f.GetCustomAttribute<SerializeField>() != null
                        || f.GetCustomAttribute<SerializeReference>() != null
                        || engineValue;
                    if (!wanted) continue;
                    if (!IsSerializableFieldType(f.FieldType)) continue;
                    fields.Add(f);
                }
            }

            lock (s_FieldCache)
            {
                s_FieldCache[type] = fields;
            }
            return fields;
        }

        private static object CreateInstance(Type type)
        {
            if (type.IsValueType) return Activator.CreateInstance(type);
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null) return ctor.Invoke(null);
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        // ---- writing ----

        private static JObject WriteObject(object obj, Type type, int depth)
        {
            var result = new JObject();
            foreach (FieldInfo f in SerializedFields(type))
            {
                JToken value = WriteValue(f.GetValue(obj), f.FieldType, depth + 1);
                if (value != null) result[f.Name] = value;
            }
            return result;
        }

        private static JToken WriteValue(object value, Type type, int depth)
        {
            if (type == typeof(string)) return new JValue((string)value ?? "");
            if (type.IsEnum)
            {
                Type underlying = Enum.GetUnderlyingType(type);
                return new JValue(Convert.ChangeType(value, underlying, CultureInfo.InvariantCulture));
            }
            if (type == typeof(bool)) return new JValue((bool)value);
            if (type == typeof(float)) return new JValue((float)value);
            if (type == typeof(double)) return new JValue((double)value);
            if (type == typeof(char)) return new JValue((int)(char)value);
            if (type == typeof(decimal)) return new JValue((decimal)value);
            if (type == typeof(ulong)) return new JValue((ulong)value);
            if (type.IsPrimitive) return new JValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));

            if (IsListLike(type, out Type element))
            {
                var array = new JArray();
                if (value is IEnumerable items)
                {
                    foreach (object item in items)
                    {
                        JToken token = WriteValue(item, element, depth);
                        if (token != null) array.Add(token);
                    }
                }
                return array;
            }

            if (depth > MaxDepth) return null;
            if (value == null)
            {
                if (type.IsValueType) value = Activator.CreateInstance(type);
                else value = CreateInstance(type);
            }
            return WriteObject(value, type, depth);
        }

        // ---- reading ----

        private static void ReadObject(JObject source, Type type, ref object target, int depth)
        {
            foreach (FieldInfo f in SerializedFields(type))
            {
                JToken token = FindToken(source, f);
                if (token == null) continue;
                object current = f.GetValue(target);
                if (TryRead(token, f.FieldType, current, depth + 1, out object value))
                {
                    f.SetValue(target, value);
                }
            }
        }

        private static JToken FindToken(JObject source, FieldInfo field)
        {
            if (source.TryGetValue(field.Name, StringComparison.Ordinal, out JToken token)) return token;
            foreach (var old in field.GetCustomAttributes<Serialization.FormerlySerializedAsAttribute>())
            {
                if (old.oldName != null && source.TryGetValue(old.oldName, StringComparison.Ordinal, out token)) return token;
            }
            return null;
        }

        private static bool TryRead(JToken token, Type type, object current, int depth, out object value)
        {
            value = null;
            try
            {
                if (type == typeof(string))
                {
                    if (token.Type == JTokenType.Null) { value = ""; return true; }
                    if (token is JValue sv && sv.Value != null && !(token is JContainer))
                    {
                        value = Convert.ToString(sv.Value, CultureInfo.InvariantCulture);
                        return true;
                    }
                    return false;
                }

                if (type.IsEnum)
                {
                    if (token.Type == JTokenType.Integer || token.Type == JTokenType.Float)
                    {
                        object raw = Convert.ChangeType(token.ToObject<double>(), Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture);
                        value = Enum.ToObject(type, raw);
                        return true;
                    }
                    if (token.Type == JTokenType.String && Enum.TryParse(type, token.ToObject<string>(), out object parsed))
                    {
                        value = parsed;
                        return true;
                    }
                    return false;
                }

                if (type == typeof(bool))
                {
                    if (token.Type == JTokenType.Boolean) { value = token.ToObject<bool>(); return true; }
                    if (token.Type == JTokenType.Integer) { value = token.ToObject<long>() != 0; return true; }
                    return false;
                }

                if (type.IsPrimitive || type == typeof(decimal))
                {
                    if (token.Type == JTokenType.Integer || token.Type == JTokenType.Float)
                    {
                        if (type == typeof(char)) { value = (char)token.ToObject<int>(); return true; }
                        value = Convert.ChangeType(((JValue)token).Value, type, CultureInfo.InvariantCulture);
                        return true;
                    }
                    if (token.Type == JTokenType.String)
                    {
                        // Non-finite floats come back as strings ("NaN", "Infinity").
                        string s = token.ToObject<string>();
                        if ((type == typeof(float) || type == typeof(double)) &&
                            double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
                        {
                            value = Convert.ChangeType(d, type, CultureInfo.InvariantCulture);
                            return true;
                        }
                    }
                    return false;
                }

                if (IsListLike(type, out Type element))
                {
                    if (!(token is JArray array)) return false;
                    var items = new List<object>();
                    foreach (JToken item in array)
                    {
                        object existing = null;
                        if (TryRead(item, element, existing, depth, out object v)) items.Add(v);
                        else items.Add(element.IsValueType ? Activator.CreateInstance(element) : DefaultFor(element));
                    }
                    if (type.IsArray)
                    {
                        Array result = Array.CreateInstance(element, items.Count);
                        for (int i = 0; i < items.Count; i++) result.SetValue(items[i], i);
                        value = result;
                    }
                    else
                    {
                        var list = (IList)Activator.CreateInstance(type);
                        foreach (object item in items) list.Add(item);
                        value = list;
                    }
                    return true;
                }

                if (depth > MaxDepth) return false;
                if (!(token is JObject obj)) return false;
                object target = current ?? CreateInstance(type);
                ReadObject(obj, type, ref target, depth);
                value = target;
                return true;
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException || e is JsonException)
            {
                return false;
            }
        }

        private static object DefaultFor(Type type)
        {
            if (type == typeof(string)) return "";
            if (IsSerializableComposite(type)) return CreateInstance(type);
            return null;
        }
    }
}
