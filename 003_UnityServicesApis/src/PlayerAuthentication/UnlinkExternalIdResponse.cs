using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using UnityEngine.Scripting;
namespace Unity.Services.Apis.PlayerAuthentication
{
    [Preserve]
    [DataContract(Name = "UnlinkExternalIdResponse")]
    public class UnlinkExternalIdResponse
    {
        /// <summary>
        /// Gets or Sets User
        /// </summary>
        [Preserve]
        [DataMember(Name = "user", IsRequired = true, EmitDefaultValue = true)]
        public Player User { get; set; }
        /// <summary>
        /// Gets or Sets UserId
        /// </summary>
        [Preserve]
        [DataMember(Name = "userId", IsRequired = true, EmitDefaultValue = true)]
        public string UserId { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="UnlinkExternalIdResponse" /> class.
        /// </summary>
        /// <param name="user">user.</param>
        /// <param name="userId">userId.</param>
        [Preserve]
        public UnlinkExternalIdResponse(Player user = default(Player), string userId = default(string))
        {
            // to ensure "user" is required (not null)
            if (user == null)
            {
                throw new ArgumentNullException("user is a required property for UnlinkExternalIdResponse and cannot be null");
            }
            else
            {
                this.User = user;
            }
            // to ensure "userId" is required (not null)
            if (userId == null)
            {
                throw new ArgumentNullException("userId is a required property for UnlinkExternalIdResponse and cannot be null");
            }
            else
            {
                this.UserId = userId;
            }
        }
    }
}
