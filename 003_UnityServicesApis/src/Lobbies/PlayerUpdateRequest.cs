using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Lobbies
{
    /// <summary>
    /// The body of an Update Player request. Only the fields that are set are changed.
    /// </summary>
    [DataContract(Name = "PlayerUpdateRequest")]
    [Preserve]
    public class PlayerUpdateRequest
    {
        /// <summary>
        /// The new connection information of the player.
        /// </summary>
        /// <value>The new connection information of the player.</value>
        [DataMember(Name = "connectionInfo", EmitDefaultValue = false)]
        [Preserve]
        public string ConnectionInfo { get; set; }

        /// <summary>
        /// Custom player properties to add or change; a null value removes the property.
        /// </summary>
        /// <value>Custom player properties to add or change; a null value removes the property.</value>
        [DataMember(Name = "data", EmitDefaultValue = false)]
        [Preserve]
        public Dictionary<string, PlayerDataObject> Data { get; set; }

        /// <summary>
        /// The Relay allocation ID of the player.
        /// </summary>
        /// <value>The Relay allocation ID of the player.</value>
        [DataMember(Name = "allocationId", EmitDefaultValue = false)]
        [Preserve]
        public string AllocationId { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerUpdateRequest" /> class.
        /// </summary>
        /// <param name="connectionInfo">The new connection information of the player.</param>
        /// <param name="data">Custom player properties to add or change; a null value removes the property.</param>
        /// <param name="allocationId">The Relay allocation ID of the player.</param>
        [Preserve]
        public PlayerUpdateRequest(string connectionInfo = default(string), Dictionary<string, PlayerDataObject> data = default(Dictionary<string, PlayerDataObject>), string allocationId = default(string))
        {
            this.ConnectionInfo = connectionInfo;
            this.Data = data;
            this.AllocationId = allocationId;
        }
    }
}
