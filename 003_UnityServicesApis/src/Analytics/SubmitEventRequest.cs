using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using UnityEngine;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Analytics {
    /// <summary>
    /// A batch of events, sent to the server.
    /// </summary>
    [Preserve]
    [JsonConverter(typeof(SubmitEventRequestJsonConverter))]
    [DataContract(Name = "submitEvent_request")]
    public class SubmitEventRequest : AbstractOpenAPISchema, IEquatable<SubmitEventRequest>
    {
        /// <summary>
        /// Represents the type of object
        /// </summary>
        private object _actualInstance;

        /// <summary>
        /// An instance of EventRequest
        /// </summary>
        [Preserve]
        public SubmitEventRequest(EventRequest actualInstance)
        {
            // Holds exactly one of EventRequest or EventListRequest. Serializing the wrapper
            // writes the inner object directly, with no enclosing property.
            this.IsNullable = false;
            this.SchemaType= "oneOf";
            // The null check has to happen here, because the setter calls GetType on the value and
            // cannot handle null.
            this.ActualInstance = actualInstance ?? throw new ArgumentException("Invalid instance found. Must not be null.");
        }

        /// <summary>
        /// An instance of EventListRequest
        /// </summary>
        [Preserve]
        public SubmitEventRequest(EventListRequest actualInstance)
        {
            this.IsNullable = false;
            this.SchemaType= "oneOf";
            this.ActualInstance = actualInstance ?? throw new ArgumentException("Invalid instance found. Must not be null.");
        }

        /// <summary>
        /// Gets or Sets ActualInstance
        /// </summary>
        public override object ActualInstance
        {
            get
            {
                return _actualInstance;
            }
            set
            {
                // Exact type comparison: a subclass of either model is rejected, not accepted.
                if (value.GetType() == typeof(EventListRequest))
                {
                    this._actualInstance = value;
                }
                else if (value.GetType() == typeof(EventRequest))
                {
                    this._actualInstance = value;
                }
                else
                {
                    throw new ArgumentException("Invalid instance found. Must be the following types: EventListRequest, EventRequest");
                }
            }
        }

        /// <summary>
        /// Get the actual instance of `EventRequest`. If the actual instance is not `EventRequest`,
        /// an InvalidCastException will be thrown
        /// </summary>
        /// <returns>An instance of EventRequest</returns>
        public EventRequest GetEventRequest()
        {
            // Throws InvalidCastException when the wrapper holds an EventListRequest; check the
            // type of ActualInstance first. The same applies to the getter below.
            return (EventRequest)this.ActualInstance;
        }
        /// <summary>
        /// Get the actual instance of `EventListRequest`. If the actual instance is not `EventListRequest`,
        /// an InvalidCastException will be thrown
        /// </summary>
        /// <returns>An instance of EventListRequest</returns>
        public EventListRequest GetEventListRequest()
        {
            return (EventListRequest)this.ActualInstance;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class SubmitEventRequest {\n");
            // Prints only the inner type name, since neither EventRequest nor EventListRequest
            // overrides ToString.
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
            // Serializes the inner object rather than this wrapper, so the result is a plain event
            // or event list.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this.ActualInstance, AbstractOpenAPISchema.SerializerSettings);
        }

        /// <summary>
        /// Converts the JSON string into an instance of SubmitEventRequest
        /// </summary>
        /// <param name="jsonString">JSON string</param>
        /// <returns>An instance of SubmitEventRequest</returns>
        public static SubmitEventRequest FromJson(string jsonString)
        {
            // Null or empty input returns null instead of throwing.
            SubmitEventRequest newSubmitEventRequest = null;
            if (string.IsNullOrEmpty(jsonString))
            {
                return newSubmitEventRequest;
            }
            // Every candidate type is tried and each success is counted. Exactly one must succeed:
            // input that fits both is an error, not first-wins.
            int match = 0;
            List<string> matchedTypes = new List<string>();

            // deserialize EventListRequest
            try
            {
                // validation for additional properties
                if (typeof(EventListRequest).GetProperty("AdditionalProperties") == null)
                {
                    // Neither model declares an AdditionalProperties property, so this plain
                    // SerializerSettings branch is the one taken for both types.
                    newSubmitEventRequest = new SubmitEventRequest(JsonConvert.DeserializeObject<EventListRequest>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                }
                else
                {
                    newSubmitEventRequest = new SubmitEventRequest(JsonConvert.DeserializeObject<EventListRequest>(jsonString, AbstractOpenAPISchema.AdditionalPropertiesSerializerSettings));
                }
                // Counted only when both the deserialization and the wrapping succeed; any
                // exception counts as no match and is swallowed.
                matchedTypes.Add("EventListRequest");
                match++;
            }
            catch (Exception)
            {
            }

            // deserialize EventRequest
            try
            {
                // validation for additional properties
                if (typeof(EventRequest).GetProperty("AdditionalProperties") == null)
                {
                    newSubmitEventRequest = new SubmitEventRequest(JsonConvert.DeserializeObject<EventRequest>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                }
                else
                {
                    newSubmitEventRequest = new SubmitEventRequest(JsonConvert.DeserializeObject<EventRequest>(jsonString, AbstractOpenAPISchema.AdditionalPropertiesSerializerSettings));
                }
                matchedTypes.Add("EventRequest");
                match++;
            }
            catch (Exception)
            {
            }

            // Both error messages embed the full input JSON.
            if (match == 0)
            {
                throw new System.IO.InvalidDataException("The JSON string `" + jsonString + "` cannot be deserialized into any schema defined.");
            }
            else if (match > 1)
            {
                // For example, input accepted by both attempts reports "EventListRequest,
                // EventRequest", and the parsed result is discarded.
                throw new System.IO.InvalidDataException("The JSON string `" + jsonString + "` incorrectly matches more than one schema (should be exactly one match): " + string.Join(", ", matchedTypes));
            }

            // deserialization is considered successful at this point if no exception has been thrown.
            return newSubmitEventRequest;
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as SubmitEventRequest);
        }

        /// <summary>
        /// Returns true if SubmitEventRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of SubmitEventRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SubmitEventRequest input)
        {
            if (input == null)
                return false;

            // Delegates to the inner object's Equals. Neither model overrides it, so two wrappers
            // compare equal only when they hold the same instance.
            return this.ActualInstance.Equals(input.ActualInstance);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            // Seed 41, multiplier 59. An empty wrapper hashes to 41, otherwise the result is 2419
            // plus the inner hash, wrapping on overflow.
            int hashCode = 41;
            if (this.ActualInstance != null) {
                hashCode = (hashCode * 59) + this.ActualInstance.GetHashCode();
            }
            return hashCode;
        }

    }

    /// <summary>
    /// Custom JSON converter for SubmitEventRequest
    /// </summary>
    internal class SubmitEventRequestJsonConverter : JsonConverter
    {
        /// <summary>
        /// To write the JSON string
        /// </summary>
        /// <param name="writer">JSON writer</param>
        /// <param name="value">Object to be converted into a JSON string</param>
        /// <param name="serializer">JSON Serializer</param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Writes the ToJson output raw, so the inner object's JSON appears verbatim. value
            // must be a SubmitEventRequest for the reflected Invoke to work.
            writer.WriteRawValue((string)(typeof(SubmitEventRequest).GetMethod("ToJson").Invoke(value, null)));
        }

        /// <summary>
        /// To convert a JSON string into an object
        /// </summary>
        /// <param name="reader">JSON reader</param>
        /// <param name="objectType">Object type</param>
        /// <param name="existingValue">Existing value</param>
        /// <param name="serializer">JSON Serializer</param>
        /// <returns>The object converted from the JSON string</returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // JSON null maps to a null wrapper without reaching FromJson.
            if (reader.TokenType == JsonToken.Null)
                return null;
            // JObject.Load needs an object token, so an array or primitive throws here. The object
            // is reduced to a compact string so that FromJson's matching rules apply.
            return SubmitEventRequest.FromJson(JObject.Load(reader).ToString(Formatting.None));
        }

        /// <summary>
        /// Determines if converter can convert the specified object type
        /// </summary>
        /// <param name="objectType">Object type</param>
        /// <returns>Always false</returns>
        public override bool CanConvert(Type objectType)
        {
            // Returning false keeps this converter from being picked up through a serializer's
            // converter list. It applies only through the JsonConverter attribute on
            // SubmitEventRequest.
            return false;
        }
    }
}
