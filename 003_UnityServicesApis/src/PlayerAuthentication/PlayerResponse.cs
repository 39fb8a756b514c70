using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using UnityEngine.Scripting;
namespace Unity.Services.Apis.PlayerAuthentication
{
    [Preserve]
    [DataContract(Name = "PlayerResponse")]
    public class PlayerResponse
    {
        /// <summary>
        /// Gets or Sets Disabled
        /// </summary>
        [Preserve]
        [DataMember(Name = "disabled", IsRequired = true, EmitDefaultValue = true)]
        public bool Disabled { get; set; }
        /// <summary>
        /// Gets or Sets ExternalIds
        /// </summary>
        [Preserve]
        [DataMember(Name = "externalIds", IsRequired = true, EmitDefaultValue = true)]
        public List<ExternalId> ExternalIds { get; set; }
        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [Preserve]
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public string Id { get; set; }
        /// <summary>
        /// Gets or Sets CreatedAt
        /// </summary>
        [Preserve]
        [DataMember(Name = "createdAt", IsRequired = true, EmitDefaultValue = true)]
        public string CreatedAt { get; set; }
        /// <summary>
        /// Gets or Sets LastLoginAt
        /// </summary>
        [Preserve]
        [DataMember(Name = "lastLoginAt", IsRequired = true, EmitDefaultValue = true)]
        public string LastLoginAt { get; set; }
        /// <summary>
        /// Gets or Sets Usernamepassword
        /// </summary>
        [Preserve]
        [DataMember(Name = "usernamepassword", EmitDefaultValue = false)]
        public UsernamePasswordResponse Usernamepassword { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerResponse" /> class.
        /// </summary>
        /// <param name="disabled">disabled.</param>
        /// <param name="externalIds">externalIds.</param>
        /// <param name="id">id.</param>
        /// <param name="createdAt">createdAt.</param>
        /// <param name="lastLoginAt">lastLoginAt.</param>
        /// <param name="usernamepassword">usernamepassword.</param>
        [Preserve]
        public PlayerResponse(bool disabled = default(bool), List<ExternalId> externalIds = default(List<ExternalId>), string id = default(string), string createdAt = default(string), string lastLoginAt = default(string), UsernamePasswordResponse usernamepassword = default(UsernamePasswordResponse))
        {
            this.Disabled = disabled;
            // to ensure "externalIds" is required (not null)
            if (externalIds == null)
            {
                throw new ArgumentNullException("externalIds is a required property for PlayerResponse and cannot be null");
            }
            else
            {
                this.ExternalIds = externalIds;
            }
            // to ensure "id" is required (not null)
            if (id == null)
            {
                throw new ArgumentNullException("id is a required property for PlayerResponse and cannot be null");
            }
            else
            {
                this.Id = id;
            }
            // to ensure "createdAt" is required (not null)
            if (createdAt == null)
            {
                throw new ArgumentNullException("createdAt is a required property for PlayerResponse and cannot be null");
            }
            else
            {
                this.CreatedAt = createdAt;
            }
            // to ensure "lastLoginAt" is required (not null)
            if (lastLoginAt == null)
            {
                throw new ArgumentNullException("lastLoginAt is a required property for PlayerResponse and cannot be null");
            }
            else
            {
                this.LastLoginAt = lastLoginAt;
            }
            this.Usernamepassword = usernamepassword;
        }
    }
}
