using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{ 
    /// <summary>
    /// v1_Files_SignedUrlResponse
    /// </summary>
    [DataContract(Name = "SignedUrlResponse")]
    [Preserve]
    public class SignedUrlResponse
    { 
        /// <summary>
        /// Gets or Sets SignedUrl
        /// </summary>
        [DataMember(Name = "signedUrl", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string SignedUrl { get; set; }
        /// <summary>
        /// Gets or Sets HttpMethod
        /// </summary>
        [DataMember(Name = "httpMethod", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string HttpMethod { get; set; }
        /// <summary>
        /// Gets or Sets RequiredHeaders
        /// </summary>
        [DataMember(Name = "requiredHeaders", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public object RequiredHeaders { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="SignedUrlResponse" /> class.
        /// </summary>
        /// <param name="signedUrl">signedUrl (required).</param>
        /// <param name="httpMethod">httpMethod (required).</param>
        /// <param name="requiredHeaders">requiredHeaders (required).</param>
        [Preserve]
        public SignedUrlResponse(string signedUrl = default, string httpMethod = default, object requiredHeaders = default)
        {
            // to ensure "signedUrl" is required (not null)
            if (signedUrl == null)
            {
                throw new ArgumentNullException("signedUrl is a required property for SignedUrlResponse and cannot be null");
            }
            this.SignedUrl = signedUrl;
            // to ensure "httpMethod" is required (not null)
            if (httpMethod == null)
            {
                throw new ArgumentNullException("httpMethod is a required property for SignedUrlResponse and cannot be null");
            }
            this.HttpMethod = httpMethod;
            // to ensure "requiredHeaders" is required (not null)
            if (requiredHeaders == null)
            {
                throw new ArgumentNullException("requiredHeaders is a required property for SignedUrlResponse and cannot be null");
            }
            this.RequiredHeaders = requiredHeaders;
        }
    }

}
