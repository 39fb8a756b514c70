using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{
    /// <summary>
    /// Problem Details for HTTP APIs as per RFC standard (https://www.rfc-editor.org/rfc/rfc7807.html)
    /// </summary>
    [DataContract(Name = "BaseErrorResponse")]
    [Preserve]
    public class BaseErrorResponse
    {
        /// <summary>
        /// A URI that identifies specific error
        /// </summary>
        /// <value>A URI that identifies specific error</value>
        [DataMember(Name="type", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public string Type { get; set; }

        /// <summary>
        /// Error title
        /// </summary>
        /// <value>Error title</value>
        [DataMember(Name="title", EmitDefaultValue=false)]
        [Preserve]
        public string Title { get; set; }

        /// <summary>
        /// HTTP status code
        /// </summary>
        /// <value>HTTP status code</value>
        [DataMember(Name="status", EmitDefaultValue=false)]
        [Preserve]
        public int Status { get; set; }

        /// <summary>
        /// Error code 10 digits, HTTP status code left pad 0
        /// </summary>
        /// <value>Error code 10 digits, HTTP status code left pad 0</value>
        [DataMember(Name="code", EmitDefaultValue=false)]
        [Preserve]
        public int Code { get; set; }

        /// <summary>
        /// Detailed, user-displayable description of this occurrence of the error
        /// </summary>
        /// <value>Detailed, user-displayable description of this occurrence of the error</value>
        [DataMember(Name="detail", EmitDefaultValue=false)]
        [Preserve]
        public string Detail { get; set; }

        /// <summary>
        /// Gets or Sets Instance
        /// </summary>
        [DataMember(Name="instance", EmitDefaultValue=true)]
        [Preserve]
        public string Instance { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseErrorResponse" /> class.
        /// </summary>
        /// <param name="type">A URI that identifies specific error (required).</param>
        /// <param name="title">Error title.</param>
        /// <param name="status">HTTP status code.</param>
        /// <param name="code">Error code 10 digits, HTTP status code left pad 0.</param>
        /// <param name="detail">Detailed, user-displayable description of this occurrence of the error.</param>
        /// <param name="instance">instance.</param>
        [Preserve]
        public BaseErrorResponse(string type = null, string title = null, int status = default, int code = default, string detail = null, string instance = null)
        {
            // to ensure "type" is required (not null)
            if (type == null)
            {
                throw new ArgumentNullException("type is a required property for BaseErrorResponse and cannot be null");
            }

            this.Type = type;
            this.Title = title;
            this.Status = status;
            this.Code = code;
            this.Detail = detail;
            this.Instance = instance;
        }
    }
}
