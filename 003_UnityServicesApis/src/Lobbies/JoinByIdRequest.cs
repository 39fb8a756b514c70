using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Lobbies
{
    /// <summary>
    /// The body of a Join Lobby request using the lobby ID.
    /// </summary>
    [DataContract(Name = "JoinByIdRequest")]
    [Preserve]
    public class JoinByIdRequest
    {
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
        /// Initializes a new instance of the <see cref="JoinByIdRequest" /> class.
        /// </summary>
        /// <param name="player">The player joining.</param>
        /// <param name="password">The password of the lobby, when it has one.</param>
        [Preserve]
        public JoinByIdRequest(Player player = default(Player), string password = default(string))
        {
            this.Player = player;
            this.Password = password;
        }
    }
}
