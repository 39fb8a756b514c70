using System;
using System.Collections.Generic;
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
    /// InventoryExchangeItem
    /// </summary>
    [DataContract(Name = "inventory-exchange-item")]
    [Preserve]
    public class InventoryExchangeItem
    {
        /// <summary>
        /// A string representing the Inventory Item Id. This is supplied by the creator when adding an Item in the Economy service.
        /// </summary>
        /// <value>A string representing the Inventory Item Id. This is supplied by the creator when adding an Item in the Economy service.</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Id { get; set; }

        /// <summary>
        /// An integer representing the number of Inventory Items. Must be at least 0.
        /// </summary>
        /// <value>An integer representing the number of Inventory Items. Must be at least 0.</value>
        [DataMember(Name = "amount", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public int Amount { get; set; }

        /// <summary>
        /// An array of Player Inventory Item Ids of Inventory Items that will be purchased. These must all belong to the Player.
        /// </summary>
        /// <value>An array of Player Inventory Item Ids of Inventory Items that will be purchased. These must all belong to the Player.</value>
        [DataMember(Name = "playersInventoryItemIds", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public List<string> PlayersInventoryItemIds { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="InventoryExchangeItem" /> class.
        /// </summary>
        /// <param name="id">A string representing the Inventory Item Id. This is supplied by the creator when adding an Item in the Economy service. (required).</param>
        /// <param name="amount">An integer representing the number of Inventory Items. Must be at least 0. (required).</param>
        /// <param name="playersInventoryItemIds">An array of Player Inventory Item Ids of Inventory Items that will be purchased. These must all belong to the Player. (required).</param>
        [Preserve]
        public InventoryExchangeItem(string id = default(string), int amount = default(int), List<string> playersInventoryItemIds = default(List<string>))
        {
            // to ensure "id" is required (not null)
            if (id == null)
            {
                throw new ArgumentNullException("id is a required property for InventoryExchangeItem and cannot be null");
            }
            this.Id = id;
            this.Amount = amount;
            // to ensure "playersInventoryItemIds" is required (not null)
            if (playersInventoryItemIds == null)
            {
                throw new ArgumentNullException("playersInventoryItemIds is a required property for InventoryExchangeItem and cannot be null");
            }
            this.PlayersInventoryItemIds = playersInventoryItemIds;
        }
    }
}
