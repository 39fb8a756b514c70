using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Matchmaker
{
    /// <summary>
    /// Represents a ticket that is being actively processed or has completed.
    /// </summary>
    [JsonConverter(typeof(TicketStatusResponseJsonConverter))]
    [DataContract(Name = "TicketStatusResponse")]
    [Preserve]
    public class TicketStatusResponse : AbstractOpenAPISchema, IEquatable<TicketStatusResponse>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TicketStatusResponse" /> class
        /// with the <see cref="MultiplayAssignment" /> class
        /// </summary>
        /// <param name="actualInstance">An instance of MultiplayAssignment.</param>
        [Preserve]
        public TicketStatusResponse(MultiplayAssignment actualInstance)
        {
            // The null check runs before the setter. A null argument therefore fails with
            // ArgumentException instead of reaching value.GetType().
            this.IsNullable = false;
            this.SchemaType = "oneOf";
            this.ActualInstance = actualInstance ??
                throw new ArgumentException("Invalid instance found. Must not be null.");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TicketStatusResponse" /> class
        /// with the <see cref="MatchIdAssignment" /> class
        /// </summary>
        /// <param name="actualInstance">An instance of MatchIdAssignment.</param>
        [Preserve]
        public TicketStatusResponse(MatchIdAssignment actualInstance)
        {
            // Same rule as the other constructor: IsNullable is false and SchemaType is "oneOf".
            this.IsNullable = false;
            this.SchemaType = "oneOf";
            this.ActualInstance = actualInstance ??
                throw new ArgumentException("Invalid instance found. Must not be null.");
        }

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
                // Exact type equality is used, so subclasses of either assignment type are
                // rejected. Only these two types can be held, and the Get methods and ToJson rely
                // on that.
                if (value.GetType() == typeof(MatchIdAssignment))
                {
                    this._actualInstance = value;
                }
                else
                if (value.GetType() == typeof(MultiplayAssignment))
                {
                    this._actualInstance = value;
                }
                else
                {
                    throw new ArgumentException("Invalid instance found. Must be the following types: MatchIdAssignment, MultiplayAssignment");
                }
            }
        }

        /// <summary>
        /// Get the actual instance of `MultiplayAssignment`. If the actual instance is not `MultiplayAssignment`,
        /// an InvalidCastException will be thrown
        /// </summary>
        /// <returns>An instance of MultiplayAssignment</returns>
        public MultiplayAssignment GetMultiplayAssignment()
        {
            // This is a direct cast. If a MatchIdAssignment is held, it throws
            // InvalidCastException rather than returning null.
            return (MultiplayAssignment)this.ActualInstance;
        }

        /// <summary>
        /// Get the actual instance of `MatchIdAssignment`. If the actual instance is not `MatchIdAssignment`,
        /// an InvalidCastException will be thrown
        /// </summary>
        /// <returns>An instance of MatchIdAssignment</returns>
        public MatchIdAssignment GetMatchIdAssignment()
        {
            // This throws InvalidCastException when a MultiplayAssignment is held.
            return (MatchIdAssignment)this.ActualInstance;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class TicketStatusResponse {\n");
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
            // Only the wrapped instance is serialized, with no wrapper object or kind marker.
            // FromJson therefore has to recover the kind by trying both types.
            return JsonConvert.SerializeObject(ActualInstance, AbstractOpenAPISchema.SerializerSettings);
        }

        /// <summary>
        /// Create an instance of TicketStatusResponse from a JSON string
        /// </summary>
        /// <param name="jsonString">JSON string</param>
        /// <returns>An instance of TicketStatusResponse</returns>
        public static TicketStatusResponse FromJson(string jsonString)
        {
            TicketStatusResponse newTicketStatusResponse = default(TicketStatusResponse);

            // Null or empty input returns null rather than throwing, so callers must handle a null
            // result.
            if (string.IsNullOrEmpty(jsonString))
            {
                return newTicketStatusResponse;
            }

            // Both types are always attempted, even after the first succeeds. This is how input
            // that fits both is caught, instead of quietly taking the first.
            int match = 0;
            List<string> matchedTypes = new List<string>();

            // try to deserialize `jsonString` to MatchIdAssignment
            try
            {
                // if there are no any additional properties defined in the schema ("additionalProperties" sets to false by default)
                if (typeof(MatchIdAssignment).GetProperty("AdditionalProperties") == null)
                {
                    // The settings are chosen by whether the model has an AdditionalProperties
                    // property. A deserialize failure, or a null result rejected by the
                    // constructor, is caught below and counts as no match.
                    newTicketStatusResponse = new TicketStatusResponse(JsonConvert.DeserializeObject<MatchIdAssignment>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                }
                else
                {
                    newTicketStatusResponse = new TicketStatusResponse(JsonConvert.DeserializeObject<MatchIdAssignment>(jsonString, AbstractOpenAPISchema.AdditionalPropertiesSerializerSettings));
                }
                matchedTypes.Add("MatchIdAssignment");
                match++;
            }
            catch (Exception)
            {
                // no op
            }

            // try to deserialize `jsonString` to MultiplayAssignment
            try
            {
                // if there are no any additional properties defined in the schema ("additionalProperties" sets to false by default)
                if (typeof(MultiplayAssignment).GetProperty("AdditionalProperties") == null)
                {
                    // If this attempt also succeeds, it overwrites the earlier result. The count
                    // check below then throws, so the overwritten value is never returned.
                    newTicketStatusResponse = new TicketStatusResponse(JsonConvert.DeserializeObject<MultiplayAssignment>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                }
                else
                {
                    newTicketStatusResponse = new TicketStatusResponse(JsonConvert.DeserializeObject<MultiplayAssignment>(jsonString, AbstractOpenAPISchema.AdditionalPropertiesSerializerSettings));
                }
                matchedTypes.Add("MultiplayAssignment");
                match++;
            }
            catch (Exception)
            {
                // no op
            }

            // Exactly one match is required. A count of 1 returns the result. A count of 0 means
            // neither type accepted the input, and 2 means it is ambiguous; both throw
            // InvalidDataException.
            if (match == 0)
            {
                throw new InvalidDataException("The JSON string `" + jsonString + "` cannot be deserialized into any schema defined.");
            }
            else if (match > 1)
            {
                throw new InvalidDataException("The JSON string `" + jsonString + "` incorrectly matches more than one schema (should be exactly one match): " + matchedTypes);
            }

            return newTicketStatusResponse;
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as TicketStatusResponse);
        }

        /// <summary>
        /// Returns true if TicketStatusResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of TicketStatusResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(TicketStatusResponse input)
        {
            if (input == null)
                return false;

            // Equality is delegated to the wrapped instance's Equals, so it follows whatever the
            // assignment types define.
            return this.ActualInstance.Equals(input.ActualInstance);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The constants 41 and 59 only mix in the wrapped instance's hash. Equal objects give
            // equal codes as long as the assignment types keep Equals and GetHashCode consistent.
            int hashCode = 41;
            if (this.ActualInstance != null)
                hashCode = hashCode * 59 + this.ActualInstance.GetHashCode();
            return hashCode;
        }

    }

    internal class TicketStatusResponseJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // ToJson's text is written raw, so the output is the wrapped assignment's JSON with no
            // enclosing object.
            writer.WriteRawValue((string)typeof(TicketStatusResponse).GetMethod("ToJson").Invoke(value, null));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null yields a null result. Any other token is loaded as a JObject and handed
            // to FromJson as compact text. JObject.Load throws if the token is not an object.
            if (reader.TokenType != JsonToken.Null)
            return TicketStatusResponse.FromJson(JObject.Load(reader).ToString(Formatting.None));
            else return null;
        }

        public override bool CanConvert(Type objectType)
        {
            // Returning false keeps this converter from claiming other types if it is added to a
            // converter list. It still applies to TicketStatusResponse, because Newtonsoft uses a
            // converter attached by attribute without calling CanConvert.
            return false;
        }
    }
}
