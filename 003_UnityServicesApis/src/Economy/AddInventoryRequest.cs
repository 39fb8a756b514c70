//------------------------------------------------------------------------------
// THIS FILE IS AUTO GENERATED. DO NOT EDIT.
//------------------------------------------------------------------------------
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// A collection of parameters that an inventory item needs to process the add inventory request.
    /// </summary>
    [DataContract(Name="add-inventory-request")]
    [Preserve]
    public class AddInventoryRequest
    {
        /// <summary>
        /// The specific identifier for a specific InventoryItem.
        /// </summary>
        [DataMember(Name="inventoryItemId", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public string InventoryItemId { get; set; }

        /// <summary>
        /// The specific identifier for a specific InventoryItem a user has.
        /// </summary>
        [DataMember(Name="playersInventoryItemId", EmitDefaultValue=false)]
        [Preserve]
        public string PlayersInventoryItemId { get; set; }

        /// <summary>
        /// An Object containing the instanceData that an inventory item needs to update the player instance data.
        /// </summary>
        /// <value>An Object containing the instanceData that an inventory item needs to update the player instance data.</value>
        [DataMember(Name="instanceData", EmitDefaultValue=true)]
        [Preserve]
        public Object InstanceData { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddInventoryRequest" /> class.
        /// </summary>
        /// <param name="inventoryItemId">The specific identifier for a specific InventoryItem. (required).</param>
        /// <param name="playersInventoryItemId">The specific identifier for a specific InventoryItem a user has..</param>
        /// <param name="instanceData">An Object containing the instanceData that an inventory item needs to update the player instance data..</param>
        [Preserve]
        public AddInventoryRequest(string inventoryItemId = default(string), string playersInventoryItemId = default(string), Object instanceData = default(Object))
        {
            // to ensure "inventoryItemId" is required (not null)
            if (inventoryItemId == null)
            {
                throw new ArgumentNullException("inventoryItemId is a required property for AddInventoryRequest and cannot be null");
            }
            else
            {
                this.InventoryItemId = inventoryItemId;
            }
            this.PlayersInventoryItemId = playersInventoryItemId;
            this.InstanceData = instanceData;
        }
    }
}
