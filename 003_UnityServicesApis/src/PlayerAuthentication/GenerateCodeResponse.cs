using System;
using System.Runtime.Serialization;
using UnityEngine.Scripting;
using UnityEngine;

namespace Unity.Services.Apis.PlayerAuthentication
{
    /// <summary>
    /// Code Link with the generated code
    /// </summary>
    [DataContract(Name = "GenerateCodeResponse")]
    [Preserve]
    public class GenerateCodeResponse
    {

        /// <summary>
        /// The id of the Code Link
        /// </summary>
        /// <value>The id of the Code Link</value>
        [DataMember(Name="codeLinkSessionId", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string CodeLinkSessionId { get; set; }

        /// <summary>
        /// The unique code that was generated utilizing the &#x60;code challenge&#x60;
        /// </summary>
        /// <value>The unique code that was generated utilizing the &#x60;code challenge&#x60;</value>
        [DataMember(Name="signInCode", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string SignInCode { get; set; }

        /// <summary>
        /// The expiration timestamp of the generated code
        /// </summary>
        /// <value>The expiration timestamp of the generated code</value>
        [DataMember(Name="expiration", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string Expiration { get; set; }

        /// <summary>
        /// Code Link with the generated code
        /// </summary>
        /// <param name="codeLinkSessionId">The id of the Code Link (required).</param>
        /// <param name="signInCode">The unique code that was generated utilizing the &#x60;code challenge&#x60; (required).</param>
        /// <param name="expiration">The expiration timestamp of the generated code (required).</param>
        [Preserve()]
        public GenerateCodeResponse(string codeLinkSessionId = default(string), string signInCode = default(string), string expiration = default(string))
        {
            // to ensure "codeLinkSessionId" is required (not null)
            if (codeLinkSessionId == null)
            {
                throw new ArgumentNullException("codeLinkSessionId is a required property for GenerateCodeResponse and cannot be null");
            }
            else
            {
                this.CodeLinkSessionId = codeLinkSessionId;
            }
            // to ensure "signInCode" is required (not null)
            if (signInCode == null)
            {
                throw new ArgumentNullException("signInCode is a required property for GenerateCodeResponse and cannot be null");
            }
            else
            {
                this.SignInCode = signInCode;
            }
            // to ensure "expiration" is required (not null)
            if (expiration == null)
            {
                throw new ArgumentNullException("expiration is a required property for GenerateCodeResponse and cannot be null");
            }
            else
            {
                this.Expiration = expiration;
            }
        }
    }
}
