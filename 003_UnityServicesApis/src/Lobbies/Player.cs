using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Lobbies
{
    /// <summary>
    /// Information about a specific player in a lobby.
    /// </summary>
    [DataContract(Name = "Player")]
    [Preserve]
    public class Player
    {
        /// <summary>
        /// The unique ID of the player.
        /// </summary>
        /// <value>The unique ID of the player.</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Id { get; set; }

        /// <summary>
        /// Connection information for the player (for example its address).
        /// </summary>
        /// <value>Connection information for the player (for example its address).</value>
        [DataMember(Name = "connectionInfo", EmitDefaultValue = false)]
        [Preserve]
        public string ConnectionInfo { get; set; }

        /// <summary>
        /// Custom game-specific properties of the player.
        /// </summary>
        /// <value>Custom game-specific properties of the player.</value>
        [DataMember(Name = "data", EmitDefaultValue = false)]
        [Preserve]
        public Dictionary<string, PlayerDataObject> Data { get; set; }

        /// <summary>
        /// The Relay allocation ID of the player, if any.
        /// </summary>
        /// <value>The Relay allocation ID of the player, if any.</value>
        [DataMember(Name = "allocationId", EmitDefaultValue = false)]
        [Preserve]
        public string AllocationId { get; set; }

        /// <summary>
        /// When the player joined the lobby (UTC).
        /// </summary>
        /// <value>When the player joined the lobby (UTC).</value>
        [DataMember(Name = "joined", EmitDefaultValue = false)]
        [Preserve]
        public DateTime? Joined { get; set; }

        /// <summary>
        /// When the player was last updated (UTC).
        /// </summary>
        /// <value>When the player was last updated (UTC).</value>
        [DataMember(Name = "lastUpdated", EmitDefaultValue = false)]
        [Preserve]
        public DateTime? LastUpdated { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Player" /> class.
        /// </summary>
        /// <param name="id">The unique ID of the player (required).</param>
        /// <param name="connectionInfo">Connection information for the player (for example its address).</param>
        /// <param name="data">Custom game-specific properties of the player.</param>
        /// <param name="allocationId">The Relay allocation ID of the player, if any.</param>
        /// <param name="joined">When the player joined the lobby (UTC).</param>
        /// <param name="lastUpdated">When the player was last updated (UTC).</param>
        [Preserve]
        public Player(string id = default(string), string connectionInfo = default(string), Dictionary<string, PlayerDataObject> data = default(Dictionary<string, PlayerDataObject>), string allocationId = default(string), DateTime? joined = default(DateTime?), DateTime? lastUpdated = default(DateTime?))
        {
            // to ensure "id" is required (not null)
            if (id == null)
            {
                throw new ArgumentNullException("id is a required property for Player and cannot be null");
            }
            this.Id = id;
            this.ConnectionInfo = connectionInfo;
            this.Data = data;
            this.AllocationId = allocationId;
            this.Joined = joined;
            this.LastUpdated = lastUpdated;
        }
    }
}
