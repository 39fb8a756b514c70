using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// A currency in the Economy configuration.
    /// </summary>
    [DataContract(Name = "currency-resource")]
    [Preserve]
    public class CurrencyResource
    {
        /// <summary>
        /// Values of Type.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum TypeEnum
        {
            /// <summary>
            /// Enum CURRENCY for value: CURRENCY
            /// </summary>
            [EnumMember(Value = "CURRENCY")]
            CURRENCY = 1
        }

        /// <summary>
        /// The ID of the currency.
        /// </summary>
        /// <value>The ID of the currency.</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Id { get; set; }

        /// <summary>
        /// The friendly name of the currency.
        /// </summary>
        /// <value>The friendly name of the currency.</value>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Name { get; set; }

        /// <summary>
        /// The resource type; always CURRENCY.
        /// </summary>
        /// <value>The resource type; always CURRENCY.</value>
        [DataMember(Name = "type", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public TypeEnum Type { get; set; }

        /// <summary>
        /// The balance a new player starts with.
        /// </summary>
        /// <value>The balance a new player starts with.</value>
        [DataMember(Name = "initial", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public int Initial { get; set; }

        /// <summary>
        /// The largest balance a player can hold; 0 means no limit.
        /// </summary>
        /// <value>The largest balance a player can hold; 0 means no limit.</value>
        [DataMember(Name = "max", EmitDefaultValue = true)]
        [Preserve]
        public int Max { get; set; }

        /// <summary>
        /// The custom data set by an admin in the dashboard.
        /// </summary>
        /// <value>The custom data set by an admin in the dashboard.</value>
        [DataMember(Name = "customData", EmitDefaultValue = true)]
        [Preserve]
        public object CustomData { get; set; }

        /// <summary>
        /// When the currency was created.
        /// </summary>
        /// <value>When the currency was created.</value>
        [DataMember(Name = "created", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public ModifiedMetadata Created { get; set; }

        /// <summary>
        /// When the currency was last changed.
        /// </summary>
        /// <value>When the currency was last changed.</value>
        [DataMember(Name = "modified", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public ModifiedMetadata Modified { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CurrencyResource" /> class.
        /// </summary>
        /// <param name="id">The ID of the currency (required).</param>
        /// <param name="name">The friendly name of the currency (required).</param>
        /// <param name="type">The resource type; always CURRENCY (required).</param>
        /// <param name="initial">The balance a new player starts with (required).</param>
        /// <param name="max">The largest balance a player can hold; 0 means no limit.</param>
        /// <param name="customData">The custom data set by an admin in the dashboard.</param>
        /// <param name="created">When the currency was created (required).</param>
        /// <param name="modified">When the currency was last changed (required).</param>
        [Preserve]
        public CurrencyResource(string id = default(string), string name = default(string), TypeEnum type = default(TypeEnum), int initial = default(int), int max = default(int), object customData = default(object), ModifiedMetadata created = default(ModifiedMetadata), ModifiedMetadata modified = default(ModifiedMetadata))
        {
            // to ensure "id" is required (not null)
            if (id == null)
            {
                throw new ArgumentNullException("id is a required property for CurrencyResource and cannot be null");
            }
            this.Id = id;
            // to ensure "name" is required (not null)
            if (name == null)
            {
                throw new ArgumentNullException("name is a required property for CurrencyResource and cannot be null");
            }
            this.Name = name;
            this.Type = type;
            this.Initial = initial;
            this.Max = max;
            this.CustomData = customData;
            // to ensure "created" is required (not null)
            if (created == null)
            {
                throw new ArgumentNullException("created is a required property for CurrencyResource and cannot be null");
            }
            this.Created = created;
            // to ensure "modified" is required (not null)
            if (modified == null)
            {
                throw new ArgumentNullException("modified is a required property for CurrencyResource and cannot be null");
            }
            this.Modified = modified;
        }
    }
}
