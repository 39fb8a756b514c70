using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Lobbies
{
    /// <summary>
    /// The body of an Update Lobby request. Only the fields that are set are changed.
    /// </summary>
    [DataContract(Name = "UpdateRequest")]
    [Preserve]
    public class UpdateRequest
    {
        /// <summary>
        /// The new name of the lobby.
        /// </summary>
        /// <value>The new name of the lobby.</value>
        [DataMember(Name = "name", EmitDefaultValue = false)]
        [Preserve]
        public string Name { get; set; }

        /// <summary>
        /// The new maximum number of players.
        /// </summary>
        /// <value>The new maximum number of players.</value>
        [DataMember(Name = "maxPlayers", EmitDefaultValue = false)]
        [Preserve]
        public int? MaxPlayers { get; set; }

        /// <summary>
        /// Whether the lobby becomes private.
        /// </summary>
        /// <value>Whether the lobby becomes private.</value>
        [DataMember(Name = "isPrivate", EmitDefaultValue = false)]
        [Preserve]
        public bool? IsPrivate { get; set; }

        /// <summary>
        /// Whether the lobby becomes locked.
        /// </summary>
        /// <value>Whether the lobby becomes locked.</value>
        [DataMember(Name = "isLocked", EmitDefaultValue = false)]
        [Preserve]
        public bool? IsLocked { get; set; }

        /// <summary>
        /// Custom properties to add or change; a null value removes the property.
        /// </summary>
        /// <value>Custom properties to add or change; a null value removes the property.</value>
        [DataMember(Name = "data", EmitDefaultValue = false)]
        [Preserve]
        public Dictionary<string, DataObject> Data { get; set; }

        /// <summary>
        /// The ID of the player that becomes host; it must be a member.
        /// </summary>
        /// <value>The ID of the player that becomes host; it must be a member.</value>
        [DataMember(Name = "hostId", EmitDefaultValue = false)]
        [Preserve]
        public string HostId { get; set; }

        /// <summary>
        /// The new password of the lobby.
        /// </summary>
        /// <value>The new password of the lobby.</value>
        [DataMember(Name = "password", EmitDefaultValue = false)]
        [Preserve]
        public string Password { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateRequest" /> class.
        /// </summary>
        /// <param name="name">The new name of the lobby.</param>
        /// <param name="maxPlayers">The new maximum number of players.</param>
        /// <param name="isPrivate">Whether the lobby becomes private.</param>
        /// <param name="isLocked">Whether the lobby becomes locked.</param>
        /// <param name="data">Custom properties to add or change; a null value removes the property.</param>
        /// <param name="hostId">The ID of the player that becomes host; it must be a member.</param>
        /// <param name="password">The new password of the lobby.</param>
        [Preserve]
        public UpdateRequest(string name = default(string), int? maxPlayers = default(int?), bool? isPrivate = default(bool?), bool? isLocked = default(bool?), Dictionary<string, DataObject> data = default(Dictionary<string, DataObject>), string hostId = default(string), string password = default(string))
        {
            this.Name = name;
            this.MaxPlayers = maxPlayers;
            this.IsPrivate = isPrivate;
            this.IsLocked = isLocked;
            this.Data = data;
            this.HostId = hostId;
            this.Password = password;
        }
    }
}
