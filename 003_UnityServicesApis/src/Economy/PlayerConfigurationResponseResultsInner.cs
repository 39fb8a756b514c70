using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.ComponentModel.DataAnnotations;
using UnityEngine.Scripting;
using Unity.Services.Apis.Economy;
using Unity.Services.Apis.Economy.Client;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// Represents the configuration of a player
    /// </summary>
    [JsonConverter(typeof(PlayerConfigurationResponseResultsInnerJsonConverter))]
    [DataContract(Name = "player_configuration_response_results_inner")]
    [Preserve]
    public class PlayerConfigurationResponseResultsInner : AbstractOpenAPISchema, IEquatable<PlayerConfigurationResponseResultsInner>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerConfigurationResponseResultsInner" /> class
        /// with the <see cref="CurrencyResource" /> class.
        /// </summary>
        /// <param name="actualInstance">An instance of CurrencyResource.</param>
        [Preserve]
        public PlayerConfigurationResponseResultsInner(CurrencyResource actualInstance)
        {
            this.IsNullable = false;
            this.SchemaType= "oneOf";
            this.ActualInstance = actualInstance ??
                throw new ArgumentException("Invalid instance found. Must not be null.");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerConfigurationResponseResultsInner" /> class
        /// with the <see cref="InventoryItemResource" /> class.
        /// </summary>
        /// <param name="actualInstance">An instance of InventoryItemResource.</param>
        [Preserve]
        public PlayerConfigurationResponseResultsInner(InventoryItemResource actualInstance)
        {
            this.IsNullable = false;
            this.SchemaType= "oneOf";
            this.ActualInstance = actualInstance ??
                throw new ArgumentException("Invalid instance found. Must not be null.");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerConfigurationResponseResultsInner" /> class
        /// with the <see cref="VirtualPurchaseResource" /> class.
        /// </summary>
        /// <param name="actualInstance">An instance of VirtualPurchaseResource.</param>
        [Preserve]
        public PlayerConfigurationResponseResultsInner(VirtualPurchaseResource actualInstance)
        {
            this.IsNullable = false;
            this.SchemaType= "oneOf";
            this.ActualInstance = actualInstance ??
                throw new ArgumentException("Invalid instance found. Must not be null.");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerConfigurationResponseResultsInner" /> class
        /// with the <see cref="RealMoneyPurchaseResource" /> class.
        /// </summary>
        /// <param name="actualInstance">An instance of RealMoneyPurchaseResource.</param>
        [Preserve]
        public PlayerConfigurationResponseResultsInner(RealMoneyPurchaseResource actualInstance)
        {
            this.IsNullable = false;
            this.SchemaType= "oneOf";
            this.ActualInstance = actualInstance ??
                throw new ArgumentException("Invalid instance found. Must not be null.");
        }

        private Object _actualInstance;

        /// <summary>
        /// Gets or Sets ActualInstance of the Schema
        /// </summary>
        public override Object ActualInstance
        {
            get
            {
                return _actualInstance;
            }
            set
            {
            if (value.GetType() == typeof(CurrencyResource))
            {
                this._actualInstance = value;
            }
            else
            if (value.GetType() == typeof(InventoryItemResource))
            {
                this._actualInstance = value;
            }
            else
            if (value.GetType() == typeof(RealMoneyPurchaseResource))
            {
                this._actualInstance = value;
            }
            else
            if (value.GetType() == typeof(VirtualPurchaseResource))
            {
                this._actualInstance = value;
            }
            else
            {
                throw new ArgumentException("Invalid instance found. Must be the following types: CurrencyResource, InventoryItemResource, RealMoneyPurchaseResource, VirtualPurchaseResource");
            }
            }
        }

        /// <summary>
        /// Get the actual instance of `CurrencyResource`. If the actual instance is not `CurrencyResource`,
        /// the InvalidClassCastException will be thrown
        /// </summary>
        /// <returns>An instance of CurrencyResource</returns>
        public CurrencyResource GetCurrencyResource()
        {
            return (CurrencyResource)this.ActualInstance;
        }

        /// <summary>
        /// Get the actual instance of `InventoryItemResource`. If the actual instance is not `InventoryItemResource`,
        /// the InvalidClassCastException will be thrown
        /// </summary>
        /// <returns>An instance of InventoryItemResource</returns>
        public InventoryItemResource GetInventoryItemResource()
        {
            return (InventoryItemResource)this.ActualInstance;
        }

        /// <summary>
        /// Get the actual instance of `VirtualPurchaseResource`. If the actual instance is not `VirtualPurchaseResource`,
        /// the InvalidClassCastException will be thrown
        /// </summary>
        /// <returns>An instance of VirtualPurchaseResource</returns>
        public VirtualPurchaseResource GetVirtualPurchaseResource()
        {
            return (VirtualPurchaseResource)this.ActualInstance;
        }

        /// <summary>
        /// Get the actual instance of `RealMoneyPurchaseResource`. If the actual instance is not `RealMoneyPurchaseResource`,
        /// the InvalidClassCastException will be thrown
        /// </summary>
        /// <returns>An instance of RealMoneyPurchaseResource</returns>
        public RealMoneyPurchaseResource GetRealMoneyPurchaseResource()
        {
            return (RealMoneyPurchaseResource)this.ActualInstance;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class PlayerConfigurationResponseResultsInner {\n");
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
                return Newtonsoft.Json.JsonConvert.SerializeObject(this.ActualInstance, AbstractOpenAPISchema.SerializerSettings);
        }

        /// <summary>
        /// Create an instance of PlayerConfigurationResponseResultsInner from a JSON string
        /// </summary>
        /// <param name="jsonString"></param>
        /// <returns>An instance of PlayerConfigurationResponseResultsInner</returns>
        public static PlayerConfigurationResponseResultsInner FromJson(string jsonString)
        {
            PlayerConfigurationResponseResultsInner newPlayerConfigurationResponseResultsInner = null;

            if (string.IsNullOrEmpty(jsonString))
            {
                return newPlayerConfigurationResponseResultsInner;
            }

            int match = 0;
            List<string> matchedTypes = new List<string>();

            // deserialize CurrencyResource
            try
            {
                if (typeof(CurrencyResource).GetProperty("AdditionalProperties") == null)
                {
                    newPlayerConfigurationResponseResultsInner = new PlayerConfigurationResponseResultsInner(JsonConvert.DeserializeObject<CurrencyResource>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                }
                else
                {
                    newPlayerConfigurationResponseResultsInner = new PlayerConfigurationResponseResultsInner(JsonConvert.DeserializeObject<CurrencyResource>(jsonString, AbstractOpenAPISchema.AdditionalPropertiesSerializerSettings));
                }

                matchedTypes.Add("CurrencyResource");
                match++;
            }
            catch (Exception)
            {
            }
            // deserialize InventoryItemResource
            try
            {
                if (typeof(InventoryItemResource).GetProperty("AdditionalProperties") == null)
                {
                    newPlayerConfigurationResponseResultsInner = new PlayerConfigurationResponseResultsInner(JsonConvert.DeserializeObject<InventoryItemResource>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                }
                else
                {
                    newPlayerConfigurationResponseResultsInner = new PlayerConfigurationResponseResultsInner(JsonConvert.DeserializeObject<InventoryItemResource>(jsonString, AbstractOpenAPISchema.AdditionalPropertiesSerializerSettings));
                }

                matchedTypes.Add("InventoryItemResource");
                match++;
            }
            catch (Exception)
            {
            }
            // deserialize RealMoneyPurchaseResource
            try
            {
                if (typeof(RealMoneyPurchaseResource).GetProperty("AdditionalProperties") == null)
                {
                    newPlayerConfigurationResponseResultsInner = new PlayerConfigurationResponseResultsInner(JsonConvert.DeserializeObject<RealMoneyPurchaseResource>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                }
                else
                {
                    newPlayerConfigurationResponseResultsInner = new PlayerConfigurationResponseResultsInner(JsonConvert.DeserializeObject<RealMoneyPurchaseResource>(jsonString, AbstractOpenAPISchema.AdditionalPropertiesSerializerSettings));
                }

                matchedTypes.Add("RealMoneyPurchaseResource");
                match++;
            }
            catch (Exception)
            {
            }
            // deserialize VirtualPurchaseResource
            try
            {
                if (typeof(VirtualPurchaseResource).GetProperty("AdditionalProperties") == null)
                {
                    newPlayerConfigurationResponseResultsInner = new PlayerConfigurationResponseResultsInner(JsonConvert.DeserializeObject<VirtualPurchaseResource>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                }
                else
                {
                    newPlayerConfigurationResponseResultsInner = new PlayerConfigurationResponseResultsInner(JsonConvert.DeserializeObject<VirtualPurchaseResource>(jsonString, AbstractOpenAPISchema.AdditionalPropertiesSerializerSettings));
                }

                matchedTypes.Add("VirtualPurchaseResource");
                match++;
            }
            catch (Exception)
            {
            }

            if (match == 0)
            {
                throw new InvalidDataException("The JSON string `" + jsonString + "` cannot be deserialized into any schema defined.");
            }
            else if (match > 1)
            {
                throw new InvalidDataException("The JSON string `" + jsonString + "` incorrectly matches more than one schema (should be exactly one match): " + string.Join(", ", matchedTypes));
            }

            return newPlayerConfigurationResponseResultsInner;
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as PlayerConfigurationResponseResultsInner);
        }

        /// <summary>
        /// Returns true if PlayerConfigurationResponseResultsInner instances are equal
        /// </summary>
        /// <param name="input">Instance of PlayerConfigurationResponseResultsInner to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(PlayerConfigurationResponseResultsInner input)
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
            unchecked // Overflow is fine, just wrap
            {
                int hashCode = 41;

                    if (this.ActualInstance != null)
                        hashCode = hashCode * 59 + this.ActualInstance.GetHashCode();
                return hashCode;
            }
        }
    }

    /// <summary>
    /// Custom JSON converter for PlayerConfigurationResponseResultsInner
    /// </summary>
    internal class PlayerConfigurationResponseResultsInnerJsonConverter : JsonConverter
    {
        /// <summary>
        /// To write the JSON string
        /// </summary>
        /// <param name="writer">JSON writer</param>
        /// <param name="value">Object to be converted into a JSON string</param>
        /// <param name="serializer">JSON Serializer</param>
        public override void WriteJson(JsonWriter writer, Object value, JsonSerializer serializer)
        {
            writer.WriteRawValue((string)(typeof(PlayerConfigurationResponseResultsInner).GetMethod("ToJson").Invoke(value, null)));
        }

        /// <summary>
        /// To convert a JSON string into an object
        /// </summary>
        /// <param name="reader">JSON reader</param>
        /// <param name="objectType">Object type</param>
        /// <param name="existingValue">Existing value</param>
        /// <param name="serializer">JSON Serializer</param>
        /// <returns>The object converted from the JSON string</returns>
        public override Object ReadJson(JsonReader reader, Type objectType, Object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;

            // Get the raw JSON string
            // We can't just cast to string because JsonReader
            // will complain that its already got a string
            string rawJSON = JObject.Load(reader).ToString(Newtonsoft.Json.Formatting.None);

            return PlayerConfigurationResponseResultsInner.FromJson(rawJSON);
        }

        /// <summary>
        /// Check if the object can be converted
        /// </summary>
        /// <param name="objectType">Object type</param>
        /// <returns>True if the object can be converted</returns>
        public override bool CanConvert(Type objectType)
        {
            return false;
        }
    }
}
