using System;
using System.Runtime.Serialization;
using UnityEngine.Scripting;
using UnityEngine;

namespace Unity.Services.Apis.PlayerAuthentication
{
    /// <summary>
    /// Response to link a user with an external identity. Don&#39;t provide sessionToken as it doesn&#39;t get returned. Use the idToken and override getAuthorizationToken() as per the usual signIn function.
    /// </summary>
    [DataContract(Name = "LinkExternalIdResponse")]
    [Preserve]
    public class LinkExternalIdResponse
    {

        /// <summary>
        /// Gets or Sets User
        /// </summary>
        [DataMember(Name="user", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public Player User { get; set; }

        /// <summary>
        /// UUID-like value corresponding to a player.
        /// </summary>
        /// <value>UUID-like value corresponding to a player.</value>
        [DataMember(Name="userId", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string UserId { get; set; }

        /// <summary>
        /// Response to link a user with an external identity. Don&#39;t provide sessionToken as it doesn&#39;t get returned. Use the idToken and override getAuthorizationToken() as per the usual signIn function.
        /// </summary>
        /// <param name="user">user (required).</param>
        /// <param name="userId">UUID-like value corresponding to a player. (required).</param>
        [Preserve()]
        public LinkExternalIdResponse(Player user = default(Player), string userId = default(string))
        {
            // to ensure "user" is required (not null)
            if (user == null)
            {
                throw new ArgumentNullException("user is a required property for LinkExternalIdResponse and cannot be null");
            }
            else
            {
                this.User = user;
            }
            // to ensure "userId" is required (not null)
            if (userId == null)
            {
                throw new ArgumentNullException("userId is a required property for LinkExternalIdResponse and cannot be null");
            }
            else
            {
                this.UserId = userId;
            }
        }
    }
}
