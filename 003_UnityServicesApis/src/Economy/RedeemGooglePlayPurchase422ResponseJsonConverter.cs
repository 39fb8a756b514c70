/*
 * Serializes RedeemGooglePlayPurchase422Response as the bare JSON of its wrapped error object and
 * reads it back, handing both directions to that class's ToJson and FromJson.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Reflection;

namespace Unity.Services.Apis.Economy
{
    internal class RedeemGooglePlayPurchase422ResponseJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The reflected ToJson result is written raw, so no wrapper object appears in the
            // output.
            writer.WriteRawValue((string)typeof(RedeemGooglePlayPurchase422Response).GetMethod("ToJson").Invoke(value, null));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            // FromJson gets the object as compact text; it throws unless exactly one schema
            // matches.
            return RedeemGooglePlayPurchase422Response.FromJson(JObject.Load(reader).ToString(Newtonsoft.Json.Formatting.None));
        }

        public override bool CanConvert(Type objectType)
        {
            return false;
        }
    }
}
