using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// PlayerPurchaseGoogleplaystoreResponse
    /// </summary>
    [Preserve]
    [DataContract(Name = "player-purchase-googleplaystore-response")]
    public class PlayerPurchaseGoogleplaystoreResponse
    {
        /// <summary>
        /// Gets or Sets Verification
        /// </summary>
        [Preserve]
        [DataMember(Name = "verification", IsRequired = true, EmitDefaultValue = true)]
        public PlayerPurchaseGoogleplaystoreResponseVerification Verification { get; set; }

        /// <summary>
        /// Gets or Sets Rewards
        /// </summary>
        [Preserve]
        [DataMember(Name = "rewards", IsRequired = true, EmitDefaultValue = true)]
        public PlayerPurchaseGoogleplaystoreResponseRewards Rewards { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerPurchaseGoogleplaystoreResponse" /> class./>
        /// </summary>
        [Preserve]
        public PlayerPurchaseGoogleplaystoreResponse(PlayerPurchaseGoogleplaystoreResponseVerification verification = default(PlayerPurchaseGoogleplaystoreResponseVerification), PlayerPurchaseGoogleplaystoreResponseRewards rewards = default(PlayerPurchaseGoogleplaystoreResponseRewards))
        {
            // to ensure "verification" is required (not null)
            if (verification == null)
            {
                // Both parts are required, so a response always carries the verification outcome
                // and the rewards together. Verification is checked first, so when both are
                // missing the exception names verification.
                throw new ArgumentNullException("verification is a required property for PlayerPurchaseGoogleplaystoreResponse and cannot be null");
            }
            Verification = verification;
            // to ensure "rewards" is required (not null)
            if (rewards == null)
            {
                throw new ArgumentNullException("rewards is a required property for PlayerPurchaseGoogleplaystoreResponse and cannot be null");
            }
            // Both objects are kept by reference, not copied, so later changes to them show
            // through this response.
            Rewards = rewards;
        }
    }

}
