using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using UnityEngine.Scripting;
namespace Unity.Services.Apis.PlayerAuthentication
{
    [Preserve]
    [DataContract(Name = "SignUpAnonymouslyRequest")]
    public class SignUpAnonymouslyRequest
    {
        /// <summary>
        /// Gets or Sets Nonce
        /// </summary>
        [Preserve]
        [DataMember(Name = "nonce", EmitDefaultValue = false)]
        public string Nonce { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="SignUpAnonymouslyRequest" /> class.
        /// </summary>
        /// <param name="nonce">nonce.</param>
        [Preserve]
        public SignUpAnonymouslyRequest(string nonce = default(string))
        {
            this.Nonce = nonce;
        }
    }
}
