using System;
using System.Runtime.Serialization;
using UnityEngine.Scripting;
using UnityEngine;

namespace Unity.Services.Apis.PlayerAuthentication
{
    /// <summary>
    /// Request to link a user with an external identity using a SSO login (converted Player ID Token). At least one of Oculus/Apple Gamecenter/Steam config must be provided.
    /// </summary>
    [DataContract(Name = "LinkExternalIdRequest")]
    [Preserve]
    public class LinkExternalIdRequest
    {

        /// <summary>
        /// force link the player to the external id, if the account is linked already
        /// </summary>
        /// <value>force link the player to the external id, if the account is linked already</value>
        [DataMember(Name="forceLink", EmitDefaultValue=true)]
        [Preserve()]
        public bool ForceLink { get; set; }

        /// <summary>
        /// Player ID token
        /// </summary>
        /// <value>Player ID token</value>
        [DataMember(Name="token", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string Token { get; set; }

        /// <summary>
        /// The Oculus-specific configuration
        /// </summary>
        /// <value>The Oculus-specific configuration</value>
        [DataMember(Name="oculusConfig", EmitDefaultValue=false)]
        [Preserve()]
        public OculusConfig OculusConfig { get; set; }

        /// <summary>
        /// The Apple Gamecenter-specific configuration
        /// </summary>
        /// <value>The Apple Gamecenter-specific configuration</value>
        [DataMember(Name="appleGameCenterConfig", EmitDefaultValue=false)]
        [Preserve()]
        public AppleGameCenterConfig AppleGameCenterConfig { get; set; }

        /// <summary>
        /// Gets or Sets SteamConfig
        /// </summary>
        [DataMember(Name="steamConfig", EmitDefaultValue=false)]
        [Preserve()]
        public SteamConfig SteamConfig { get; set; }

        /// <summary>
        /// Request to link a user with an external identity using a SSO login (converted Player ID Token). At least one of Oculus/Apple Gamecenter/Steam config must be provided.
        /// </summary>
        /// <param name="forceLink">force link the player to the external id, if the account is linked already (default to false).</param>
        /// <param name="token">Player ID token (required).</param>
        /// <param name="oculusConfig">oculusConfig.</param>
        /// <param name="appleGameCenterConfig">appleGameCenterConfig.</param>
        /// <param name="steamConfig">steamConfig.</param>
        [Preserve()]
        public LinkExternalIdRequest(bool forceLink = false, string token = default(string), OculusConfig oculusConfig = default(OculusConfig), AppleGameCenterConfig appleGameCenterConfig = default(AppleGameCenterConfig), SteamConfig steamConfig = default(SteamConfig))
        {
            // to ensure "token" is required (not null)
            if (token == null)
            {
                throw new ArgumentNullException("token is a required property for LinkExternalIdRequest and cannot be null");
            }
            else
            {
                this.Token = token;
            }
            this.ForceLink = forceLink;
            this.OculusConfig = oculusConfig;
            this.AppleGameCenterConfig = appleGameCenterConfig;
            this.SteamConfig = steamConfig;
        }
    }
}
