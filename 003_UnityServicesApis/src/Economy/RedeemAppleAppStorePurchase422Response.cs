using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Formatting = Newtonsoft.Json.Formatting;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// Exception {Code} for purchase-appleappstore
    /// </summary>
    [Preserve]
    [JsonConverter(typeof(RedeemAppleAppStorePurchase422ResponseJsonConverter))]
    [DataContract(Name = "redeemAppleAppStorePurchase_422_response")]
    public class RedeemAppleAppStorePurchase422Response : AbstractOpenAPISchema, IEquatable<RedeemAppleAppStorePurchase422Response>
    {
        /// <summary>
        /// Initializes a new instance of the<see cref="RedeemAppleAppStorePurchase422Response" /> class
        /// with the <see cref="ErrorResponsePurchaseAppleappstoreFailed" /> class
        /// </summary>
        /// <param name="actualInstance">An instance of ErrorResponsePurchaseAppleappstoreFailed.</param>
        [Preserve]
        public RedeemAppleAppStorePurchase422Response(ErrorResponsePurchaseAppleappstoreFailed actualInstance)
        {
            // Each constructor fixes the wrapper as a non-nullable oneOf. The ?? throw runs before
            // the setter, so null fails here with ArgumentException and never reaches
            // value.GetType() in the setter.
            IsNullable = false;
            SchemaType= "oneOf";
            this.ActualInstance = actualInstance ??
                throw new ArgumentException("Invalid instance found. Must not be null.");
        }

        /// <summary>
        /// Initializes a new instance of the<see cref="RedeemAppleAppStorePurchase422Response" /> class
        /// with the <see cref="BasicErrorResponse" /> class
        /// </summary>
        /// <param name="actualInstance">An instance of BasicErrorResponse.</param>
        [Preserve]
        public RedeemAppleAppStorePurchase422Response(BasicErrorResponse actualInstance)
        {
            IsNullable = false;
            SchemaType= "oneOf";
            this.ActualInstance = actualInstance ??
                throw new ArgumentException("Invalid instance found. Must not be null.");
        }


        /// <summary>
        /// Holds exactly one of the two allowed error types; only the ActualInstance setter writes
        /// it.
        /// </summary>
        private Object _actualInstance;

        /// <summary>
        /// Gets or Sets ActualInstance
        /// </summary>
        public override Object ActualInstance
        {
            get
            {
                return _actualInstance;
            }
            set
            {
                // This is an exact type match: GetType() == rejects subclasses of either type. A
                // null value throws from GetType() before any check is made.
                if (value.GetType() == typeof(BasicErrorResponse))
                {
                    this._actualInstance = value;
                }
                else if (value.GetType() == typeof(ErrorResponsePurchaseAppleappstoreFailed))
                {
                    this._actualInstance = value;
                }
                else
                {
                    throw new ArgumentException("Invalid instance found. Must be the following types: BasicErrorResponse, ErrorResponsePurchaseAppleappstoreFailed");    
                }
            }
        }

        /// <summary>
        /// Get the actual instance of `ErrorResponsePurchaseAppleappstoreFailed`. If the actual instance is not `ErrorResponsePurchaseAppleappstoreFailed`,
        /// the InvalidCastException will be thrown
        /// </summary>
        /// <returns>An instance of ErrorResponsePurchaseAppleappstoreFailed</returns>
        public ErrorResponsePurchaseAppleappstoreFailed GetErrorResponsePurchaseAppleappstoreFailed()
        {
            // Check ActualInstance's type (for example with is) before calling either getter.
            return (ErrorResponsePurchaseAppleappstoreFailed)this.ActualInstance;
        }

        /// <summary>
        /// Get the actual instance of `BasicErrorResponse`. If the actual instance is not `BasicErrorResponse`,
        /// the InvalidCastException will be thrown
        /// </summary>
        /// <returns>An instance of BasicErrorResponse</returns>
        public BasicErrorResponse GetBasicErrorResponse()
        {
            return (BasicErrorResponse)this.ActualInstance;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class RedeemAppleAppStorePurchase422Response {\n");
            // Append(object) uses the inner instance's own ToString; the wrapper adds only this
            // header.
            sb.Append("  ActualInstance: ").Append(this.ActualInstance).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public override string ToJson()
        {
            // Only the inner instance is serialized, so the JSON has no wrapper level and can be
            // read back through FromJson.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this.ActualInstance, AbstractOpenAPISchema.SerializerSettings);
        }

        /// <summary>
        /// Converts the JSON string into an instance of RedeemAppleAppStorePurchase422Response
        /// </summary>
        /// <param name="jsonString">JSON string</param>
        /// <returns>An instance of RedeemAppleAppStorePurchase422Response</returns>
        public static RedeemAppleAppStorePurchase422Response FromJson(string jsonString)
        {
            RedeemAppleAppStorePurchase422Response newRedeemAppleAppStorePurchase422Response = null;

            // Null or empty input returns null rather than throwing.
            if (string.IsNullOrEmpty(jsonString))
            {
                return newRedeemAppleAppStorePurchase422Response;
            }

            // Deserialize into one of the schemas.
            // use reflection to check if AdditionalProperties is defined by the schema, which can then be used later to determine
            // how to deserialize
            // we should not set/populate AdditionalProperties if schema does not define it
            int match = 0;
            // Every schema is tried and the matches are counted. The result is accepted only when
            // exactly one schema parsed.
            List<string> matchedSchemas = new List<string>();
            
            // Any exception counts as no match. A JSON literal null deserializes to null, which
            // the constructor turns into an ArgumentException, so it matches neither schema.
            try
            {
                // if typeof(T) not define "AdditionalProperties", no need to use special JsonSerializerSettings to deserialize JSON
                if (typeof(BasicErrorResponse).GetProperty("AdditionalProperties") == null)
                {
                    // The reflection check is on the C# type, not the JSON. A type that declares
                    // AdditionalProperties gets the settings that fill it.
                    newRedeemAppleAppStorePurchase422Response = new RedeemAppleAppStorePurchase422Response(Newtonsoft.Json.JsonConvert.DeserializeObject<BasicErrorResponse>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                }
                else
                {
                    newRedeemAppleAppStorePurchase422Response = new RedeemAppleAppStorePurchase422Response(Newtonsoft.Json.JsonConvert.DeserializeObject<BasicErrorResponse>(jsonString, AbstractOpenAPISchema.AdditionalPropertiesSerializerSettings));
                }
                matchedSchemas.Add("BasicErrorResponse");
                match++;
            }
            catch (Exception)
            {
            }

            // Tried after BasicErrorResponse. Order does not decide the result, because a double
            // match is rejected below.
            try
            {
                // if typeof(T) not define "AdditionalProperties", no need to use special JsonSerializerSettings to deserialize JSON
                if (typeof(ErrorResponsePurchaseAppleappstoreFailed).GetProperty("AdditionalProperties") == null)
                {
                    newRedeemAppleAppStorePurchase422Response = new RedeemAppleAppStorePurchase422Response(Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorResponsePurchaseAppleappstoreFailed>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                }
                else
                {
                    newRedeemAppleAppStorePurchase422Response = new RedeemAppleAppStorePurchase422Response(Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorResponsePurchaseAppleappstoreFailed>(jsonString, AbstractOpenAPISchema.AdditionalPropertiesSerializerSettings));
                }
                matchedSchemas.Add("ErrorResponsePurchaseAppleappstoreFailed");
                match++;
            }
            catch (Exception)
            {
            }

            // For example, JSON that parses as both types gives a match of 2 and throws, listing
            // both schema names. JSON that parses as neither gives 0.
            if (match == 0)
            {
                throw new InvalidDataException("The JSON string `" + jsonString + "` cannot be deserialized into any schema defined.");
            }
            else if (match > 1)
            {
                throw new InvalidDataException("The JSON string `" + jsonString + "` incorrectly matches more than one schema (should be exactly one match): " + string.Join(", ", matchedSchemas));
            }

            // deserialization is considered successful at this point if no exception has been thrown.
            return newRedeemAppleAppStorePurchase422Response;
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // "as" yields null for any other type, and the typed Equals treats null as unequal.
            return this.Equals(input as RedeemAppleAppStorePurchase422Response);
        }

        /// <summary>
        /// Returns true if RedeemAppleAppStorePurchase422Response instances are equal
        /// </summary>
        /// <param name="input">Instance of RedeemAppleAppStorePurchase422Response to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(RedeemAppleAppStorePurchase422Response input)
        {
            if (input == null)
                return false;
            // Equality is the inner instance's own Equals, so two wrappers are equal exactly when
            // their payloads are.
            return this.ActualInstance.Equals(input.ActualInstance);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                // For an inner hash h the result is 41 * 59 + h = 2419 + h, wrapping on overflow.
                // With no instance the hash stays 41.
                int hashCode = 41;
                if (this.ActualInstance != null)
                    hashCode = (hashCode * 59) + this.ActualInstance.GetHashCode();
                return hashCode;
            }
        }

    }

    /// <summary>
    /// Attached through the JsonConverter attribute on RedeemAppleAppStorePurchase422Response.
    /// </summary>
    internal class RedeemAppleAppStorePurchase422ResponseJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // ToJson output is written raw and unchanged in place of the wrapper, so only the
            // inner error object appears.
            writer.WriteRawValue((string)(typeof(RedeemAppleAppStorePurchase422Response).GetMethod("ToJson").Invoke(value, null)));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null yields a null wrapper without calling FromJson.
            if (reader.TokenType == JsonToken.Null)
                return null;
            // JObject.Load needs an object token, so an array or scalar fails before FromJson
            // runs. The object is re-serialized compactly and then tried against both schemas.
            return RedeemAppleAppStorePurchase422Response.FromJson(JObject.Load(reader).ToString(Newtonsoft.Json.Formatting.None));
        }

        /// <summary>
        /// Returning false keeps this converter from being chosen through a converter list.
        /// Newtonsoft.Json still uses it through the class attribute, which does not consult
        /// CanConvert.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return false;
        }
    }

}
