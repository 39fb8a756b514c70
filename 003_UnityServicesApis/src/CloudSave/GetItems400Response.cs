using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.IO;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{
    /// <summary>
    /// GetItems400Response
    /// </summary>
    [JsonConverter(typeof(GetItems400ResponseJsonConverter))]
    [DataContract(Name = "getItems_400_response")]
    [Preserve]
    public class GetItems400Response : AbstractOpenAPISchema, IEquatable<GetItems400Response>
    {
        /// <summary>
        /// Holds exactly one of BasicErrorResponse or ValidationErrorResponse. Every write goes
        /// through the ActualInstance setter, which enforces that.
        /// </summary>
        private Object _actualInstance;

        /// <summary>
        /// Initializes a new instance of the <see cref="GetItems400Response" /> class
        /// with the <see cref="BasicErrorResponse" /> class
        /// </summary>
        /// <param name="actualInstance">An instance of BasicErrorResponse.</param>
        [Preserve]
        public GetItems400Response(BasicErrorResponse actualInstance)
        {
            // The ?? throw runs before the setter, so a null argument raises ArgumentException
            // here and never reaches the setter's GetType call.
            IsNullable = false;
            SchemaType= "oneOf";
            ActualInstance = actualInstance ??
                throw new ArgumentException("Invalid instance found. Must not be null.");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetItems400Response" /> class
        /// with the <see cref="ValidationErrorResponse" /> class
        /// </summary>
        /// <param name="actualInstance">An instance of ValidationErrorResponse.</param>
        [Preserve]
        public GetItems400Response(ValidationErrorResponse actualInstance)
        {
            // Same null handling as the BasicErrorResponse constructor. A null argument throws
            // ArgumentException before the setter runs.
            IsNullable = false;
            SchemaType= "oneOf";
            ActualInstance = actualInstance ??
                throw new ArgumentException("Invalid instance found. Must not be null.");
        }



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
                // The check compares exact runtime types, so an instance of a subclass of either
                // error type is rejected with ArgumentException.
                if (value.GetType() == typeof(BasicErrorResponse))
                {
                    this._actualInstance = value;
                }
                else if (value.GetType() == typeof(ValidationErrorResponse))
                {
                    this._actualInstance = value;
                }
                else
                {
                    throw new ArgumentException("Invalid instance found. Must be the following types: BasicErrorResponse, ValidationErrorResponse");
                }
            }
        }

        /// <summary>
        /// Get the actual instance of `BasicErrorResponse`. If the actual instance is not `BasicErrorResponse`,
        /// the InvalidCastException will be thrown
        /// </summary>
        /// <returns>An instance of BasicErrorResponse</returns>
        public BasicErrorResponse GetBasicErrorResponse()
        {
            // This is a plain cast. If the held value is a ValidationErrorResponse, it throws
            // InvalidCastException, so check the type of ActualInstance first.
            return (BasicErrorResponse)this.ActualInstance;
        }

        /// <summary>
        /// Get the actual instance of `ValidationErrorResponse`. If the actual instance is not `ValidationErrorResponse`,
        /// the InvalidCastException will be thrown
        /// </summary>
        /// <returns>An instance of ValidationErrorResponse</returns>
        public ValidationErrorResponse GetValidationErrorResponse()
        {
            // This throws InvalidCastException when a BasicErrorResponse is held.
            return (ValidationErrorResponse)this.ActualInstance;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class GetItems400Response {\n");
            sb.Append("  ActualInstance: ").Append(this.ActualInstance).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        public override string ToJson()
        {
            // Only the inner instance is serialized, so the JSON carries no wrapper or marker
            // saying which of the two shapes it is.
            return JsonConvert.SerializeObject(this.ActualInstance, SerializerSettings);
        }

        /// <summary>
        /// Create an instance of GetItems400Response from a JSON string
        /// </summary>
        public static GetItems400Response FromJson(string jsonString)
        {
            GetItems400Response newGetItems400Response = null;

            // Null or empty input returns null rather than throwing. Callers must handle a null
            // result.
            if (string.IsNullOrEmpty(jsonString))
            {
                return newGetItems400Response;
            }

            // Both shapes are always tried, even after the first succeeds. The result is valid
            // only when exactly one of them matches.
            int match = 0;
            List<string> matchedSchemas = new List<string>();
            // deserialize BasicErrorResponse
            try
            {
                // A reflection check picks the serializer settings. Types with an
                // AdditionalProperties property use AdditionalPropertiesSerializerSettings, and
                // all others use SerializerSettings.
                if(typeof(BasicErrorResponse).GetProperty("AdditionalProperties") == null)
                {
                    newGetItems400Response = new GetItems400Response(JsonConvert.DeserializeObject<BasicErrorResponse>(jsonString, SerializerSettings));
                }
                else
                {
                    newGetItems400Response = new GetItems400Response(JsonConvert.DeserializeObject<BasicErrorResponse>(jsonString, AdditionalPropertiesSerializerSettings));
                }
                // The match is counted only if both deserialization and the constructor succeed.
                // Any exception from either is swallowed and simply means no match.
                matchedSchemas.Add("BasicErrorResponse");
                match++;
            }
            catch (Exception exception)
            {
            }
            // deserialize ValidationErrorResponse
            try
            {
                if(typeof(ValidationErrorResponse).GetProperty("AdditionalProperties") == null)
                {
                    newGetItems400Response = new GetItems400Response(JsonConvert.DeserializeObject<ValidationErrorResponse>(jsonString, SerializerSettings));
                }
                else
                {
                    newGetItems400Response = new GetItems400Response(JsonConvert.DeserializeObject<ValidationErrorResponse>(jsonString, AdditionalPropertiesSerializerSettings));
                }
                matchedSchemas.Add("ValidationErrorResponse");
                match++;
            }
            catch (Exception exception)
            {
            }

            // Zero matches and two matches both throw InvalidDataException. The full input JSON is
            // included in the message.
            if (match == 0)
            {
                throw new InvalidDataException("The JSON string `" + jsonString + "` cannot be deserialized into any schema defined.");
            }
            else if (match > 1)
            {
                throw new InvalidDataException("The JSON string `" + jsonString + "` incorrectly matches more than one schema (should be exactly one match): " + string.Join(", ", matchedSchemas));
            }
            // With exactly one match, this is the instance built for that shape, because failed
            // attempts never assign the variable.
            return newGetItems400Response;
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as GetItems400Response);
        }

        /// <summary>
        /// Returns true if GetItems400Response instances are equal
        /// </summary>
        /// <param name="input">Instance of GetItems400Response to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(GetItems400Response input)
        {
            if (input == null)
                return false;

            // Equality is delegated to the inner instance's own Equals. Two wrappers holding
            // different shapes are therefore compared by that type's rules.
            return this.ActualInstance.Equals(input.ActualInstance);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The seed and multiplier give 41 * 59 + inner hash, for example 2419 + h. Overflow
            // wraps in the default unchecked context.
            int hashCode = 41;
            if (this.ActualInstance != null)
                hashCode = hashCode * 59 + this.ActualInstance.GetHashCode();
            return hashCode;
        }



    }

    /// <summary>
    /// A Json converter for type GetItems400Response
    /// </summary>
    internal class GetItems400ResponseJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // ToJson is called through reflection and its string is written raw, so the output is
            // the inner error object with no wrapper.
            writer.WriteRawValue((string)(typeof(GetItems400Response).GetMethod("ToJson").Invoke(value, null)));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null token yields null. Any other token is loaded as a JObject, so arrays or
            // scalars fail here before FromJson sees them.
            if (reader.TokenType != JsonToken.Null)
                return GetItems400Response.FromJson(JObject.Load(reader).ToString(Formatting.None));
            return null;
        }

        public override bool CanConvert(Type objectType)
        {
            // Returning false means this converter is used only through the JsonConverter
            // attribute on GetItems400Response. It is never picked up from a serializer's
            // converter list.
            return false;
        }
    }

}
