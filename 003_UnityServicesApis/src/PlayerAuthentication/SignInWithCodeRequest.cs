using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using UnityEngine.Scripting;
namespace Unity.Services.Apis.PlayerAuthentication
{
    [Preserve]
    [DataContract(Name = "SignInWithCodeRequest")]
    public class SignInWithCodeRequest
    {
        /// <summary>
        /// Gets or Sets CodeVerifier
        /// </summary>
        [Preserve]
        [DataMember(Name = "codeVerifier", IsRequired = true, EmitDefaultValue = true)]
        public string CodeVerifier { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="SignInWithCodeRequest" /> class.
        /// </summary>
        /// <param name="codeVerifier">codeVerifier.</param>
        [Preserve]
        public SignInWithCodeRequest(string codeVerifier = default(string))
        {
            // to ensure "codeVerifier" is required (not null)
            if (codeVerifier == null)
            {
                throw new ArgumentNullException("codeVerifier is a required property for SignInWithCodeRequest and cannot be null");
            }
            else
            {
                this.CodeVerifier = codeVerifier;
            }
        }
    }
}
