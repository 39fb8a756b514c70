using System;
using System.Runtime.Serialization;
using UnityEngine.Scripting;
using UnityEngine;

namespace Unity.Services.Apis.PlayerAuthentication
{
    /// <summary>
    /// Gets the external ID for a game platform
    /// </summary>
    [DataContract(Name = "ExternalId")]
    [Preserve]
    public class ExternalId
    {

        /// <summary>
        /// Returns the external ID of the game platform type specified in providerId
        /// </summary>
        /// <value>Returns the external ID of the game platform type specified in providerId</value>
        [DataMember(Name="externalId", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string _ExternalId { get; set; }

        /// <summary>
        /// Provider type for externalId
        /// </summary>
        /// <value>Provider type for externalId</value>
        [DataMember(Name="providerId", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string ProviderId { get; set; }

        /// <summary>
        /// Gets the external ID for a game platform
        /// </summary>
        /// <param name="externalId">Returns the external ID of the game platform type specified in providerId (required).</param>
        /// <param name="providerId">Provider type for externalId (required).</param>
        [Preserve()]
        public ExternalId(string externalId = default(string), string providerId = default(string))
        {
            // to ensure "_ExternalId" is required (not null)
            if (externalId == null)
            {
                throw new ArgumentNullException("externalId is a required property for ExternalId and cannot be null");
            }
            else
            {
                this._ExternalId = externalId;
            }
            // to ensure "providerId" is required (not null)
            if (providerId == null)
            {
                throw new ArgumentNullException("providerId is a required property for ExternalId and cannot be null");
            }
            else
            {
                this.ProviderId = providerId;
            }
        }
    }
}
