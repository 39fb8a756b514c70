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
    /// PlayerPurchaseGoogleplaystoreResponseRewards
    /// </summary>
    [Preserve]
    [DataContract(Name = "player_purchase_googleplaystore_response_rewards")]
    public class PlayerPurchaseGoogleplaystoreResponseRewards
    {
        /// <summary>
        /// Gets or Sets Currency
        /// </summary>
        [Preserve]
        [DataMember(Name = "currency", IsRequired = true, EmitDefaultValue = true)]
        public List<CurrencyExchangeItem> Currency { get; set; }

        /// <summary>
        /// Gets or Sets Inventory
        /// </summary>
        [Preserve]
        [DataMember(Name = "inventory", IsRequired = true, EmitDefaultValue = true)]
        public List<InventoryExchangeItem> Inventory { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerPurchaseGoogleplaystoreResponseRewards" /> class./>
        /// </summary>
        [Preserve]
        public PlayerPurchaseGoogleplaystoreResponseRewards(List<CurrencyExchangeItem> currency = default(List<CurrencyExchangeItem>), List<InventoryExchangeItem> inventory = default(List<InventoryExchangeItem>))
        {
            // to ensure "currency" is required (not null)
            if (currency == null)
            {
                // An empty list is accepted, so "no currency rewarded" is expressed as [] rather
                // than null. The same holds for inventory below.
                throw new ArgumentNullException("currency is a required property for PlayerPurchaseGoogleplaystoreResponseRewards and cannot be null");
            }
            Currency = currency;
            // to ensure "inventory" is required (not null)
            if (inventory == null)
            {
                throw new ArgumentNullException("inventory is a required property for PlayerPurchaseGoogleplaystoreResponseRewards and cannot be null");
            }
            // The caller's lists are kept by reference. Adding to them afterwards changes Rewards
            // as well.
            Inventory = inventory;
        }
    }

}
