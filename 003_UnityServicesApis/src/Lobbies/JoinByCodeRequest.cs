using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Lobbies
{
    /// <summary>
    /// The body of a Join Lobby request using a lobby code.
    /// </summary>
    [DataContract(Name = "JoinByCodeRequest")]
    [Preserve]
    public class JoinByCodeRequest
    {
        /// <summary>
        /// The lobby code of the lobby to join.
        /// </summary>
        /// <value>The lobby code of the lobby to join.</value>
        [DataMember(Name = "lobbyCode", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string LobbyCode { get; set; }

        /// <summary>
        /// The player joining.
        /// </summary>
        /// <value>The player joining.</value>
        [DataMember(Name = "player", EmitDefaultValue = false)]
        [Preserve]
        public Player Player { get; set; }

        /// <summary>
        /// The password of the lobby, when it has one.
        /// </summary>
        /// <value>The password of the lobby, when it has one.</value>
        [DataMember(Name = "password", EmitDefaultValue = false)]
        [Preserve]
        public string Password { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoinByCodeRequest" /> class.
        /// </summary>
        /// <param name="lobbyCode">The lobby code of the lobby to join (required).</param>
        /// <param name="player">The player joining.</param>
        /// <param name="password">The password of the lobby, when it has one.</param>
        [Preserve]
        public JoinByCodeRequest(string lobbyCode = default(string), Player player = default(Player), string password = default(string))
        {
            // to ensure "lobbyCode" is required (not null)
            if (lobbyCode == null)
            {
                throw new ArgumentNullException("lobbyCode is a required property for JoinByCodeRequest and cannot be null");
            }
            this.LobbyCode = lobbyCode;
            this.Player = player;
            this.Password = password;
        }
    }
}
