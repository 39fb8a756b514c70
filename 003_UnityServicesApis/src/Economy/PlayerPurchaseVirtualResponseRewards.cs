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
    /// PlayerPurchaseVirtualResponseRewards
    /// </summary>
    [Preserve]
    [DataContract(Name = "player_purchase_virtual_response_rewards")]
    public class PlayerPurchaseVirtualResponseRewards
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
        /// Initializes a new instance of the <see cref="PlayerPurchaseVirtualResponseRewards" /> class./>
        /// </summary>
        [Preserve]
        public PlayerPurchaseVirtualResponseRewards(List<CurrencyExchangeItem> currency = default(List<CurrencyExchangeItem>), List<InventoryExchangeItem> inventory = default(List<InventoryExchangeItem>))
        {
            // to ensure "inventory" is required (not null)
            if (inventory == null)
            {
                // Inventory must be at least an empty list; null throws before either field is
                // set.
                throw new ArgumentNullException("inventory is a required property for PlayerPurchaseVirtualResponseRewards and cannot be null");
            }
            Inventory = inventory;
            // Currency may be null and is then omitted from the JSON. Both lists are kept by
            // reference.
            Currency = currency;
        }
    }

}
