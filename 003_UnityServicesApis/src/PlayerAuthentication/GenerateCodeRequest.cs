using System;
using System.Runtime.Serialization;
using UnityEngine.Scripting;
using UnityEngine;

namespace Unity.Services.Apis.PlayerAuthentication
{
    /// <summary>
    /// Creates a new Code Link
    /// </summary>
    [DataContract(Name = "GenerateCodeRequest")]
    [Preserve]
    public class GenerateCodeRequest
    {

        /// <summary>
        /// An optional identifier you can provide to this action call. If provided, this identifier is allowed to be used for confirmation for link codes provided by auth service.
        /// </summary>
        /// <value>An optional identifier you can provide to this action call. If provided, this identifier is allowed to be used for confirmation for link codes provided by auth service.</value>
        [DataMember(Name="identifier", EmitDefaultValue=false)]
        [Preserve()]
        public string Identifier { get; set; }

        /// <summary>
        /// The client generated code challenge utilized for validation of the link request
        /// </summary>
        /// <value>The client generated code challenge utilized for validation of the link request</value>
        [DataMember(Name="codeChallenge", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string CodeChallenge { get; set; }

        /// <summary>
        /// Creates a new Code Link
        /// </summary>
        /// <param name="identifier">An optional identifier you can provide to this action call. If provided, this identifier is allowed to be used for confirmation for link codes provided by auth service..</param>
        /// <param name="codeChallenge">The client generated code challenge utilized for validation of the link request (required).</param>
        [Preserve()]
        public GenerateCodeRequest(string identifier = default(string), string codeChallenge = default(string))
        {
            // to ensure "codeChallenge" is required (not null)
            if (codeChallenge == null)
            {
                throw new ArgumentNullException("codeChallenge is a required property for GenerateCodeRequest and cannot be null");
            }
            else
            {
                this.CodeChallenge = codeChallenge;
            }
            this.Identifier = identifier;
        }
    }
}
