using System;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Friends
{ 
    /// <summary>
    /// NotificationAuth
    /// </summary>
    [DataContract(Name = "NotificationAuth")]
    [Preserve]
    public class NotificationAuth 
    {
        /// <summary>
        /// Gets or Sets Token
        /// </summary>
        [DataMember(Name = "token", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Token { get; set; }

        /// <summary>
        /// Gets or Sets Channel
        /// </summary>
        [DataMember(Name = "channel", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Channel { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationAuth" /> class.
        /// </summary>
        /// <param name="token">token (required).</param>
        /// <param name="channel">channel (required).</param>
        [Preserve]
        public NotificationAuth(string token = default, string channel = default)
        {
            // to ensure "token" is required (not null)
            if (token == null) {
                throw new ArgumentNullException("token is a required property for NotificationAuth and cannot be null");
            }
            this.Token = token;
            // to ensure "channel" is required (not null)
            if (channel == null) {
                throw new ArgumentNullException("channel is a required property for NotificationAuth and cannot be null");
            }
            this.Channel = channel;
        }
    }
}
