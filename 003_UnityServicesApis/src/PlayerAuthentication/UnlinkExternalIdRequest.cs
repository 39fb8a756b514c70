using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using UnityEngine.Scripting;
namespace Unity.Services.Apis.PlayerAuthentication
{
    [Preserve]
    [DataContract(Name = "UnlinkExternalIdRequest")]
    public class UnlinkExternalIdRequest
    {
        /// <summary>
        /// Gets or Sets ExternalId
        /// </summary>
        [Preserve]
        [DataMember(Name = "externalId", IsRequired = true, EmitDefaultValue = true)]
        public string ExternalId { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="UnlinkExternalIdRequest" /> class.
        /// </summary>
        /// <param name="externalId">externalId.</param>
        [Preserve]
        public UnlinkExternalIdRequest(string externalId = default(string))
        {
            // to ensure "externalId" is required (not null)
            if (externalId == null)
            {
                throw new ArgumentNullException("externalId is a required property for UnlinkExternalIdRequest and cannot be null");
            }
            else
            {
                this.ExternalId = externalId;
            }
        }
    }
}
