using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Reflection;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{
    /// <summary>
    /// Oneof variable
    /// </summary>
    [JsonConverter(typeof(SetItemBatch400ResponseJsonConverter))]
    [DataContract(Name = "setItemBatch_400_response")]
    [Preserve]
    public class SetItemBatch400Response : AbstractOpenAPISchema, IEquatable<SetItemBatch400Response>
    {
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
                if (value.GetType() == typeof(BasicErrorResponse))
                {
                    this._actualInstance = value;
                }
                else if (value.GetType() == typeof(BatchBasicErrorResponse))
                {
                    this._actualInstance = value;
                }
                else if (value.GetType() == typeof(BatchValidationErrorResponse))
                {
                    this._actualInstance = value;
                }
                else if (value.GetType() == typeof(ValidationErrorResponse))
                {
                    this._actualInstance = value;
                }
                else
                {
                    throw new ArgumentException("Invalid instance found. Must be the following types: BasicErrorResponse, BatchBasicErrorResponse, BatchValidationErrorResponse, ValidationErrorResponse");
                }
            }
        } 
        /// <summary>
        /// Initializes a new instance of the <see cref="SetItemBatch400Response" /> class
        /// with the <see cref="BasicErrorResponse" /> class
        /// </summary>
        /// <param name="actualInstance">An instance of BasicErrorResponse.</param>
        [Preserve]
        public SetItemBatch400Response(BasicErrorResponse actualInstance)
        {
            this.IsNullable = false;
            this.SchemaType= "oneOf";
            this.ActualInstance = actualInstance ?? throw new ArgumentException("Invalid instance found. Must not be null.");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetItemBatch400Response" /> class
        /// with the <see cref="BatchValidationErrorResponse" /> class
        /// </summary>
        /// <param name="actualInstance">An instance of BatchValidationErrorResponse.</param>
        [Preserve]
        public SetItemBatch400Response(BatchValidationErrorResponse actualInstance)
        {
            this.IsNullable = false;
            this.SchemaType= "oneOf";
            this.ActualInstance = actualInstance ?? throw new ArgumentException("Invalid instance found. Must not be null.");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetItemBatch400Response" /> class
        /// with the <see cref="ValidationErrorResponse" /> class
        /// </summary>
        /// <param name="actualInstance">An instance of ValidationErrorResponse.</param>
        [Preserve]
        public SetItemBatch400Response(ValidationErrorResponse actualInstance)
        {
            this.IsNullable = false;
            this.SchemaType= "oneOf";
            this.ActualInstance = actualInstance ?? throw new ArgumentException("Invalid instance found. Must not be null.");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetItemBatch400Response" /> class
        /// with the <see cref="BatchBasicErrorResponse" /> class
        /// </summary>
        /// <param name="actualInstance">An instance of BatchBasicErrorResponse.</param>
        [Preserve]
        public SetItemBatch400Response(BatchBasicErrorResponse actualInstance)
        {
            this.IsNullable = false;
            this.SchemaType= "oneOf";
            this.ActualInstance = actualInstance ?? throw new ArgumentException("Invalid instance found. Must not be null.");
        }

        private Object _actualInstance;

        /// <summary>
        /// Returns the actual instance of BasicErrorResponse
        /// </summary>
        /// <returns>Instance of BasicErrorResponse</returns>
        public BasicErrorResponse GetBasicErrorResponse()
        {
            return (BasicErrorResponse)this.ActualInstance;
        }

        /// <summary>
        /// Returns the actual instance of BatchValidationErrorResponse
        /// </summary>
        /// <returns>Instance of BatchValidationErrorResponse</returns>
        public BatchValidationErrorResponse GetBatchValidationErrorResponse()
        {
            return (BatchValidationErrorResponse)this.ActualInstance;
        }

        /// <summary>
        /// Returns the actual instance of ValidationErrorResponse
        /// </summary>
        /// <returns>Instance of ValidationErrorResponse</returns>
        public ValidationErrorResponse GetValidationErrorResponse()
        {
            return (ValidationErrorResponse)this.ActualInstance;
        }

        /// <summary>
        /// Returns the actual instance of BatchBasicErrorResponse
        /// </summary>
        /// <returns>Instance of BatchBasicErrorResponse</returns>
        public BatchBasicErrorResponse GetBatchBasicErrorResponse()
        {
            return (BatchBasicErrorResponse)this.ActualInstance;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class SetItemBatch400Response {\n");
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
            return Newtonsoft.Json.JsonConvert.SerializeObject(this.ActualInstance, AbstractOpenAPISchema.SerializerSettings);
        }

        /// <summary>
        /// Create an instance of SetItemBatch400Response from a JSON string
        /// </summary>
        /// <param name="jsonString">JSON string</param>
        /// <returns>An instance of SetItemBatch400Response</returns>
        public static SetItemBatch400Response FromJson(string jsonString)
        {
            // to throw Exception if the JSON string does not match any of the schema in the oneOf
            int match = 0;

            List<string> matchedSchemas = new List<string>();

            SetItemBatch400Response newSetItemBatch400Response = null;

            if (String.IsNullOrEmpty(jsonString)) {
                return newSetItemBatch400Response;
            }

            // deserialize BasicErrorResponse
            try
            {
                // if the return type is strictly defined in the API spec, AdditionalProperties will not be an attribute of the schema
                if(typeof(BasicErrorResponse).GetProperty("AdditionalProperties") == null)
                {
                    newSetItemBatch400Response = new SetItemBatch400Response(JsonConvert.DeserializeObject<BasicErrorResponse>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                }
                else
                {
                    newSetItemBatch400Response = new SetItemBatch400Response(JsonConvert.DeserializeObject<BasicErrorResponse>(jsonString, AbstractOpenAPISchema.AdditionalPropertiesSerializerSettings));
                }
                matchedSchemas.Add("BasicErrorResponse"); // to keep track of the number of schemas matched
                match++;
            }
            catch (Exception exception)
            {
                // deserialization failed, continue
            }

            // deserialize BatchBasicErrorResponse
            try
            {
                // if the return type is strictly defined in the API spec, AdditionalProperties will not be an attribute of the schema
                if(typeof(BatchBasicErrorResponse).GetProperty("AdditionalProperties") == null)
                {
                    newSetItemBatch400Response = new SetItemBatch400Response(JsonConvert.DeserializeObject<BatchBasicErrorResponse>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                }
                else
                {
                    newSetItemBatch400Response = new SetItemBatch400Response(JsonConvert.DeserializeObject<BatchBasicErrorResponse>(jsonString, AbstractOpenAPISchema.AdditionalPropertiesSerializerSettings));
                }
                matchedSchemas.Add("BatchBasicErrorResponse"); // to keep track of the number of schemas matched
                match++;
            }
            catch (Exception exception)
            {
                // deserialization failed, continue
            }

            // deserialize BatchValidationErrorResponse
            try
            {
                // if the return type is strictly defined in the API spec, AdditionalProperties will not be an attribute of the schema
                if(typeof(BatchValidationErrorResponse).GetProperty("AdditionalProperties") == null)
                {
                    newSetItemBatch400Response = new SetItemBatch400Response(JsonConvert.DeserializeObject<BatchValidationErrorResponse>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                }
                else
                {
                    newSetItemBatch400Response = new SetItemBatch400Response(JsonConvert.DeserializeObject<BatchValidationErrorResponse>(jsonString, AbstractOpenAPISchema.AdditionalPropertiesSerializerSettings));
                }
                matchedSchemas.Add("BatchValidationErrorResponse"); // to keep track of the number of schemas matched
                match++;
            }
            catch (Exception exception)
            {
                // deserialization failed, continue
            }

            // deserialize ValidationErrorResponse
            try
            {
                // if the return type is strictly defined in the API spec, AdditionalProperties will not be an attribute of the schema
                if(typeof(ValidationErrorResponse).GetProperty("AdditionalProperties") == null)
                {
                    newSetItemBatch400Response = new SetItemBatch400Response(JsonConvert.DeserializeObject<ValidationErrorResponse>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                }
                else
                {
                    newSetItemBatch400Response = new SetItemBatch400Response(JsonConvert.DeserializeObject<ValidationErrorResponse>(jsonString, AbstractOpenAPISchema.AdditionalPropertiesSerializerSettings));
                }
                matchedSchemas.Add("ValidationErrorResponse"); // to keep track of the number of schemas matched
                match++;
            }
            catch (Exception exception)
            {
                // deserialization failed, continue
            }

            if (match == 0)
            {
                throw new InvalidDataException("The JSON string `" + jsonString + "` cannot be deserialized into any schema defined.");
            }
            else if (match > 1)
            {
                throw new InvalidDataException("The JSON string `" + jsonString + "` incorrectly matches more than one schema (should be exactly one match): " + String.Join(", ", matchedSchemas));
            }
        
            return newSetItemBatch400Response;
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as SetItemBatch400Response);
        }

        /// <summary>
        /// Returns true if SetItemBatch400Response instances are equal
        /// </summary>
        /// <param name="input">Instance of SetItemBatch400Response to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SetItemBatch400Response input)
        {
            if (input == null)
                return false;

            return this.ActualInstance.Equals(input.ActualInstance);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            int hashCode = 41;
            if (this.ActualInstance != null)
                hashCode = hashCode * 59 + this.ActualInstance.GetHashCode();
            return hashCode;
        }
    }

    /// <summary>
    /// Custom JSON converter for SetItemBatch400Response
    /// </summary>
    internal class SetItemBatch400ResponseJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteRawValue((string)(typeof(SetItemBatch400Response).GetMethod("ToJson").Invoke(value, null)));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return (reader.TokenType == JsonToken.Null) ? null : SetItemBatch400Response.FromJson(JObject.Load(reader).ToString(Formatting.None));
        }

        public override bool CanConvert(Type objectType)
        {
            return false;
        }
    }
}
