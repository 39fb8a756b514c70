using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Unity.Services.CloudSave.Internal.Http
{
    /// <summary>
    /// <see cref="IDeserializable"/> over a value that is either still a plain object (a value the
    /// game is about to save) or JSON read from an answer. Either way it is read through its JSON
    /// form, so a saved value and a loaded one give the same results.
    /// </summary>
    internal class JsonObject : IDeserializable
    {
        internal JsonObject(object obj)
        {
            Obj = obj;
        }

        /// <summary>The wrapped value: the object given, or a JToken read from JSON.</summary>
        internal object Obj { get; }

        /// <summary>Wraps <paramref name="o"/>; a value that already is an IDeserializable is returned as it is.</summary>
        internal static IDeserializable GetNewJsonObjectResponse(object o)
        {
            return o as IDeserializable ?? new JsonObject(o);
        }

        public string GetAsString()
        {
            if (Obj == null)
                return null;
            if (Obj is string text)
                return text;
            var token = ToToken();
            if (token.Type == JTokenType.Null)
                return null;
            return token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);
        }

        public T GetAs<T>(DeserializationSettings deserializationSettings = null)
        {
            if (Obj is T same && deserializationSettings == null)
                return same;

            var settings = new JsonSerializerSettings
            {
                MissingMemberHandling = (deserializationSettings ?? new DeserializationSettings()).MissingMemberHandling
            };
            try
            {
                return ToToken().ToObject<T>(JsonSerializer.Create(settings));
            }
            catch (Exception e)
            {
                throw new DeserializationException($"Unable to deserialize the value as {typeof(T).Name}: {e.Message}");
            }
        }

        /// <summary>The value's JSON text.</summary>
        public override string ToString()
        {
            return ToToken().ToString(Formatting.None);
        }

        /// <summary>The value as a JToken: as read, or converted from the plain object.</summary>
        internal JToken ToToken()
        {
            if (Obj is JToken token)
                return token;
            return Obj == null ? JValue.CreateNull() : JToken.Parse(IsolatedJsonConvert.SerializeObject(Obj));
        }
    }
}
