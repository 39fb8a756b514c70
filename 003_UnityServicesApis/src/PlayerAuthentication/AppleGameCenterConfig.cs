using System;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;
using UnityEngine;

namespace Unity.Services.Apis.PlayerAuthentication
{
    /// <summary>
    /// Apple Gamecenter config
    /// </summary>
    [DataContract(Name = "AppleGameCenterConfig")]
    [Preserve]
    public class AppleGameCenterConfig
    {

        /// <summary>
        /// Gamecenter player ID, has to match with the one from Gamecenter config as part of the client library constructors
        /// </summary>
        /// <value>Gamecenter player ID, has to match with the one from Gamecenter config as part of the client library constructors</value>
        [DataMember(Name="teamPlayerId", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string TeamPlayerId { get; set; }

        /// <summary>
        /// Timestamp used to create the signature
        /// </summary>
        /// <value>Timestamp used to create the signature</value>
        [DataMember(Name="timestamp", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public int Timestamp { get; set; }

        /// <summary>
        /// Returns the URL that was used to download the public key
        /// </summary>
        /// <value>Returns the URL that was used to download the public key</value>
        [DataMember(Name="publicKeyUrl", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string PublicKeyUrl { get; set; }

        /// <summary>
        /// Returns plain-text random value converted from base64, used to avoid hash collision
        /// </summary>
        /// <value>Returns plain-text random value converted from base64, used to avoid hash collision</value>
        [DataMember(Name="salt", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string Salt { get; set; }

        /// <summary>
        /// Apple Game Center config
        /// </summary>
        [Preserve()]
        public AppleGameCenterConfig(string teamPlayerId = default(string), int timestamp = default(int), string publicKeyUrl = default(string), string salt = default(string))
        {
            // to ensure "teamPlayerId" is required (not null)
            if (teamPlayerId == null)
            {
                throw new ArgumentNullException("teamPlayerId is a required property for AppleGameCenterConfig and cannot be null");
            }
            else
            {
                this.TeamPlayerId = teamPlayerId;
            }
            this.Timestamp = timestamp;
            // to ensure "publicKeyUrl" is required (not null)
            if (publicKeyUrl == null)
            {
                throw new ArgumentNullException("publicKeyUrl is a required property for AppleGameCenterConfig and cannot be null");
            }
            else
            {
                this.PublicKeyUrl = publicKeyUrl;
            }
            // to ensure "salt" is required (not null)
            if (salt == null)
            {
                throw new ArgumentNullException("salt is a required property for AppleGameCenterConfig and cannot be null");
            }
            else
            {
                this.Salt = salt;
            }
        }
    }
}
