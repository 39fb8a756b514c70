using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// Carries only the tier name. A null Tier is left out of the JSON because EmitDefaultValue is
    /// false.
    /// </summary>
    [DataContract(Name = "LeaderboardVersionTierScoresPage_allOf")]
    [Preserve]
    public class LeaderboardVersionTierScoresPageAllOf
    {
        /// <summary>
        /// Tier name
        /// </summary>
        [DataMember(Name = "tier", EmitDefaultValue = false)]
        [Preserve]
        public string Tier { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderboardVersionTierScoresPageAllOf" /> class.
        /// </summary>
        /// <param name="tier">Tier name.</param>
        [Preserve]
        public LeaderboardVersionTierScoresPageAllOf(string tier = null)
        {
            // No check is made, so a null tier is stored as given.
            this.Tier = tier;
        }
    }
}
