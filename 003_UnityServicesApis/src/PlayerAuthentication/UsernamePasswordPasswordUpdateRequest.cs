using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using UnityEngine.Scripting;
namespace Unity.Services.Apis.PlayerAuthentication
{
    [Preserve]
    [DataContract(Name = "UsernamePasswordPasswordUpdateRequest")]
    public class UsernamePasswordPasswordUpdateRequest
    {
        /// <summary>
        /// Gets or Sets Password
        /// </summary>
        [Preserve]
        [DataMember(Name = "password", IsRequired = true, EmitDefaultValue = true)]
        public string Password { get; set; }
        /// <summary>
        /// Gets or Sets NewPassword
        /// </summary>
        [Preserve]
        [DataMember(Name = "newPassword", IsRequired = true, EmitDefaultValue = true)]
        public string NewPassword { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="UsernamePasswordPasswordUpdateRequest" /> class.
        /// </summary>
        /// <param name="password">password.</param>
        /// <param name="newPassword">newPassword.</param>
        [Preserve]
        public UsernamePasswordPasswordUpdateRequest(string password = default(string), string newPassword = default(string))
        {
            // to ensure "password" is required (not null)
            if (password == null)
            {
                throw new ArgumentNullException("password is a required property for UsernamePasswordPasswordUpdateRequest and cannot be null");
            }
            else
            {
                this.Password = password;
            }
            // to ensure "newPassword" is required (not null)
            if (newPassword == null)
            {
                throw new ArgumentNullException("newPassword is a required property for UsernamePasswordPasswordUpdateRequest and cannot be null");
            }
            else
            {
                this.NewPassword = newPassword;
            }
        }
    }
}
