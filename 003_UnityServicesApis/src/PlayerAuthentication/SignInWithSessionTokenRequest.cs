using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using UnityEngine.Scripting;
namespace Unity.Services.Apis.PlayerAuthentication
{
    [Preserve]
    [DataContract(Name = "SignInWithSessionTokenRequest")]
    public class SignInWithSessionTokenRequest
    {
        /// <summary>
        /// Gets or Sets Nonce
        /// </summary>
        [Preserve]
        [DataMember(Name = "nonce", EmitDefaultValue = false)]
        public string Nonce { get; set; }
        /// <summary>
        /// Gets or Sets SessionToken
        /// </summary>
        [Preserve]
        [DataMember(Name = "sessionToken", IsRequired = true, EmitDefaultValue = true)]
        public string SessionToken { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="SignInWithSessionTokenRequest" /> class.
        /// </summary>
        /// <param name="nonce">nonce.</param>
        /// <param name="sessionToken">sessionToken.</param>
        [Preserve]
        public SignInWithSessionTokenRequest(string nonce = default(string), string sessionToken = default(string))
        {
            // to ensure "sessionToken" is required (not null)
            if (sessionToken == null)
            {
                throw new ArgumentNullException("sessionToken is a required property for SignInWithSessionTokenRequest and cannot be null");
            }
            else
            {
                this.SessionToken = sessionToken;
            }
            this.Nonce = nonce;
        }
    }
}
