using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Matchmaker
{
    /// <summary>
    /// Describes the match outcome. It can be a team-based or player-based match.
    /// </summary>
    [DataContract(Name = "MatchProperties")]
    [Preserve]
    public class MatchProperties
    {
        /// <summary>
        /// Gets or Sets Teams
        /// </summary>
        [DataMember(Name = "teams", EmitDefaultValue = false)]
        [Preserve]
        public List<Team> Teams { get; set; }

        /// <summary>
        /// Gets or Sets Players
        /// </summary>
        [DataMember(Name = "players", EmitDefaultValue = false)]
        [Preserve]
        public List<Player> Players { get; set; }

        /// <summary>
        /// Gets or Sets Region
        /// </summary>
        [DataMember(Name = "region", EmitDefaultValue = false)]
        [Preserve]
        public string Region { get; set; }

        /// <summary>
        /// Gets or Sets BackfillTicketId
        /// </summary>
        [DataMember(Name = "backfillTicketId", EmitDefaultValue = false)]
        [Preserve]
        public string BackfillTicketId { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MatchProperties" /> class.
        /// </summary>
        /// <param name="teams">teams.</param>
        /// <param name="players">players.</param>
        /// <param name="region">region.</param>
        /// <param name="backfillTicketId">backfillTicketId.</param>
        [Preserve]
        public MatchProperties(List<Team> teams = default, List<Player> players = default, string region = default, string backfillTicketId = default)
        {
            // All arguments are optional and none is checked, so a match may carry teams, players,
            // both or neither. Null members are dropped from JSON because EmitDefaultValue is
            // false.
            this.Teams = teams;
            this.Players = players;
            this.Region = region;
            // A null BackfillTicketId is omitted here. The same field on MatchmakingResults is
            // written as an explicit null instead.
            this.BackfillTicketId = backfillTicketId;
        }
    }
}
