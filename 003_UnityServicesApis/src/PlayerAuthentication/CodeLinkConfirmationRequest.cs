using System;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine.Scripting;
using UnityEngine;

namespace Unity.Services.Apis.PlayerAuthentication
{
    /// <summary>
    /// Fully typed Code Link for which you would like to confirm
    /// </summary>
    [DataContract(Name = "CodeLinkConfirmationRequest")]
    [Preserve]
    public class CodeLinkConfirmationRequest
    {

        /// <summary>
        /// The code generated from the source platform
        /// </summary>
        /// <value>The code generated from the source platform</value>
        [DataMember(Name="signInCode", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string SignInCode { get; set; }

        /// <summary>
        /// Session token for logged in player whom is attempting to link their account
        /// </summary>
        /// <value>Session token for logged in player whom is attempting to link their account</value>
        [DataMember(Name="sessionToken", EmitDefaultValue=false)]
        [Preserve()]
        public string SessionToken { get; set; }

        /// <summary>
        /// The provider for the accounts you'd like to link. If not given, it's defaulted to &#x60;unity&#x60;.
        /// </summary>
        /// <value>The provider for the accounts you'd like to link. If not given, it's defaulted to &#x60;unity&#x60;.</value>
        [DataMember(Name="idProvider", EmitDefaultValue=false)]
        [Preserve()]
        public string IdProvider { get; set; }

        /// <summary>
        /// The login token of the other account you'd like to link. If you&#39;d like to initiate a link request from this platform to another platform, this should be populated by the login token from the other platform.
        /// </summary>
        /// <value>The login token of the other account you&#39;d like to link. If you&#39;d like to initiate a link request from this platform to another platform, this should be populated by the login token from the other platform.</value>
        [DataMember(Name="externalToken", EmitDefaultValue=false)]
        [Preserve()]
        public string ExternalToken { get; set; }

        /// <summary>
        /// Fully typed Code Link for which you would like to confirm
        /// </summary>
        /// <param name="signInCode">The code generated from the source platform (required).</param>
        /// <param name="sessionToken">Session token for logged in player whom is attempting to link their account.</param>
        /// <param name="idProvider">The provider for the accounts you&#39;d like to link. If not given, it&#39;s defaulted to &#x60;unity&#x60;..</param>
        /// <param name="externalToken">The login token of the other account you&#39;d like to link. If you&#39;d like to initiate a link request from this platform to another platform, this should be populated by the login token from the other platform..</param>
        [Preserve()]
        public CodeLinkConfirmationRequest(string signInCode = default(string), string sessionToken = default(string), string idProvider = default(string), string externalToken = default(string))
        {
            // to ensure "signInCode" is required (not null)
            if (signInCode == null)
            {
                throw new ArgumentNullException("signInCode is a required property for CodeLinkConfirmationRequest and cannot be null");
            }
            else
            {
                this.SignInCode = signInCode;
            }
            this.SessionToken = sessionToken;
            this.IdProvider = idProvider;
            this.ExternalToken = externalToken;
        }
    }
}
