using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// The attribute routes Newtonsoft reading and writing of this type through the converter,
    /// which calls FromJson and ToJson.
    /// </summary>
    [JsonConverter(typeof(SetPlayerCurrencyBalance400ResponseJsonConverter))]
    [DataContract(Name = "setPlayerCurrencyBalance_400_response")]
    [Preserve]
    public class SetPlayerCurrencyBalance400Response : AbstractOpenAPISchema, IEquatable<SetPlayerCurrencyBalance400Response>
    {
        
        /// <summary>
        /// Always one of the two shapes once constructed; the setter enforces that.
        /// </summary>
        private Object _actualInstance;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetPlayerCurrencyBalance400Response" /> class
        /// with the <see cref="BasicErrorResponse" /> class
        /// </summary>
        /// <param name="actualInstance">An instance of BasicErrorResponse.</param>
        [Preserve]

        public SetPlayerCurrencyBalance400Response(BasicErrorResponse actualInstance)
        {
            IsNullable = false;
            SchemaType= "oneOf";
            // Null is refused before the setter runs, since the setter calls GetType on the value.
            this.ActualInstance = actualInstance ?? throw new ArgumentException("Invalid instance found. Must not be null.");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetPlayerCurrencyBalance400Response" /> class
        /// with the <see cref="ValidationErrorResponse" /> class
        /// </summary>
        /// <param name="actualInstance">An instance of ValidationErrorResponse.</param>
        [Preserve]

        public SetPlayerCurrencyBalance400Response(ValidationErrorResponse actualInstance)
        {
            IsNullable = false;
            SchemaType= "oneOf";
            this.ActualInstance = actualInstance ?? throw new ArgumentException("Invalid instance found. Must not be null.");
        }


        public override Object ActualInstance
        {
            get
            {
                return _actualInstance;
            }
            set
            {
            // Exact type match, so subclasses of either shape are rejected.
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
            var sb = new StringBuilder();
            sb.Append("class SetPlayerCurrencyBalance400Response {\n");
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
            // Serializes the held shape alone, with no wrapper, matching what FromJson expects.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this.ActualInstance, AbstractOpenAPISchema.SerializerSettings);
        }

        /// <summary>
        /// Create an instance of SetPlayerCurrencyBalance400Response from a JSON string
        /// </summary>
        /// <param name="jsonString"></param>
        /// <returns></returns>
        public static SetPlayerCurrencyBalance400Response FromJson(string jsonString)
        {
            SetPlayerCurrencyBalance400Response newSetPlayerCurrencyBalance400Response = null;

            // Null or empty input returns null rather than throwing.
            if (string.IsNullOrEmpty(jsonString))
            {
                return newSetPlayerCurrencyBalance400Response;
            }

            // Each shape is attempted regardless of earlier results, so ambiguous input is caught
            // instead of taking the first hit.
            int match = 0;
            List<string> matchedTypes = new List<string>();
            // deserialize BasicErrorResponse
            try
            {
                // if it`s AdditionalProperties is null, try to deserialize it
                if (typeof(BasicErrorResponse).GetProperty("AdditionalProperties") == null)
                {
                    // A JSON null deserializes to null, which the constructor rejects. The catch
                    // then treats this as a non-match.
                    newSetPlayerCurrencyBalance400Response = new SetPlayerCurrencyBalance400Response(JsonConvert.DeserializeObject<BasicErrorResponse>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                }
                else// we have AdditionalProperties - let's avoid to break and ignore it
                {
                    newSetPlayerCurrencyBalance400Response = new SetPlayerCurrencyBalance400Response(JsonConvert.DeserializeObject<BasicErrorResponse>(jsonString, AbstractOpenAPISchema.AdditionalPropertiesSerializerSettings));
                }

                // Reached only when deserializing and constructing both succeeded.
                matchedTypes.Add("BasicErrorResponse");
                match++;
            }
            catch (Exception)
            {
            }
            // deserialize ValidationErrorResponse
            try
            {
                // if it`s AdditionalProperties is null, try to deserialize it
                if (typeof(ValidationErrorResponse).GetProperty("AdditionalProperties") == null)
                {
                    // A success here replaces the earlier result, but two successes end in the
                    // match > 1 error, never in a return.
                    newSetPlayerCurrencyBalance400Response = new SetPlayerCurrencyBalance400Response(JsonConvert.DeserializeObject<ValidationErrorResponse>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                }
                else// we have AdditionalProperties - let's avoid to break and ignore it
                {
                    newSetPlayerCurrencyBalance400Response = new SetPlayerCurrencyBalance400Response(JsonConvert.DeserializeObject<ValidationErrorResponse>(jsonString, AbstractOpenAPISchema.AdditionalPropertiesSerializerSettings));
                }

                matchedTypes.Add("ValidationErrorResponse");
                match++;
            }
            catch (Exception)
            {
            }

            // One match exactly. A body both shapes accept gives match 2, and the message lists
            // "BasicErrorResponse, ValidationErrorResponse".
            if (match == 0)
            {
                throw new InvalidDataException("The JSON string `" + jsonString + "` cannot be deserialized into any schema defined.");
            }
            else if (match > 1)
            {
                throw new InvalidDataException("The JSON string `" + jsonString + "` incorrectly matches more than one schema (should be exactly one match): " + string.Join(", ", matchedTypes));
            }

            return newSetPlayerCurrencyBalance400Response;
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Null and objects of other types compare unequal.
            return this.Equals(input as SetPlayerCurrencyBalance400Response);
        }

        /// <summary>
        /// Returns true if SetPlayerCurrencyBalance400Response instances are equal
        /// </summary>
        /// <param name="input">Instance of SetPlayerCurrencyBalance400Response to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SetPlayerCurrencyBalance400Response input)
        {
            if (input == null)
                return false;

            // Relies on the held shape's Equals.
            return this.ActualInstance.Equals(input.ActualInstance);
        }


        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // For a held instance whose hash is h, this gives 41 * 59 + h = 2419 + h.
            int hashCode = 41;
            if (this.ActualInstance != null)
                hashCode = (hashCode * 59) + this.ActualInstance.GetHashCode();
            return hashCode;
        }

    }

}
