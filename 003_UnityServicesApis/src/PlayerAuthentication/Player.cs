using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine.Scripting;
using UnityEngine;

namespace Unity.Services.Apis.PlayerAuthentication
{
    /// <summary>
    /// User object with data
    /// </summary>
    [DataContract(Name = "Player")]
    [Preserve]
    public class Player
    {

        /// <summary>
        /// Whether the account is disabled or not
        /// </summary>
        /// <value>Whether the account is disabled or not</value>
        [DataMember(Name="disabled", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public bool Disabled { get; set; }

        /// <summary>
        /// Gets or Sets ExternalIds
        /// </summary>
        [DataMember(Name="externalIds", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public List<ExternalId> ExternalIds { get; set; }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name="id", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string Id { get; set; }

        /// <summary>
        /// Username of the player
        /// </summary>
        /// <value>Username of the player</value>
        [DataMember(Name="username", EmitDefaultValue=false)]
        [Preserve()]
        public string Username { get; set; }

        /// <summary>
        /// User object with data
        /// </summary>
        /// <param name="disabled">Whether the account is disabled or not (required).</param>
        /// <param name="id">Id (required).</param>
        /// <param name="username">Username of the player.</param>
        [Preserve()]
        public Player(bool disabled = default(bool), List<ExternalId> externalIds = default(List<ExternalId>), string id = default(string), string username = default(string))
        {
            this.Disabled = disabled;
            // to ensure "externalIds" is required (not null)
            if (externalIds == null)
            {
                throw new ArgumentNullException("externalIds is a required property for Player and cannot be null");
            }
            else
            {
                this.ExternalIds = externalIds;
            }
            // to ensure "id" is required (not null)
            if (id == null)
            {
                throw new ArgumentNullException("id is a required property for Player and cannot be null");
            }
            else
            {
                this.Id = id;
            }
            this.Username = username;
        }
    }
}
