using System;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine.Scripting;
using UnityEngine;

namespace Unity.Services.Apis.PlayerAuthentication
{
    /// <summary>
    /// Converts Player ID Token into a game specific token
    /// </summary>
    [DataContract(Name = "CustomIDRequest")]
    [Preserve]
    public class CustomIDRequest
    {

        /// <summary>
        /// The game specific ID of any length that can be utilized to identify player from the game&#39;s perspective
        /// </summary>
        /// <value>The game specific ID of any length that can be utilized to identify player from the game&#39;s perspective</value>
        [DataMember(Name="externalId", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string ExternalId { get; set; }

        /// <summary>
        /// Determines if athenticating CustomId will check if account exists. If true, it will authenticate and return a valid authentication response. If false and account exists, it will return AlreadyLinked error. If false and account doesn&#39;t exist, it will create a new account and and return valid authentication response.
        /// </summary>
        /// <value>Determines if athenticating CustomId will check if account exists. If true, it will authenticate and return a valid authentication response. If false and account exists, it will return AlreadyLinked error. If false and account doesn&#39;t exist, it will create a new account and and return valid authentication response.</value>
        [DataMember(Name="signInOnly", EmitDefaultValue=true)]
        [Preserve()]
        public bool SignInOnly { get; set; }

        /// <summary>
        /// The Player ID Token. When utilizing SSO, a session must be present in your client with verified player data.
        /// </summary>
        /// <value>The Player ID Token. When utilizing SSO, a session must be present in your client with verified player data.</value>
        [DataMember(Name="accessToken", EmitDefaultValue=false)]
        [Preserve()]
        public string AccessToken { get; set; }

        /// <summary>
        /// Converts Player ID Token into a game specific token
        /// </summary>
        /// <param name="externalId">The game specific ID of any length that can be utilized to identify player from the game&#39;s perspective (required).</param>
        /// <param name="signInOnly">Determines if athenticating CustomId will check if account exists. If true, it will authenticate and return a valid authentication response. If false and account exists, it will return AlreadyLinked error. If false and account doesn&#39;t exist, it will create a new account and and return valid authentication response. (default to false).</param>
        /// <param name="accessToken">The Player ID Token. When utilizing SSO, a session must be present in your client with verified player data..</param>
        [Preserve()]
        public CustomIDRequest(string externalId = default(string), bool signInOnly = false, string accessToken = default(string))
        {
            // to ensure "externalId" is required (not null)
            if (externalId == null)
            {
                throw new ArgumentNullException("externalId is a required property for CustomIDRequest and cannot be null");
            }
            else
            {
                this.ExternalId = externalId;
            }
            this.SignInOnly = signInOnly;
            this.AccessToken = accessToken;
        }
    }
}
