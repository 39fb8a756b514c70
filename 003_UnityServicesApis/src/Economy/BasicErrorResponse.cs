//------------------------------------------------------------------------------
// THIS FILE IS AUTO GENERATED. DO NOT EDIT.
//------------------------------------------------------------------------------
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// Available fields for HTTP error response are {type, title, status, code, detail, instance, details}.  1) {type} is a required field. 2) {title} is a human-readable description of the type and is a optional field. 3) {status} is a numeric HTTP status and is a optional field. 4) {code} is a internal error code and is a optional field. 5) {detail} is a human-readable description of the occurrence and is a optional field. 6) {instance} is a URL (a trace link) for the error and is a optional field. 7) {details} is a list of specific error details and is a optional field.
    /// </summary>
    [DataContract(Name="basic-error-response")]
    [Preserve]
    public class BasicErrorResponse
    {
        /// <summary>
        /// A human-readable description of the type.
        /// </summary>
        [DataMember(Name="type", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public string Type { get; set; }

        /// <summary>
        /// A human-readable description of the type.
        /// </summary>
        [DataMember(Name="title", EmitDefaultValue=false)]
        [Preserve]
        public string Title { get; set; }

        /// <summary>
        /// An HTTP status code.
        /// </summary>
        [DataMember(Name="status", EmitDefaultValue=false)]
        [Preserve]
        public int Status { get; set; }

        /// <summary>
        /// An internal code.
        /// </summary>
        [DataMember(Name="code", EmitDefaultValue=false)]
        [Preserve]
        public int Code { get; set; }

        /// <summary>
        /// A human-readable description of the occurrence.
        /// </summary>
        [DataMember(Name="detail", EmitDefaultValue=false)]
        [Preserve]
        public string Detail { get; set; }

        /// <summary>
        /// A trace link for the error.
        /// </summary>
        [DataMember(Name="instance", EmitDefaultValue=false)]
        [Preserve]
        public string Instance { get; set; }

        /// <summary>
        /// A list of specific error details.
        /// </summary>
        [DataMember(Name="details", EmitDefaultValue=false)]
        [Preserve]
        public List<object> Details { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicErrorResponse" /> class.
        /// </summary>
        /// <param name="type">A human-readable description of the type. (required).</param>
        /// <param name="title">A human-readable description of the type..</param>
        /// <param name="status">An HTTP status code..</param>
        /// <param name="code">An internal code..</param>
        /// <param name="detail">A human-readable description of the occurrence..</param>
        /// <param name="instance">A trace link for the error..</param>
        /// <param name="details">A list of specific error details..</param>
        [Preserve]
        public BasicErrorResponse(string type = default(string), string title = default(string), int status = default(int), int code = default(int), string detail = default(string), string instance = default(string), List<object> details = default(List<object>))
        {
            // to ensure "type" is required (not null)
            if (type == null)
            {
                throw new ArgumentNullException("type is a required property for BasicErrorResponse and cannot be null");
            }
            else
            {
                this.Type = type;
            }
            this.Title = title;
            this.Status = status;
            this.Code = code;
            this.Detail = detail;
            this.Instance = instance;
            this.Details = details;
        }
    }
}
