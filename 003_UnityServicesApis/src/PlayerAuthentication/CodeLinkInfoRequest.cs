using System;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine.Scripting;
using UnityEngine;

namespace Unity.Services.Apis.PlayerAuthentication
{
    /// <summary>
    /// Fully typed Code Link for which you would like to get info about
    /// </summary>
    [DataContract(Name = "CodeLinkInfoRequest")]
    [Preserve]
    public class CodeLinkInfoRequest
    {

        /// <summary>
        /// The code generated from the source platform
        /// </summary>
        /// <value>The code generated from the source platform</value>
        [DataMember(Name="signInCode", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string SignInCode { get; set; }

        /// <summary>
        /// Fully typed Code Link for which you would like to get info about
        /// </summary>
        /// <param name="signInCode">The code generated from the source platform (required).</param>
        [Preserve()]
        public CodeLinkInfoRequest(string signInCode = default(string))
        {
            // to ensure "signInCode" is required (not null)
            if (signInCode == null)
            {
                throw new ArgumentNullException("signInCode is a required property for CodeLinkInfoRequest and cannot be null");
            }
            else
            {
                this.SignInCode = signInCode;
            }
        }
    }
}
