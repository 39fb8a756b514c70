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
    /// PlayerPurchaseAppleappstoreResponse
    /// </summary>
    [DataContract(Name = "player-purchase-appleappstore-response")]
    [Preserve]
    public class PlayerPurchaseAppleappstoreResponse
    {
        /// <summary>
        /// Gets or Sets Verification
        /// </summary>
        [DataMember(Name = "verification", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public PlayerPurchaseAppleappstoreResponseVerification Verification { get; set; }

        /// <summary>
        /// Gets or Sets Rewards
        /// </summary>
        [DataMember(Name = "rewards", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public PlayerPurchaseVirtualResponseRewards Rewards { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerPurchaseAppleappstoreResponse" /> class.
        /// </summary>
        /// <param name="verification">verification (required).</param>
        /// <param name="rewards">rewards (required).</param>
        [Preserve]
        public PlayerPurchaseAppleappstoreResponse(PlayerPurchaseAppleappstoreResponseVerification verification = default(PlayerPurchaseAppleappstoreResponseVerification), PlayerPurchaseVirtualResponseRewards rewards = default(PlayerPurchaseVirtualResponseRewards))
        {
            // to ensure "verification" is required (not null)
            if (verification == null)
            {
                throw new ArgumentNullException("verification is a required property for PlayerPurchaseAppleappstoreResponse and cannot be null");
            }
            this.Verification = verification;
            // to ensure "rewards" is required (not null)
            if (rewards == null)
            {
                throw new ArgumentNullException("rewards is a required property for PlayerPurchaseAppleappstoreResponse and cannot be null");
            }
            this.Rewards = rewards;
        }
    }
}
