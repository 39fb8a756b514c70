using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{ 
    /// <summary>
    /// Validation Error Response
    /// </summary>
    [DataContract(Name = "ValidationErrorResponse")]
    [Preserve]
    public class ValidationErrorResponse
    { 
        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [DataMember(Name = "type", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Type { get; set; }
        /// <summary>
        /// Gets or Sets Title
        /// </summary>
        [DataMember(Name = "title", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Title { get; set; }
        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [DataMember(Name = "status", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public int Status { get; set; }
        /// <summary>
        /// Gets or Sets Code
        /// </summary>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public int Code { get; set; }
        /// <summary>
        /// Gets or Sets Detail
        /// </summary>
        [DataMember(Name = "detail", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Detail { get; set; }
        /// <summary>
        /// Gets or Sets Instance
        /// </summary>
        [DataMember(Name = "instance", EmitDefaultValue = false)]
        [Preserve]
        public string Instance { get; set; }
        /// <summary>
        /// Gets or Sets Errors
        /// </summary>
        [DataMember(Name = "errors", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public List<ValidationErrorBody> Errors { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationErrorResponse" /> class.
        /// </summary>
        /// <param name="type">type (required).</param>
        /// <param name="title">title (required).</param>
        /// <param name="status">status (required).</param>
        /// <param name="code">code (required).</param>
        /// <param name="detail">detail (required).</param>
        /// <param name="instance">instance.</param>
        /// <param name="errors">errors (required).</param>
        [Preserve]
        public ValidationErrorResponse(string type = default, string title = default, int status = default, int code = default, string detail = default, string instance = default, List<ValidationErrorBody> errors = default)
        {
            // to ensure "type" is required (not null)
            if (type == null)
            {
                throw new ArgumentNullException("type is a required property for ValidationErrorResponse and cannot be null");
            }
            this.Type = type;
            // to ensure "title" is required (not null)
            if (title == null)
            {
                throw new ArgumentNullException("title is a required property for ValidationErrorResponse and cannot be null");
            }
            this.Title = title;
            this.Status = status;
            this.Code = code;
            // to ensure "detail" is required (not null)
            if (detail == null)
            {
                throw new ArgumentNullException("detail is a required property for ValidationErrorResponse and cannot be null");
            }
            this.Detail = detail;
            // to ensure "errors" is required (not null)
            if (errors == null)
            {
                throw new ArgumentNullException("errors is a required property for ValidationErrorResponse and cannot be null");
            }
            this.Errors = errors;
            this.Instance = instance;
        }
    }

}
