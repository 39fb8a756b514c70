using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudCode
{
    /// <summary>
    /// Any JSON value (object, array, string, number, boolean) as a script or module returned or
    /// received it. Read it back with <see cref="GetAs{T}"/> or <see cref="GetAsString"/>.
    /// </summary>
    [JsonConverter(typeof(ApiObjectJsonConverter))]
    [Preserve]
    public class ApiObject
    {
        /// <summary>Wraps <paramref name="value"/>: a JToken as it is, anything else converted to JSON.</summary>
        [Preserve]
        public ApiObject(object value)
        {
            Value = value as JToken ?? (value == null ? JValue.CreateNull() : JToken.FromObject(value));
        }

        /// <summary>The JSON value held.</summary>
        public JToken Value { get; }

        /// <summary>A string's own text; the JSON text of any other value (for example "42" or "{\"a\":1}").</summary>
        public string GetAsString()
        {
            return Value.Type == JTokenType.String ? (string)Value : Value.ToString(Formatting.None);
        }

        /// <summary>The value as compact JSON.</summary>
        public override string ToString()
        {
            return Value.ToString(Formatting.None);
        }
    }

    /// <summary>
    /// Reads any JSON value into an <see cref="ApiObject"/> and writes the held value back.
    /// </summary>
    internal class ApiObjectJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is ApiObject apiObject)
                apiObject.Value.WriteTo(writer);
            else
                writer.WriteNull();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            return new ApiObject(JToken.Load(reader));
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ApiObject);
        }
    }
}
