using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using UnityEngine.Scripting;
namespace Unity.Services.Apis.PlayerAuthentication
{
    [Preserve]
    [DataContract(Name = "SignInWithExternalTokenRequest")]
    public class SignInWithExternalTokenRequest
    {
        /// <summary>
        /// Gets or Sets Nonce
        /// </summary>
        [Preserve]
        [DataMember(Name = "nonce", EmitDefaultValue = false)]
        public string Nonce { get; set; }
        /// <summary>
        /// Gets or Sets SignInOnly
        /// </summary>
        [Preserve]
        [DataMember(Name = "signInOnly", EmitDefaultValue = true)]
        public bool SignInOnly { get; set; }
        /// <summary>
        /// Gets or Sets Token
        /// </summary>
        [Preserve]
        [DataMember(Name = "token", IsRequired = true, EmitDefaultValue = true)]
        public string Token { get; set; }
        /// <summary>
        /// Gets or Sets OculusConfig
        /// </summary>
        [Preserve]
        [DataMember(Name = "oculusConfig", EmitDefaultValue = false)]
        public OculusConfig OculusConfig { get; set; }
        /// <summary>
        /// Gets or Sets AppleGameCenterConfig
        /// </summary>
        [Preserve]
        [DataMember(Name = "appleGameCenterConfig", EmitDefaultValue = false)]
        public AppleGameCenterConfig AppleGameCenterConfig { get; set; }
        /// <summary>
        /// Gets or Sets SteamConfig
        /// </summary>
        [Preserve]
        [DataMember(Name = "steamConfig", EmitDefaultValue = false)]
        public SteamConfig SteamConfig { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="SignInWithExternalTokenRequest" /> class.
        /// </summary>
        /// <param name="nonce">nonce.</param>
        /// <param name="signInOnly">signInOnly (default to false).</param>
        /// <param name="token">token.</param>
        /// <param name="oculusConfig">oculusConfig.</param>
        /// <param name="appleGameCenterConfig">appleGameCenterConfig.</param>
        /// <param name="steamConfig">steamConfig.</param>
        [Preserve]
        public SignInWithExternalTokenRequest(string nonce = default(string), bool signInOnly = false, string token = default(string), OculusConfig oculusConfig = default(OculusConfig), AppleGameCenterConfig appleGameCenterConfig = default(AppleGameCenterConfig), SteamConfig steamConfig = default(SteamConfig))
        {
            // to ensure "token" is required (not null)
            if (token == null)
            {
                throw new ArgumentNullException("token is a required property for SignInWithExternalTokenRequest and cannot be null");
            }
            else
            {
                this.Token = token;
            }
            this.Nonce = nonce;
            this.SignInOnly = signInOnly;
            this.OculusConfig = oculusConfig;
            this.AppleGameCenterConfig = appleGameCenterConfig;
            this.SteamConfig = steamConfig;
        }
    }
}
