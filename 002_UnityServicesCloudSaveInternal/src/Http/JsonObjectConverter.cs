/*
 * Newtonsoft.Json converter for members typed as IDeserializable. When writing, a JsonObject
 * writes its JToken, another IDeserializable is first turned into a JToken through GetAs, and any
 * other value is serialized normally. When reading, any JSON value (object, array, number, string
 * or null) is loaded into a JsonObject that holds it as a JToken.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Unity.Services.CloudSave.Internal.Http
{
    /// <summary>
    /// Writes an <see cref="IDeserializable"/> member as the JSON of the value it holds, and reads
    /// any JSON value into a <see cref="JsonObject"/>.
    /// </summary>
    internal class JsonObjectConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            switch (value)
            {
                case null:
                    writer.WriteNull();
                    break;
                case JsonObject jsonObject:
                    jsonObject.ToToken().WriteTo(writer);
                    break;
                case IDeserializable deserializable:
                    deserializable.GetAs<JToken>().WriteTo(writer);
                    break;
                default:
                    serializer.Serialize(writer, value);
                    break;
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null becomes a JsonObject around a null JValue rather than a null reference.
            // Its GetAsString then returns null.
            return new JsonObject(JToken.Load(reader));
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(IDeserializable).IsAssignableFrom(objectType);
        }
    }
}
