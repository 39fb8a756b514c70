using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Matchmaker
{
    /// <summary>
    /// Match outcome about teams.
    /// </summary>
    [DataContract(Name = "Team")]
    [Preserve]
    public class Team
    {
        /// <summary>
        /// Team name.
        /// </summary>
        /// <value>Team name.</value>
        [DataMember(Name = "teamName", EmitDefaultValue = false)]
        [Preserve]
        public string TeamName { get; set; }

        /// <summary>
        /// Team identifier.
        /// </summary>
        /// <value>Team identifier.</value>
        [DataMember(Name = "teamId", EmitDefaultValue = false)]
        [Preserve]
        public string TeamId { get; set; }

        /// <summary>
        /// Player identifiers on the team.
        /// </summary>
        /// <value>Player identifiers on the team.</value>
        [DataMember(Name = "playerIds", EmitDefaultValue = false)]
        [Preserve]
        public List<string> PlayerIds { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Team" /> class.
        /// </summary>
        /// <param name="teamName">Team name..</param>
        /// <param name="teamId">Team identifier..</param>
        /// <param name="playerIds">Player identifiers on the team..</param>
        [Preserve]
        public Team(string teamName = default, string teamId = default, List<string> playerIds = default)
        {
            // No member is checked, so a team may lack a name, id or player list. PlayerIds holds
            // identifier strings, not Player objects. Null members are dropped from JSON, since
            // EmitDefaultValue is false.
            this.TeamName = teamName;
            this.TeamId = teamId;
            this.PlayerIds = playerIds;
        }
    }
}
