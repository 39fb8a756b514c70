using System.Linq;
using System.IO;
using System.Text;
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// Converts GetLeaderboardScores400Response to and from the JSON annotated object that it represents
    /// </summary>
    internal class GetLeaderboardScores400ResponseJsonConverter : JsonConverter
    {
        /// <summary>
        /// To write the JSON string
        /// </summary>
        /// <param name="writer">JSON writer</param>
        /// <param name="value">Object to be converted into a JSON string</param>
        /// <param name="serializer">JSON Serializer</param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The wrapped error's JSON is written raw, so the output has the same top-level fields
            // as the error object alone. ToJson is looked up by name through reflection, so
            // renaming it breaks writing.
            writer.WriteRawValue((string)(typeof(GetLeaderboardScores400Response).GetMethod("ToJson").Invoke(value, null)));
        }

        /// <summary>
        /// To convert JSON string to an object
        /// </summary>
        /// <param name="reader">JSON reader</param>
        /// <param name="objectType">Object type</param>
        /// <param name="existingValue">Existing value of object being read</param>
        /// <param name="serializer">JSON Serializer</param>
        /// <returns></returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null yields a null wrapper and never reaches FromJson.
            if (reader.TokenType == JsonToken.Null)
                return null;

            // Get the json object
            Newtonsoft.Json.Linq.JObject jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);
            // The object is re-serialized in compact form so that FromJson can try every schema
            // against the same text. Any error message therefore quotes this compact form.
            string jsonString = jsonObject.ToString(Formatting.None);

            // Input that is not null still goes through schema matching. For example, an empty
            // object fails the BasicErrorResponse attempt because its constructor receives a null
            // type.
            return GetLeaderboardScores400Response.FromJson(jsonString);
        }
        /// <summary>
        /// Check if the object can be converted
        /// </summary>
        /// <param name="objectType">Object type</param>
        public override bool CanConvert(Type objectType)
        {
            // Returning false means this converter is never chosen from a serializer's converter
            // list. It runs only through the JsonConverter attribute on the class, which
            // Newtonsoft applies without calling CanConvert.
            return false;
        }
    }

    /// <summary>
    /// Bad request. Causes include incorrect parameters or data in the request.
    /// </summary>
    [JsonConverter(typeof(GetLeaderboardScores400ResponseJsonConverter))]
    [DataContract(Name = "getLeaderboardScores_400_response")]
    [Preserve]
    public class GetLeaderboardScores400Response : AbstractOpenAPISchema, IEquatable<GetLeaderboardScores400Response>
    {
        /// <summary>
        /// Holds either a BasicErrorResponse or a ValidationErrorResponse, and is set only through
        /// the ActualInstance setter.
        /// </summary>
        private Object _actualInstance;

        /// <summary>
        /// Initializes a new instance of the <see cref="GetLeaderboardScores400Response" /> class
        /// with the <see cref="BasicErrorResponse" /> class
        /// </summary>
        /// <param name="actualInstance">An instance of BasicErrorResponse.</param>
        [Preserve]
        public GetLeaderboardScores400Response(BasicErrorResponse actualInstance)
        {
            IsNullable = false;
            // "oneOf" means exactly one of the listed types is held at a time.
            SchemaType = "oneOf";
            // Null is rejected here, before the setter runs, because the setter calls GetType on
            // the value and would otherwise fail with a NullReferenceException instead of this
            // ArgumentException.
            this.ActualInstance = actualInstance ??
                throw new ArgumentException("Invalid instance found. Must not be null.");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetLeaderboardScores400Response" /> class
        /// with the <see cref="ValidationErrorResponse" /> class
        /// </summary>
        /// <param name="actualInstance">An instance of ValidationErrorResponse.</param>
        [Preserve]
        public GetLeaderboardScores400Response(ValidationErrorResponse actualInstance)
        {
            IsNullable = false;
            SchemaType = "oneOf";
            // Same null guard as the BasicErrorResponse constructor, for the same reason.
            this.ActualInstance = actualInstance ??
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
                // The type comparison is exact, so an instance of a subclass of either type is
                // rejected.
                if (value.GetType() == typeof(BasicErrorResponse))
                {
                    this._actualInstance = value;
                }
                else if (value.GetType() == typeof(ValidationErrorResponse))
                {
                    this._actualInstance = value;
                }

                else
                    throw new ArgumentException("Invalid instance found. Must be the following types: BasicErrorResponse, ValidationErrorResponse");
            }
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
        /// Get the actual instance of `ValidationErrorResponse`. If the actual instance is not `ValidationErrorResponse`,
        /// the InvalidCastException will be thrown
        /// </summary>
        /// <returns>An instance of ValidationErrorResponse</returns>
        public ValidationErrorResponse GetValidationErrorResponse()
        {
            return (ValidationErrorResponse)this.ActualInstance;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // The held instance is appended through its own ToString. BasicErrorResponse does not
            // override ToString, so for that type only its type name appears.
            StringBuilder sb = new StringBuilder();
            sb.Append("class GetLeaderboardScores400Response {\n");
            sb.Append("  ActualInstance: ").Append(ActualInstance).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public override string ToJson()
        {
            // Serializes the held instance rather than the wrapper, so the wrapper adds no
            // envelope to the output.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this.ActualInstance, SerializerSettings);
        }

        /// <summary>
        /// Create an instance of GetLeaderboardScores400Response from a JSON string
        /// </summary>
        /// <param name="jsonString">JSON string</param>
        /// <returns>An instance of GetLeaderboardScores400Response</returns>
        public static GetLeaderboardScores400Response FromJson(string jsonString)
        {
            GetLeaderboardScores400Response newGetLeaderboardScores400Response = null;

            // Null or empty input returns null instead of throwing. A whitespace-only string is
            // not caught here and goes on to schema matching.
            if (string.IsNullOrEmpty(jsonString))
                return newGetLeaderboardScores400Response;

            // Counts the schemas that parse successfully; any result other than exactly one is
            // rejected below.
            int match = 0;
            List<string> matchedSchemas = new List<string>();

            // deserialize to BasicErrorResponse
            try
            {
                // we only want to add the changed options, so we need to check here to avoid overidding user options that have been set outside of this module.
                if (typeof(BasicErrorResponse).GetProperty("AdditionalProperties") == null)
                {
                    // The deserializer passes JSON values into the model's only public constructor
                    // by parameter name, so a missing required field throws there. The catch then
                    // leaves this schema unmatched.
                    newGetLeaderboardScores400Response = new GetLeaderboardScores400Response(Newtonsoft.Json.JsonConvert.DeserializeObject<BasicErrorResponse>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                }
                else
                {
                    // The settings are chosen by whether the model declares AdditionalProperties.
                    // BasicErrorResponse declares none, so it always takes the first branch.
                    newGetLeaderboardScores400Response = new GetLeaderboardScores400Response(Newtonsoft.Json.JsonConvert.DeserializeObject<BasicErrorResponse>(jsonString, AbstractOpenAPISchema.AdditionalPropertiesSerializerSettings));
                }
                // Reached only when both parsing and the wrapper constructor succeed.
                matchedSchemas.Add("BasicErrorResponse");
                match++;
            }
            catch (Exception)
            {
            }

            // deserialize to ValidationErrorResponse
            try
            {
                // we only want to add the changed options, so we need to check here to avoid overidding user options that have been set outside of this module.
                if (typeof(ValidationErrorResponse).GetProperty("AdditionalProperties") == null)
                {
                    // This attempt runs even after a BasicErrorResponse match, so JSON that fits
                    // both types is rejected below instead of silently keeping the first match.
                    newGetLeaderboardScores400Response = new GetLeaderboardScores400Response(Newtonsoft.Json.JsonConvert.DeserializeObject<ValidationErrorResponse>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                }
                else
                {
                    newGetLeaderboardScores400Response = new GetLeaderboardScores400Response(Newtonsoft.Json.JsonConvert.DeserializeObject<ValidationErrorResponse>(jsonString, AbstractOpenAPISchema.AdditionalPropertiesSerializerSettings));
                }
                matchedSchemas.Add("ValidationErrorResponse");
                match++;
            }
            catch (Exception)
            {
            }

            // No schema matched, so an InvalidDataException is thrown that quotes the full JSON
            // text.
            if (match == 0)
            {
                throw new InvalidDataException("The JSON string `" + jsonString + "` cannot be deserialized into any schema defined.");
            }
            else if (match > 1)
            {
                // Both schemas matched. The message lists them, for example "BasicErrorResponse,
                // ValidationErrorResponse".
                throw new InvalidDataException("The JSON string `" + jsonString + "` incorrectly matches more than one schema (should be exactly one match): " + string.Join(", ", matchedSchemas));
            }

            // Exactly one schema matched, and the variable holds that match.
            return newGetLeaderboardScores400Response;
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // The as-cast yields null for any other type, which the typed overload treats as not
            // equal.
            return this.Equals(input as GetLeaderboardScores400Response);
        }

        /// <summary>
        /// Returns true if GetLeaderboardScores400Response instances are equal
        /// </summary>
        /// <param name="input">Instance of GetLeaderboardScores400Response to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(GetLeaderboardScores400Response input)
        {
            if (input == null)
                return false;

            // Equality is delegated to the held instance. BasicErrorResponse does not override
            // Equals, so wrappers around two separate but identical BasicErrorResponse objects
            // compare unequal.
            return this.ActualInstance.Equals(input.ActualInstance);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Seed 41 and multiplier 59: with a held instance whose hash is h, the result is 41 *
            // 59 + h = 2419 + h, and with no instance it is 41. Overflow wraps in the default
            // unchecked context.
            int hashCode = 41;
            // ActualInstance (Object) hash code
            if (this.ActualInstance != null)
                hashCode = (hashCode * 59) + this.ActualInstance.GetHashCode();
            return hashCode;
        }
    }

}
