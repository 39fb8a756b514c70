using System;
using System.Runtime.Serialization;
using UnityEngine.Scripting;
using UnityEngine;

namespace Unity.Services.Apis.PlayerAuthentication
{
    /// <summary>
    /// Oculus config
    /// </summary>
    [DataContract(Name = "OculusConfig")]
    [Preserve]
    public class OculusConfig
    {

        /// <summary>
        /// Oculus user ID
        /// </summary>
        /// <value>Oculus user ID</value>
        [DataMember(Name="userId", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string UserId { get; set; }

        /// <summary>
        /// Oculus config
        /// </summary>
        /// <param name="userId">Oculus user ID (required).</param>
        [Preserve()]
        public OculusConfig(string userId = default(string))
        {
            // to ensure "userId" is required (not null)
            if (userId == null)
            {
                throw new ArgumentNullException("userId is a required property for OculusConfig and cannot be null");
            }
            else
            {
                this.UserId = userId;
            }
        }
    }
}
