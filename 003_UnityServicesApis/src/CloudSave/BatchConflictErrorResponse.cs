using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{
    [DataContract(Name = "BatchConflictErrorResponse")]
    [Preserve]
    public class BatchConflictErrorResponse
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
        [DataMember(Name="instance", EmitDefaultValue=true)]
        [Preserve]
        public string Instance { get; set; }

        /// <summary>
        /// Gets or Sets Data
        /// </summary>
        [DataMember(Name="data", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public List<ConflictErrorResponseData> Data { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BatchConflictErrorResponse" /> class.
        /// </summary>
        /// <param name="type">A URI that identifies specific error (required).</param>
        /// <param name="title">Error title (required).</param>
        /// <param name="status">HTTP status code (required).</param>
        /// <param name="code">Error code 10 digits, HTTP status code left pad 0 (required).</param>
        /// <param name="detail">Detailed, user-displayable description of this occurrence of the error (required).</param>
        /// <param name="instance">instance.</param>
        /// <param name="data">data (required).</param>
        [Preserve]
        public BatchConflictErrorResponse(string type = null, string title = null, int status = default, int code = default, string detail = null, string instance = null, List<ConflictErrorResponseData> data = null)
        {
            // to ensure "type" is required (not null)
            if (type == null)
            {
                throw new ArgumentNullException("type is a required property for BatchConflictErrorResponse and cannot be null");
            }

            this.Type = type;
            // to ensure "title" is required (not null)
            if (title == null)
            {
                throw new ArgumentNullException("title is a required property for BatchConflictErrorResponse and cannot be null");
            }

            this.Title = title;
            this.Status = status;
            this.Code = code;
            // to ensure "detail" is required (not null)
            if (detail == null)
            {
                throw new ArgumentNullException("detail is a required property for BatchConflictErrorResponse and cannot be null");
            }

            this.Detail = detail;
            // to ensure "data" is required (not null)
            if (data == null)
            {
                throw new ArgumentNullException("data is a required property for BatchConflictErrorResponse and cannot be null");
            }

            this.Data = data;
            this.Instance = instance;
        }
    }
}
