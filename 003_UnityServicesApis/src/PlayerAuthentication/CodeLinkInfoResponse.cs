using System;
using System.Runtime.Serialization;
using UnityEngine.Scripting;
using UnityEngine;

namespace Unity.Services.Apis.PlayerAuthentication
{
    /// <summary>
    /// Information about the generated code
    /// </summary>
    [DataContract(Name = "CodeLinkInfoResponse")]
    [Preserve]
    public class CodeLinkInfoResponse
    {

        /// <summary>
        /// Optional indentifier provided by developer to assist with determining the source of the sign in code
        /// </summary>
        /// <value>Optional indentifier provided by developer to assist with determining the source of the sign in code</value>
        [DataMember(Name="identifier", EmitDefaultValue=false)]
        [Preserve()]
        public string Identifier { get; set; }

        /// <summary>
        /// The expiration timestamp of the generated code
        /// </summary>
        /// <value>The expiration timestamp of the generated code</value>
        [DataMember(Name="expiration", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string Expiration { get; set; }

        /// <summary>
        /// Information about the generated code
        /// </summary>
        /// <param name="identifier">Optional indentifier provided by developer to assist with determining the source of the sign in code.</param>
        /// <param name="expiration">The expiration timestamp of the generated code (required).</param>
        [Preserve()]
        public CodeLinkInfoResponse(string identifier = default(string), string expiration = default(string))
        {
            // to ensure "expiration" is required (not null)
            if (expiration == null)
            {
                throw new ArgumentNullException("expiration is a required property for CodeLinkInfoResponse and cannot be null");
            }
            else
            {
                this.Expiration = expiration;
            }
            this.Identifier = identifier;
        }
    }
}
