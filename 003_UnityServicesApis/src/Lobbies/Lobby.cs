using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Lobbies
{
    /// <summary>
    /// Data about an individual lobby.
    /// </summary>
    [DataContract(Name = "Lobby")]
    [Preserve]
    public class Lobby
    {
        /// <summary>
        /// The unique ID of the lobby.
        /// </summary>
        /// <value>The unique ID of the lobby.</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Id { get; set; }

        /// <summary>
        /// A short code that players can use to join the lobby; only set for the host.
        /// </summary>
        /// <value>A short code that players can use to join the lobby; only set for the host.</value>
        [DataMember(Name = "lobbyCode", EmitDefaultValue = false)]
        [Preserve]
        public string LobbyCode { get; set; }

        /// <summary>
        /// The Unity project ID of the game.
        /// </summary>
        /// <value>The Unity project ID of the game.</value>
        [DataMember(Name = "upid", EmitDefaultValue = false)]
        [Preserve]
        public string Upid { get; set; }

        /// <summary>
        /// The ID of the environment this lobby exists in.
        /// </summary>
        /// <value>The ID of the environment this lobby exists in.</value>
        [DataMember(Name = "environmentId", EmitDefaultValue = false)]
        [Preserve]
        public string EnvironmentId { get; set; }

        /// <summary>
        /// The name of the lobby.
        /// </summary>
        /// <value>The name of the lobby.</value>
        [DataMember(Name = "name", EmitDefaultValue = true)]
        [Preserve]
        public string Name { get; set; }

        /// <summary>
        /// The maximum number of players that can be members of the lobby.
        /// </summary>
        /// <value>The maximum number of players that can be members of the lobby.</value>
        [DataMember(Name = "maxPlayers", EmitDefaultValue = true)]
        [Preserve]
        public int MaxPlayers { get; set; }

        /// <summary>
        /// The number of remaining open slots for players.
        /// </summary>
        /// <value>The number of remaining open slots for players.</value>
        [DataMember(Name = "availableSlots", EmitDefaultValue = true)]
        [Preserve]
        public int AvailableSlots { get; set; }

        /// <summary>
        /// Whether the lobby is private; private lobbies do not appear in query results.
        /// </summary>
        /// <value>Whether the lobby is private; private lobbies do not appear in query results.</value>
        [DataMember(Name = "isPrivate", EmitDefaultValue = true)]
        [Preserve]
        public bool IsPrivate { get; set; }

        /// <summary>
        /// Whether the lobby is locked; a locked lobby takes no new players.
        /// </summary>
        /// <value>Whether the lobby is locked; a locked lobby takes no new players.</value>
        [DataMember(Name = "isLocked", EmitDefaultValue = true)]
        [Preserve]
        public bool IsLocked { get; set; }

        /// <summary>
        /// Whether joining the lobby needs a password.
        /// </summary>
        /// <value>Whether joining the lobby needs a password.</value>
        [DataMember(Name = "hasPassword", EmitDefaultValue = true)]
        [Preserve]
        public bool HasPassword { get; set; }

        /// <summary>
        /// The members of the lobby.
        /// </summary>
        /// <value>The members of the lobby.</value>
        [DataMember(Name = "players", EmitDefaultValue = true)]
        [Preserve]
        public List<Player> Players { get; set; }

        /// <summary>
        /// Custom game-specific properties of the lobby.
        /// </summary>
        /// <value>Custom game-specific properties of the lobby.</value>
        [DataMember(Name = "data", EmitDefaultValue = false)]
        [Preserve]
        public Dictionary<string, DataObject> Data { get; set; }

        /// <summary>
        /// The ID of the player that is the lobby host.
        /// </summary>
        /// <value>The ID of the player that is the lobby host.</value>
        [DataMember(Name = "hostId", EmitDefaultValue = true)]
        [Preserve]
        public string HostId { get; set; }

        /// <summary>
        /// When the lobby was created (UTC).
        /// </summary>
        /// <value>When the lobby was created (UTC).</value>
        [DataMember(Name = "created", EmitDefaultValue = true)]
        [Preserve]
        public DateTime Created { get; set; }

        /// <summary>
        /// When the lobby was last updated (UTC).
        /// </summary>
        /// <value>When the lobby was last updated (UTC).</value>
        [DataMember(Name = "lastUpdated", EmitDefaultValue = true)]
        [Preserve]
        public DateTime LastUpdated { get; set; }

        /// <summary>
        /// The version of the lobby; it goes up by one on every change.
        /// </summary>
        /// <value>The version of the lobby; it goes up by one on every change.</value>
        [DataMember(Name = "version", EmitDefaultValue = true)]
        [Preserve]
        public int Version { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Lobby" /> class.
        /// </summary>
        /// <param name="id">The unique ID of the lobby (required).</param>
        /// <param name="lobbyCode">A short code that players can use to join the lobby; only set for the host.</param>
        /// <param name="upid">The Unity project ID of the game.</param>
        /// <param name="environmentId">The ID of the environment this lobby exists in.</param>
        /// <param name="name">The name of the lobby.</param>
        /// <param name="maxPlayers">The maximum number of players that can be members of the lobby.</param>
        /// <param name="availableSlots">The number of remaining open slots for players.</param>
        /// <param name="isPrivate">Whether the lobby is private; private lobbies do not appear in query results.</param>
        /// <param name="isLocked">Whether the lobby is locked; a locked lobby takes no new players.</param>
        /// <param name="hasPassword">Whether joining the lobby needs a password.</param>
        /// <param name="players">The members of the lobby.</param>
        /// <param name="data">Custom game-specific properties of the lobby.</param>
        /// <param name="hostId">The ID of the player that is the lobby host.</param>
        /// <param name="created">When the lobby was created (UTC).</param>
        /// <param name="lastUpdated">When the lobby was last updated (UTC).</param>
        /// <param name="version">The version of the lobby; it goes up by one on every change.</param>
        [Preserve]
        public Lobby(string id = default(string), string lobbyCode = default(string), string upid = default(string), string environmentId = default(string), string name = default(string), int maxPlayers = default(int), int availableSlots = default(int), bool isPrivate = default(bool), bool isLocked = default(bool), bool hasPassword = default(bool), List<Player> players = default(List<Player>), Dictionary<string, DataObject> data = default(Dictionary<string, DataObject>), string hostId = default(string), DateTime created = default(DateTime), DateTime lastUpdated = default(DateTime), int version = default(int))
        {
            // to ensure "id" is required (not null)
            if (id == null)
            {
                throw new ArgumentNullException("id is a required property for Lobby and cannot be null");
            }
            this.Id = id;
            this.LobbyCode = lobbyCode;
            this.Upid = upid;
            this.EnvironmentId = environmentId;
            this.Name = name;
            this.MaxPlayers = maxPlayers;
            this.AvailableSlots = availableSlots;
            this.IsPrivate = isPrivate;
            this.IsLocked = isLocked;
            this.HasPassword = hasPassword;
            this.Players = players;
            this.Data = data;
            this.HostId = hostId;
            this.Created = created;
            this.LastUpdated = lastUpdated;
            this.Version = version;
        }
    }
}
