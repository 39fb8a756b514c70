using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace Unity.Services.CloudSave.Internal.Http
{
    /// <summary>
    /// JSON reading and writing with a serializer of its own, so settings that other code puts
    /// into JsonConvert.DefaultSettings never change what Cloud Save sends or reads.
    /// </summary>
    internal static class IsolatedJsonConvert
    {
        /// <summary>Writes <paramref name="value"/> as JSON, with <paramref name="settings"/> or Newtonsoft's defaults.</summary>
        public static string SerializeObject(object value, JsonSerializerSettings settings = null)
        {
            var serializer = JsonSerializer.Create(settings ?? new JsonSerializerSettings());
            var builder = new StringBuilder();
            using (var writer = new StringWriter(builder))
            using (var jsonWriter = new JsonTextWriter(writer))
            {
                serializer.Serialize(jsonWriter, value);
            }
            return builder.ToString();
        }

        /// <summary>Reads <paramref name="value"/> as <paramref name="type"/>; throws when the JSON does not fit or has trailing content.</summary>
        public static object DeserializeObject(string value, Type type, JsonSerializerSettings settings = null)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            var serializer = JsonSerializer.Create(settings ?? new JsonSerializerSettings());
            serializer.CheckAdditionalContent = true;
            using (var reader = new JsonTextReader(new StringReader(value)))
            {
                return serializer.Deserialize(reader, type);
            }
        }
    }
}
