using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Lobbies
{
    /// <summary>
    /// The body of a Bulk Update request: several changes to one lobby applied together.
    /// </summary>
    [DataContract(Name = "BulkUpdateRequest")]
    [Preserve]
    public class BulkUpdateRequest
    {
        /// <summary>
        /// Changes to the lobby itself.
        /// </summary>
        /// <value>Changes to the lobby itself.</value>
        [DataMember(Name = "lobbyUpdate", EmitDefaultValue = false)]
        [Preserve]
        public UpdateRequest LobbyUpdate { get; set; }

        /// <summary>
        /// Changes to players, by player ID.
        /// </summary>
        /// <value>Changes to players, by player ID.</value>
        [DataMember(Name = "playerUpdates", EmitDefaultValue = false)]
        [Preserve]
        public Dictionary<string, PlayerUpdateRequest> PlayerUpdates { get; set; }

        /// <summary>
        /// Players to add to the lobby.
        /// </summary>
        /// <value>Players to add to the lobby.</value>
        [DataMember(Name = "playersToAdd", EmitDefaultValue = false)]
        [Preserve]
        public List<Player> PlayersToAdd { get; set; }

        /// <summary>
        /// IDs of players to remove from the lobby.
        /// </summary>
        /// <value>IDs of players to remove from the lobby.</value>
        [DataMember(Name = "playerIdsToRemove", EmitDefaultValue = false)]
        [Preserve]
        public List<string> PlayerIdsToRemove { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BulkUpdateRequest" /> class.
        /// </summary>
        /// <param name="lobbyUpdate">Changes to the lobby itself.</param>
        /// <param name="playerUpdates">Changes to players, by player ID.</param>
        /// <param name="playersToAdd">Players to add to the lobby.</param>
        /// <param name="playerIdsToRemove">IDs of players to remove from the lobby.</param>
        [Preserve]
        public BulkUpdateRequest(UpdateRequest lobbyUpdate = default(UpdateRequest), Dictionary<string, PlayerUpdateRequest> playerUpdates = default(Dictionary<string, PlayerUpdateRequest>), List<Player> playersToAdd = default(List<Player>), List<string> playerIdsToRemove = default(List<string>))
        {
            this.LobbyUpdate = lobbyUpdate;
            this.PlayerUpdates = playerUpdates;
            this.PlayersToAdd = playersToAdd;
            this.PlayerIdsToRemove = playerIdsToRemove;
        }
    }
}
