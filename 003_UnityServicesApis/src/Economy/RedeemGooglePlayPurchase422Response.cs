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
    /// The attribute sends every Newtonsoft read and write of this type through the converter,
    /// which hands off to FromJson and ToJson.
    /// </summary>
    [JsonConverter(typeof(RedeemGooglePlayPurchase422ResponseJsonConverter))]
    [DataContract(Name = "redeemGooglePlayPurchase_422_response")]
    [Preserve]
    public class RedeemGooglePlayPurchase422Response : AbstractOpenAPISchema, IEquatable<RedeemGooglePlayPurchase422Response>
    {
        
        /// <summary>
        /// Holds exactly one of the two error shapes; the setter limits it to them.
        /// </summary>
        private Object _actualInstance;

        /// <summary>
        /// Initializes a new instance of the <see cref="RedeemGooglePlayPurchase422Response" /> class
        /// with the <see cref="ErrorResponsePurchaseGoogleplaystoreFailed" /> class
        /// </summary>
        /// <param name="actualInstance">An instance of ErrorResponsePurchaseGoogleplaystoreFailed.</param>
        [Preserve]

        public RedeemGooglePlayPurchase422Response(ErrorResponsePurchaseGoogleplaystoreFailed actualInstance)
        {
            IsNullable = false;
            SchemaType= "oneOf";
            // Null is rejected here, before the setter runs, because the setter calls GetType on
            // the value.
            this.ActualInstance = actualInstance ?? throw new ArgumentException("Invalid instance found. Must not be null.");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RedeemGooglePlayPurchase422Response" /> class
        /// with the <see cref="BasicErrorResponse" /> class
        /// </summary>
        /// <param name="actualInstance">An instance of BasicErrorResponse.</param>
        [Preserve]

        public RedeemGooglePlayPurchase422Response(BasicErrorResponse actualInstance)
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
            // Types are compared exactly, so an instance of a class derived from either shape is
            // rejected.
            if (value.GetType() == typeof(BasicErrorResponse))
            {
                this._actualInstance = value;
            }
            else if (value.GetType() == typeof(ErrorResponsePurchaseGoogleplaystoreFailed))
            {
                this._actualInstance = value;
            }
            else
            {
                throw new ArgumentException("Invalid instance found. Must be the following types: BasicErrorResponse, ErrorResponsePurchaseGoogleplaystoreFailed");
            }
            }
        }

        /// <summary>
        /// Get the actual instance of `ErrorResponsePurchaseGoogleplaystoreFailed`. If the actual instance is not `ErrorResponsePurchaseGoogleplaystoreFailed`,
        /// the InvalidCastException will be thrown
        /// </summary>
        /// <returns>An instance of ErrorResponsePurchaseGoogleplaystoreFailed</returns>
        public ErrorResponsePurchaseGoogleplaystoreFailed GetErrorResponsePurchaseGoogleplaystoreFailed()
        {
            return (ErrorResponsePurchaseGoogleplaystoreFailed)this.ActualInstance;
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
            var sb = new StringBuilder();
            sb.Append("class RedeemGooglePlayPurchase422Response {\n");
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
            // Only the held shape is written, with no wrapper, so the output has the layout
            // FromJson reads back.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this.ActualInstance, AbstractOpenAPISchema.SerializerSettings);
        }

        /// <summary>
        /// Create an instance of RedeemGooglePlayPurchase422Response from a JSON string
        /// </summary>
        /// <param name="jsonString"></param>
        /// <returns></returns>
        public static RedeemGooglePlayPurchase422Response FromJson(string jsonString)
        {
            RedeemGooglePlayPurchase422Response newRedeemGooglePlayPurchase422Response = null;

            // Null or empty input gives null, not an exception.
            if (string.IsNullOrEmpty(jsonString))
            {
                return newRedeemGooglePlayPurchase422Response;
            }

            // Both shapes are always tried, even after one succeeds, so input that fits both can
            // be detected and refused.
            int match = 0;
            List<string> matchedTypes = new List<string>();
            // deserialize BasicErrorResponse
            try
            {
                // if it`s AdditionalProperties is null, try to deserialize it
                if (typeof(BasicErrorResponse).GetProperty("AdditionalProperties") == null)
                {
                    // For a JSON null, DeserializeObject returns null. The constructor then
                    // throws, and the catch counts this as no match.
                    newRedeemGooglePlayPurchase422Response = new RedeemGooglePlayPurchase422Response(JsonConvert.DeserializeObject<BasicErrorResponse>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                }
                else// we have AdditionalProperties - let's avoid to break and ignore it
                {
                    newRedeemGooglePlayPurchase422Response = new RedeemGooglePlayPurchase422Response(JsonConvert.DeserializeObject<BasicErrorResponse>(jsonString, AbstractOpenAPISchema.AdditionalPropertiesSerializerSettings));
                }

                // This runs only after the constructor succeeds, so a failed attempt leaves the
                // count unchanged.
                matchedTypes.Add("BasicErrorResponse");
                match++;
            }
            catch (Exception)
            {
            }
            // deserialize ErrorResponsePurchaseGoogleplaystoreFailed
            try
            {
                // if it`s AdditionalProperties is null, try to deserialize it
                if (typeof(ErrorResponsePurchaseGoogleplaystoreFailed).GetProperty("AdditionalProperties") == null)
                {
                    // If both attempts succeed, this overwrites the first result. The match > 1
                    // check below throws before that result could be returned.
                    newRedeemGooglePlayPurchase422Response = new RedeemGooglePlayPurchase422Response(JsonConvert.DeserializeObject<ErrorResponsePurchaseGoogleplaystoreFailed>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                }
                else// we have AdditionalProperties - let's avoid to break and ignore it
                {
                    newRedeemGooglePlayPurchase422Response = new RedeemGooglePlayPurchase422Response(JsonConvert.DeserializeObject<ErrorResponsePurchaseGoogleplaystoreFailed>(jsonString, AbstractOpenAPISchema.AdditionalPropertiesSerializerSettings));
                }

                matchedTypes.Add("ErrorResponsePurchaseGoogleplaystoreFailed");
                match++;
            }
            catch (Exception)
            {
            }

            // Exactly one success is required. For example, a body both shapes accept gives match
            // 2, and the error names "BasicErrorResponse,
            // ErrorResponsePurchaseGoogleplaystoreFailed".
            if (match == 0)
            {
                throw new InvalidDataException("The JSON string `" + jsonString + "` cannot be deserialized into any schema defined.");
            }
            else if (match > 1)
            {
                throw new InvalidDataException("The JSON string `" + jsonString + "` incorrectly matches more than one schema (should be exactly one match): " + string.Join(", ", matchedTypes));
            }

            return newRedeemGooglePlayPurchase422Response;
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Any object of another type, and null, compares unequal.
            return this.Equals(input as RedeemGooglePlayPurchase422Response);
        }

        /// <summary>
        /// Returns true if RedeemGooglePlayPurchase422Response instances are equal
        /// </summary>
        /// <param name="input">Instance of RedeemGooglePlayPurchase422Response to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(RedeemGooglePlayPurchase422Response input)
        {
            if (input == null)
                return false;

            // Equality is the held shape's own Equals.
            return this.ActualInstance.Equals(input.ActualInstance);
        }


        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // For a held instance with hash h, the result is 41 * 59 + h = 2419 + h.
            int hashCode = 41;
            if (this.ActualInstance != null)
                hashCode = (hashCode * 59) + this.ActualInstance.GetHashCode();
            return hashCode;
        }

    }

}
