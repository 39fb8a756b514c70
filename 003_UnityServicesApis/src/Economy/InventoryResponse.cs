using System;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using UnityEngine.Scripting;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Unity.Services.Apis.Economy;
using Unity.Services.Apis.Economy.Client;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// InventoryResponse
    /// </summary>
    [DataContract(Name = "inventory-response")]
    [Preserve]
    public class InventoryResponse
    {
        /// <summary>
        /// A string representing a Player Inventory Item. A Player Inventory Items is a distinct and unique instance of an Inventory Item.
        /// </summary>
        /// <value>A string representing a Player Inventory Item. A Player Inventory Items is a distinct and unique instance of an Inventory Item.</value>
        [DataMember(Name = "playersInventoryItemId", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string PlayersInventoryItemId { get; set; }

        /// <summary>
        /// A string representing the Inventory Item Id. This is supplied by the creator when adding an Item in the Economy service.
        /// </summary>
        /// <value>A string representing the Inventory Item Id. This is supplied by the creator when adding an Item in the Economy service.</value>
        [DataMember(Name = "inventoryItemId", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string InventoryItemId { get; set; }

        /// <summary>
        /// Custom data object that contains information relating to this Inventory Item Instance.
        /// </summary>
        /// <value>Custom data object that contains information relating to this Inventory Item Instance.</value>
        [DataMember(Name = "instanceData", EmitDefaultValue = true)]
        [Preserve]
        public object InstanceData { get; set; }

        /// <summary>
        /// A string representing the last known state of the Inventory Item Instance.  This is used to prevent race conditions.
        /// </summary>
        /// <value>A string representing the last known state of the Inventory Item Instance.  This is used to prevent race conditions.</value>
        [DataMember(Name = "writeLock", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string WriteLock { get; set; }

        /// <summary>
        /// Gets or Sets Created
        /// </summary>
        [DataMember(Name = "created", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public ModifiedMetadata Created { get; set; }

        /// <summary>
        /// Gets or Sets Modified
        /// </summary>
        [DataMember(Name = "modified", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public ModifiedMetadata Modified { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="InventoryResponse" /> class.
        /// </summary>
        /// <param name="playersInventoryItemId">A string representing a Player Inventory Item. A Player Inventory Items is a distinct and unique instance of an Inventory Item. (required).</param>
        /// <param name="inventoryItemId">A string representing the Inventory Item Id. This is supplied by the creator when adding an Item in the Economy service. (required).</param>
        /// <param name="instanceData">Custom data object that contains information relating to this Inventory Item Instance..</param>
        /// <param name="writeLock">A string representing the last known state of the Inventory Item Instance.  This is used to prevent race conditions. (required).</param>
        /// <param name="created">created (required).</param>
        /// <param name="modified">modified (required).</param>
        [Preserve]
        public InventoryResponse(string playersInventoryItemId = default(string), string inventoryItemId = default(string), object instanceData = default(object), string writeLock = default(string), ModifiedMetadata created = default(ModifiedMetadata), ModifiedMetadata modified = default(ModifiedMetadata))
        {
            // to ensure "playersInventoryItemId" is required (not null)
            if (playersInventoryItemId == null)
            {
                throw new ArgumentNullException("playersInventoryItemId is a required property for InventoryResponse and cannot be null");
            }
            this.PlayersInventoryItemId = playersInventoryItemId;
            // to ensure "inventoryItemId" is required (not null)
            if (inventoryItemId == null)
            {
                throw new ArgumentNullException("inventoryItemId is a required property for InventoryResponse and cannot be null");
            }
            this.InventoryItemId = inventoryItemId;
            // to ensure "writeLock" is required (not null)
            if (writeLock == null)
            {
                throw new ArgumentNullException("writeLock is a required property for InventoryResponse and cannot be null");
            }
            this.WriteLock = writeLock;
            // to ensure "created" is required (not null)
            if (created == null)
            {
                throw new ArgumentNullException("created is a required property for InventoryResponse and cannot be null");
            }
            this.Created = created;
            // to ensure "modified" is required (not null)
            if (modified == null)
            {
                throw new ArgumentNullException("modified is a required property for InventoryResponse and cannot be null");
            }
            this.Modified = modified;
            this.InstanceData = instanceData;
        }
    }
}
