using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// PlayerPurchaseVirtualResponse
    /// </summary>
    [Preserve]
    [DataContract(Name = "player-purchase-virtual-response")]
    public class PlayerPurchaseVirtualResponse
    {
        /// <summary>
        /// Gets or Sets Costs
        /// </summary>
        [Preserve]
        [DataMember(Name = "costs", IsRequired = true, EmitDefaultValue = true)]
        public PlayerPurchaseVirtualResponseCosts Costs { get; set; }

        /// <summary>
        /// Gets or Sets Rewards
        /// </summary>
        [Preserve]
        [DataMember(Name = "rewards", IsRequired = true, EmitDefaultValue = true)]
        public PlayerPurchaseVirtualResponseRewards Rewards { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerPurchaseVirtualResponse" /> class./>
        /// </summary>
        [Preserve]
        public PlayerPurchaseVirtualResponse(PlayerPurchaseVirtualResponseCosts costs = default(PlayerPurchaseVirtualResponseCosts), PlayerPurchaseVirtualResponseRewards rewards = default(PlayerPurchaseVirtualResponseRewards))
        {
            // to ensure "costs" is required (not null)
            if (costs == null)
            {
                // Both parts are required. Costs is checked first, so when both are missing the
                // exception names costs.
                throw new ArgumentNullException("costs is a required property for PlayerPurchaseVirtualResponse and cannot be null");
            }
            Costs = costs;
            // to ensure "rewards" is required (not null)
            if (rewards == null)
            {
                throw new ArgumentNullException("rewards is a required property for PlayerPurchaseVirtualResponse and cannot be null");
            }
            // Both objects are kept by reference, so changes made to them after construction show
            // through this response.
            Rewards = rewards;
        }
    }

}
