using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{
    [DataContract(Name = "BatchBasicErrorResponse")]
    [Preserve]
    public class BatchBasicErrorResponse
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
        [DataMember(Name="title", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public string Title { get; set; }

        /// <summary>
        /// HTTP status code
        /// </summary>
        /// <value>HTTP status code</value>
        [DataMember(Name="status", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public int Status { get; set; }

        /// <summary>
        /// Error code 10 digits, HTTP status code left pad 0
        /// </summary>
        /// <value>Error code 10 digits, HTTP status code left pad 0</value>
        [DataMember(Name="code", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public int Code { get; set; }

        /// <summary>
        /// Detailed, user-displayable description of this occurrence of the error
        /// </summary>
        /// <value>Detailed, user-displayable description of this occurrence of the error</value>
        [DataMember(Name="detail", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public string Detail { get; set; }

        /// <summary>
        /// Gets or Sets Instance
        /// </summary>
        [DataMember(Name="instance", EmitDefaultValue=false)]
        [Preserve]
        public string Instance { get; set; }

        /// <summary>
        /// Array of errors, arrays of more than 1 indicates a bulk service
        /// </summary>
        /// <value>Array of errors, arrays of more than 1 indicates a bulk service</value>
        [DataMember(Name="errors", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public List<BatchBasicErrorBody> Errors { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BatchBasicErrorResponse" /> class.
        /// </summary>
        /// <param name="type">A URI that identifies specific error (required).</param>
        /// <param name="title">Error title (required).</param>
        /// <param name="status">HTTP status code (required).</param>
        /// <param name="code">Error code 10 digits, HTTP status code left pad 0 (required).</param>
        /// <param name="detail">Detailed, user-displayable description of this occurrence of the error (required).</param>
        /// <param name="instance">instance.</param>
        /// <param name="errors">Array of errors, arrays of more than 1 indicates a bulk service (required).</param>
        [Preserve]
        public BatchBasicErrorResponse(string type = null, string title = null, int status = default, int code = default, string detail = null, string instance = null, List<BatchBasicErrorBody> errors = null)
        {
            // to ensure "type" is required (not null)
            if (type == null)
            {
                throw new ArgumentNullException("type is a required property for BatchBasicErrorResponse and cannot be null");
            }

            this.Type = type;
            // to ensure "title" is required (not null)
            if (title == null)
            {
                throw new ArgumentNullException("title is a required property for BatchBasicErrorResponse and cannot be null");
            }

            this.Title = title;
            this.Status = status;
            this.Code = code;
            // to ensure "detail" is required (not null)
            if (detail == null)
            {
                throw new ArgumentNullException("detail is a required property for BatchBasicErrorResponse and cannot be null");
            }

            this.Detail = detail;
            // to ensure "errors" is required (not null)
            if (errors == null)
            {
                throw new ArgumentNullException("errors is a required property for BatchBasicErrorResponse and cannot be null");
            }

            this.Errors = errors;
            this.Instance = instance;
        }
    }
}
