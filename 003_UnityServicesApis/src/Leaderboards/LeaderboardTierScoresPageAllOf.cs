using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// Carries only the tier name, and a null Tier is omitted on write.
    /// </summary>
    [DataContract(Name = "LeaderboardTierScoresPage_allOf")]
    [Preserve]
    public class LeaderboardTierScoresPageAllOf
    {

        /// <summary>
        /// Gets or Sets Tier
        /// </summary>
        [DataMember(Name = "tier", EmitDefaultValue = false)]
        [Preserve]
        public string Tier { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderboardTierScoresPageAllOf" /> class.
        /// </summary>
        /// <param name="tier">tier.</param>
        [Preserve]
        public LeaderboardTierScoresPageAllOf(string tier = null)
        {
            this.Tier = tier;
        }
    }
}
