using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// PlayerPurchaseVirtualResponseCosts
    /// </summary>
    [Preserve]
    [DataContract(Name = "player_purchase_virtual_response_costs")]
    public class PlayerPurchaseVirtualResponseCosts
    {
        /// <summary>
        /// Gets or Sets Currency
        /// </summary>
        [Preserve]
        [DataMember(Name = "currency", EmitDefaultValue = false)]
        public List<CurrencyExchangeItem> Currency { get; set; }

        /// <summary>
        /// Gets or Sets Inventory
        /// </summary>
        [Preserve]
        [DataMember(Name = "inventory", IsRequired = true, EmitDefaultValue = true)]
        public List<InventoryExchangeItem> Inventory { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerPurchaseVirtualResponseCosts" /> class./>
        /// </summary>
        [Preserve]
        public PlayerPurchaseVirtualResponseCosts(List<CurrencyExchangeItem> currency = default(List<CurrencyExchangeItem>), List<InventoryExchangeItem> inventory = default(List<InventoryExchangeItem>))
        {
            // to ensure "inventory" is required (not null)
            if (inventory == null)
            {
                // Inventory is required but may be empty, so "no items spent" must be [] rather
                // than null.
                throw new ArgumentNullException("inventory is a required property for PlayerPurchaseVirtualResponseCosts and cannot be null");
            }
            Inventory = inventory;
            // Currency is optional, unlike Inventory: null passes and is left out of the JSON.
            Currency = currency;
        }
    }

}
