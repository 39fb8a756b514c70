using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// A virtual purchase in the Economy configuration: costs paid in currencies or items for rewards.
    /// </summary>
    [DataContract(Name = "virtual-purchase-resource")]
    [Preserve]
    public class VirtualPurchaseResource
    {
        /// <summary>
        /// Values of Type.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum TypeEnum
        {
            /// <summary>
            /// Enum VIRTUALPURCHASE for value: VIRTUAL_PURCHASE
            /// </summary>
            [EnumMember(Value = "VIRTUAL_PURCHASE")]
            VIRTUALPURCHASE = 1
        }

        /// <summary>
        /// The ID of the virtual purchase.
        /// </summary>
        /// <value>The ID of the virtual purchase.</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Id { get; set; }

        /// <summary>
        /// The friendly name of the virtual purchase.
        /// </summary>
        /// <value>The friendly name of the virtual purchase.</value>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Name { get; set; }

        /// <summary>
        /// The resource type; always VIRTUAL_PURCHASE.
        /// </summary>
        /// <value>The resource type; always VIRTUAL_PURCHASE.</value>
        [DataMember(Name = "type", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public TypeEnum Type { get; set; }

        /// <summary>
        /// What the purchase takes from the player.
        /// </summary>
        /// <value>What the purchase takes from the player.</value>
        [DataMember(Name = "costs", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public List<Cost> Costs { get; set; }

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
        /// Initializes a new instance of the <see cref="VirtualPurchaseResource" /> class.
        /// </summary>
        /// <param name="id">The ID of the virtual purchase (required).</param>
        /// <param name="name">The friendly name of the virtual purchase (required).</param>
        /// <param name="type">The resource type; always VIRTUAL_PURCHASE (required).</param>
        /// <param name="costs">What the purchase takes from the player (required).</param>
        /// <param name="rewards">What the purchase gives the player (required).</param>
        /// <param name="customData">The custom data set by an admin in the dashboard.</param>
        /// <param name="created">When the purchase was created (required).</param>
        /// <param name="modified">When the purchase was last changed (required).</param>
        [Preserve]
        public VirtualPurchaseResource(string id = default(string), string name = default(string), TypeEnum type = default(TypeEnum), List<Cost> costs = default(List<Cost>), List<Reward> rewards = default(List<Reward>), object customData = default(object), ModifiedMetadata created = default(ModifiedMetadata), ModifiedMetadata modified = default(ModifiedMetadata))
        {
            // to ensure "id" is required (not null)
            if (id == null)
            {
                throw new ArgumentNullException("id is a required property for VirtualPurchaseResource and cannot be null");
            }
            this.Id = id;
            // to ensure "name" is required (not null)
            if (name == null)
            {
                throw new ArgumentNullException("name is a required property for VirtualPurchaseResource and cannot be null");
            }
            this.Name = name;
            this.Type = type;
            // to ensure "costs" is required (not null)
            if (costs == null)
            {
                throw new ArgumentNullException("costs is a required property for VirtualPurchaseResource and cannot be null");
            }
            this.Costs = costs;
            // to ensure "rewards" is required (not null)
            if (rewards == null)
            {
                throw new ArgumentNullException("rewards is a required property for VirtualPurchaseResource and cannot be null");
            }
            this.Rewards = rewards;
            this.CustomData = customData;
            // to ensure "created" is required (not null)
            if (created == null)
            {
                throw new ArgumentNullException("created is a required property for VirtualPurchaseResource and cannot be null");
            }
            this.Created = created;
            // to ensure "modified" is required (not null)
            if (modified == null)
            {
                throw new ArgumentNullException("modified is a required property for VirtualPurchaseResource and cannot be null");
            }
            this.Modified = modified;
        }
    }
}
