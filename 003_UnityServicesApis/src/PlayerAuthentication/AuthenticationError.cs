using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;
using UnityEngine;

namespace Unity.Services.Apis.PlayerAuthentication
{
    /// <summary>
    /// Error message indicating what happened (users should be careful when reading this and not expose PII)
    /// </summary>
    [DataContract(Name = "AuthenticationError")]
    [Preserve]
    public class AuthenticationError
    {

        /// <summary>
        /// A 'title' for the error message
        /// </summary>
        /// <value>A 'title' for the error message</value>
        [DataMember(Name="title", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string Title { get; set; }

        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [DataMember(Name="status", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public int Status { get; set; }

        /// <summary>
        /// A surface-level explanation of what went wrong
        /// </summary>
        /// <value>A surface-level explanation of what went wrong</value>
        [DataMember(Name="detail", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string Detail { get; set; }

        /// <summary>
        /// Gets or Sets Details
        /// </summary>
        [DataMember(Name="details", EmitDefaultValue=false)]
        [Preserve()]
        public List<AuthenticationErrorDetailsInner> Details { get; set; }

        /// <summary>
        /// Error responses
        /// </summary>
        [Preserve()]
        public AuthenticationError(string title = default(string), int status = default(int), string detail = default(string), List<AuthenticationErrorDetailsInner> details = default(List<AuthenticationErrorDetailsInner>))
        {
            // to ensure "title" is required (not null)
            if (title == null)
            {
                throw new ArgumentNullException("title is a required property for AuthenticationError and cannot be null");
            }
            else
            {
                this.Title = title;
            }
            this.Status = status;
            // to ensure "detail" is required (not null)
            if (detail == null)
            {
                throw new ArgumentNullException("detail is a required property for AuthenticationError and cannot be null");
            }
            else
            {
                this.Detail = detail;
            }
            this.Details = details;
        }
    }
}
