using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Lobbies
{
    /// <summary>
    /// The body of a Create Lobby request.
    /// </summary>
    [DataContract(Name = "CreateRequest")]
    [Preserve]
    public class CreateRequest
    {
        /// <summary>
        /// The name of the lobby.
        /// </summary>
        /// <value>The name of the lobby.</value>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Name { get; set; }

        /// <summary>
        /// The maximum number of players allowed in the lobby.
        /// </summary>
        /// <value>The maximum number of players allowed in the lobby.</value>
        [DataMember(Name = "maxPlayers", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public int MaxPlayers { get; set; }

        /// <summary>
        /// Whether the lobby is private; private lobbies do not appear in query results.
        /// </summary>
        /// <value>Whether the lobby is private; private lobbies do not appear in query results.</value>
        [DataMember(Name = "isPrivate", EmitDefaultValue = false)]
        [Preserve]
        public bool? IsPrivate { get; set; }

        /// <summary>
        /// Whether the lobby is locked and takes no new players.
        /// </summary>
        /// <value>Whether the lobby is locked and takes no new players.</value>
        [DataMember(Name = "isLocked", EmitDefaultValue = false)]
        [Preserve]
        public bool? IsLocked { get; set; }

        /// <summary>
        /// The player creating the lobby, who becomes its host.
        /// </summary>
        /// <value>The player creating the lobby, who becomes its host.</value>
        [DataMember(Name = "player", EmitDefaultValue = false)]
        [Preserve]
        public Player Player { get; set; }

        /// <summary>
        /// Custom game-specific properties of the lobby.
        /// </summary>
        /// <value>Custom game-specific properties of the lobby.</value>
        [DataMember(Name = "data", EmitDefaultValue = false)]
        [Preserve]
        public Dictionary<string, DataObject> Data { get; set; }

        /// <summary>
        /// A password that players must give to join the lobby.
        /// </summary>
        /// <value>A password that players must give to join the lobby.</value>
        [DataMember(Name = "password", EmitDefaultValue = false)]
        [Preserve]
        public string Password { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateRequest" /> class.
        /// </summary>
        /// <param name="name">The name of the lobby (required).</param>
        /// <param name="maxPlayers">The maximum number of players allowed in the lobby (required).</param>
        /// <param name="isPrivate">Whether the lobby is private; private lobbies do not appear in query results.</param>
        /// <param name="isLocked">Whether the lobby is locked and takes no new players.</param>
        /// <param name="player">The player creating the lobby, who becomes its host.</param>
        /// <param name="data">Custom game-specific properties of the lobby.</param>
        /// <param name="password">A password that players must give to join the lobby.</param>
        [Preserve]
        public CreateRequest(string name = default(string), int maxPlayers = default(int), bool? isPrivate = default(bool?), bool? isLocked = default(bool?), Player player = default(Player), Dictionary<string, DataObject> data = default(Dictionary<string, DataObject>), string password = default(string))
        {
            // to ensure "name" is required (not null)
            if (name == null)
            {
                throw new ArgumentNullException("name is a required property for CreateRequest and cannot be null");
            }
            this.Name = name;
            this.MaxPlayers = maxPlayers;
            this.IsPrivate = isPrivate;
            this.IsLocked = isLocked;
            this.Player = player;
            this.Data = data;
            this.Password = password;
        }
    }
}
