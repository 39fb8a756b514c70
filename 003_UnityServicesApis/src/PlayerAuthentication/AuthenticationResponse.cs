using System;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine.Scripting;
using UnityEngine;

namespace Unity.Services.Apis.PlayerAuthentication
{
    /// <summary>
    /// Response to a signIn. You can use the idToken in the Cloud Save SDK at the request level if you need to, or via setGlobalHeaders(). Please see need to know section about tokens. ## Need To Know  An idToken and a userId are generated.  See JWT.io for more details on JWTs themselves. When sending idToken to another service from the client, ensure you clone the request objext before modifying the headers.  ## About sessionToken  The session token has been migrated to its own endpoint as the session token can be refresh without the rest of this combination. Please see /v1/session/refresh .
    /// </summary>
    [DataContract(Name = "AuthenticationResponse")]
    [Preserve]
    public class AuthenticationResponse
    {

        /// <summary>
        /// Validity timestamp for the idToken in seconds
        /// </summary>
        /// <value>Validity timestamp for the idToken in seconds</value>
        [DataMember(Name="expiresIn", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public int ExpiresIn { get; set; }

        /// <summary>
        /// JSON Web token
        /// </summary>
        /// <value>JSON Web token</value>
        [DataMember(Name="idToken", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string IdToken { get; set; }

        [DataMember(Name="sessionToken", EmitDefaultValue=false)]
        [Preserve()]
        public string SessionToken { get; set; }

        [DataMember(Name="lastNotificationDate", EmitDefaultValue=false)]
        [Preserve()]
        public string LastNotificationDate { get; set; }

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
        /// Response to a signIn. You can use the idToken in the Cloud Save SDK at the request level if you need to, or via setGlobalHeaders(). Please see need to know section about tokens. ## Need To Know  An idToken and a userId are generated.  See JWT.io for more details on JWTs themselves. When sending idToken to another service from the client, ensure you clone the request objext before modifying the headers.  ## About sessionToken  The session token has been migrated to its own endpoint as the session token can be refresh without the rest of this combination. Please see /v1/session/refresh .
        /// </summary>
        /// <param name="expiresIn">Validity timestamp for the idToken in seconds (required).</param>
        /// <param name="idToken">JSON Web token (required).</param>
        /// <param name="user">user (required).</param>
        /// <param name="userId">UUID-like value corresponding to a player. (required).</param>
        [Preserve()]
        public AuthenticationResponse(int expiresIn = default(int), string idToken = default(string), string sessionToken = default(string), string lastNotificationDate = default(string), Player user = default(Player), string userId = default(string))
        {
            this.ExpiresIn = expiresIn;
            // to ensure "idToken" is required (not null)
            if (idToken == null)
            {
                throw new ArgumentNullException("idToken is a required property for AuthenticationResponse and cannot be null");
            }
            else
            {
                this.IdToken = idToken;
            }
            // to ensure "user" is required (not null)
            if (user == null)
            {
                throw new ArgumentNullException("user is a required property for AuthenticationResponse and cannot be null");
            }
            else
            {
                this.User = user;
            }
            // to ensure "userId" is required (not null)
            if (userId == null)
            {
                throw new ArgumentNullException("userId is a required property for AuthenticationResponse and cannot be null");
            }
            else
            {
                this.UserId = userId;
            }
            this.SessionToken = sessionToken;
            this.LastNotificationDate = lastNotificationDate;
        }
    }
}
