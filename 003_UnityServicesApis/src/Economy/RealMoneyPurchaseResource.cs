using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// A purchase made with real money through a store, in the Economy configuration.
    /// </summary>
    [DataContract(Name = "real-money-purchase-resource")]
    [Preserve]
    public class RealMoneyPurchaseResource
    {
        /// <summary>
        /// Values of Type.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum TypeEnum
        {
            /// <summary>
            /// Enum MONEYPURCHASE for value: MONEY_PURCHASE
            /// </summary>
            [EnumMember(Value = "MONEY_PURCHASE")]
            MONEYPURCHASE = 1
        }

        /// <summary>
        /// The ID of the purchase.
        /// </summary>
        /// <value>The ID of the purchase.</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Id { get; set; }

        /// <summary>
        /// The friendly name of the purchase.
        /// </summary>
        /// <value>The friendly name of the purchase.</value>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Name { get; set; }

        /// <summary>
        /// The resource type; always MONEY_PURCHASE.
        /// </summary>
        /// <value>The resource type; always MONEY_PURCHASE.</value>
        [DataMember(Name = "type", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public TypeEnum Type { get; set; }

        /// <summary>
        /// The product IDs of the purchase in each store.
        /// </summary>
        /// <value>The product IDs of the purchase in each store.</value>
        [DataMember(Name = "storeIdentifiers", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public RealMoneyPurchaseResourceStoreIdentifiers StoreIdentifiers { get; set; }

        /// <summary>
        /// What the purchase gives the player.
        /// </summary>
        /// <value>What the purchase gives the player.</value>
        [DataMember(Name = "rewards", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public List<Reward> Rewards { get; set; }

        /// <summary>
        /// The custom data set by an admin in the dashboard.
        /// </summary>
        /// <value>The custom data set by an admin in the dashboard.</value>
        [DataMember(Name = "customData", EmitDefaultValue = true)]
        [Preserve]
        public object CustomData { get; set; }

        /// <summary>
        /// When the purchase was created.
        /// </summary>
        /// <value>When the purchase was created.</value>
        [DataMember(Name = "created", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public ModifiedMetadata Created { get; set; }

        /// <summary>
        /// When the purchase was last changed.
        /// </summary>
        /// <value>When the purchase was last changed.</value>
        [DataMember(Name = "modified", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public ModifiedMetadata Modified { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RealMoneyPurchaseResource" /> class.
        /// </summary>
        /// <param name="id">The ID of the purchase (required).</param>
        /// <param name="name">The friendly name of the purchase (required).</param>
        /// <param name="type">The resource type; always MONEY_PURCHASE (required).</param>
        /// <param name="storeIdentifiers">The product IDs of the purchase in each store (required).</param>
        /// <param name="rewards">What the purchase gives the player (required).</param>
        /// <param name="customData">The custom data set by an admin in the dashboard.</param>
        /// <param name="created">When the purchase was created (required).</param>
        /// <param name="modified">When the purchase was last changed (required).</param>
        [Preserve]
        public RealMoneyPurchaseResource(string id = default(string), string name = default(string), TypeEnum type = default(TypeEnum), RealMoneyPurchaseResourceStoreIdentifiers storeIdentifiers = default(RealMoneyPurchaseResourceStoreIdentifiers), List<Reward> rewards = default(List<Reward>), object customData = default(object), ModifiedMetadata created = default(ModifiedMetadata), ModifiedMetadata modified = default(ModifiedMetadata))
        {
            // to ensure "id" is required (not null)
            if (id == null)
            {
                throw new ArgumentNullException("id is a required property for RealMoneyPurchaseResource and cannot be null");
            }
            this.Id = id;
            // to ensure "name" is required (not null)
            if (name == null)
            {
                throw new ArgumentNullException("name is a required property for RealMoneyPurchaseResource and cannot be null");
            }
            this.Name = name;
            this.Type = type;
            // to ensure "storeIdentifiers" is required (not null)
            if (storeIdentifiers == null)
            {
                throw new ArgumentNullException("storeIdentifiers is a required property for RealMoneyPurchaseResource and cannot be null");
            }
            this.StoreIdentifiers = storeIdentifiers;
            // to ensure "rewards" is required (not null)
            if (rewards == null)
            {
                throw new ArgumentNullException("rewards is a required property for RealMoneyPurchaseResource and cannot be null");
            }
            this.Rewards = rewards;
            this.CustomData = customData;
            // to ensure "created" is required (not null)
            if (created == null)
            {
                throw new ArgumentNullException("created is a required property for RealMoneyPurchaseResource and cannot be null");
            }
            this.Created = created;
            // to ensure "modified" is required (not null)
            if (modified == null)
            {
                throw new ArgumentNullException("modified is a required property for RealMoneyPurchaseResource and cannot be null");
            }
            this.Modified = modified;
        }
    }
}
