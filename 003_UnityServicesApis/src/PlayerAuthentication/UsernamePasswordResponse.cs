using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using UnityEngine.Scripting;
namespace Unity.Services.Apis.PlayerAuthentication
{
    [Preserve]
    [DataContract(Name = "UsernamePasswordResponse")]
    public class UsernamePasswordResponse
    {
        /// <summary>
        /// Gets or Sets Username
        /// </summary>
        [Preserve]
        [DataMember(Name = "username", IsRequired = true, EmitDefaultValue = true)]
        public string Username { get; set; }
        /// <summary>
        /// Gets or Sets CreatedAt
        /// </summary>
        [Preserve]
        [DataMember(Name = "createdAt", EmitDefaultValue = false)]
        public string CreatedAt { get; set; }
        /// <summary>
        /// Gets or Sets LastLoginAt
        /// </summary>
        [Preserve]
        [DataMember(Name = "lastLoginAt", EmitDefaultValue = false)]
        public string LastLoginAt { get; set; }
        /// <summary>
        /// Gets or Sets PasswordUpdatedAt
        /// </summary>
        [Preserve]
        [DataMember(Name = "passwordUpdatedAt", EmitDefaultValue = false)]
        public string PasswordUpdatedAt { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="UsernamePasswordResponse" /> class.
        /// </summary>
        /// <param name="username">username.</param>
        /// <param name="createdAt">createdAt.</param>
        /// <param name="lastLoginAt">lastLoginAt.</param>
        /// <param name="passwordUpdatedAt">passwordUpdatedAt.</param>
        [Preserve]
        public UsernamePasswordResponse(string username = default(string), string createdAt = default(string), string lastLoginAt = default(string), string passwordUpdatedAt = default(string))
        {
            // to ensure "username" is required (not null)
            if (username == null)
            {
                throw new ArgumentNullException("username is a required property for UsernamePasswordResponse and cannot be null");
            }
            else
            {
                this.Username = username;
            }
            this.CreatedAt = createdAt;
            this.LastLoginAt = lastLoginAt;
            this.PasswordUpdatedAt = passwordUpdatedAt;
        }
    }
}
