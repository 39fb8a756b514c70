using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudCode
{ 
    /// <summary>
    /// Invocation Error Response
    /// </summary>
    [DataContract(Name = "AxiosInvocationErrorResponse")]
    [Preserve]
    public class AxiosInvocationErrorResponse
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
        /// Detailed error information for a particular code block or functional service.
        /// </summary>
        /// <value>Detailed error information for a particular code block or functional service.</value
        [DataMember(Name = "instance", EmitDefaultValue = true)]
        [Preserve]
        public string Instance { get; set; }
        /// <summary>
        /// Gets or Sets Details
        /// </summary>
        [DataMember(Name = "details", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public List<AxiosInvocationErrorResponseDetails> Details { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="AxiosInvocationErrorResponse" /> class.
        /// </summary>
        /// <param name="type">type (required) (default to &quot;problems/invocation&quot;).</param>
        /// <param name="title">title (required).</param>
        /// <param name="status">status (required).</param>
        /// <param name="code">code (required).</param>
        /// <param name="detail">detail (required) (default to &quot;Invocation Error&quot;).</param>
        /// <param name="instance">Detailed error information for a particular code block or functional service..</param>
        /// <param name="details">details (required).</param>
        [Preserve]
        public AxiosInvocationErrorResponse(string type = "problems/invocation", string title = default, int status = default, int code = default, string detail = "Invocation Error", string instance = default, List<AxiosInvocationErrorResponseDetails> details = default)
        {
            // to ensure "type" is required (not null)
            if (type == null)
            {
                throw new ArgumentNullException("type is a required property for AxiosInvocationErrorResponse and cannot be null");
            }
            this.Type = type;
            // to ensure "title" is required (not null)
            if (title == null)
            {
                throw new ArgumentNullException("title is a required property for AxiosInvocationErrorResponse and cannot be null");
            }
            this.Title = title;
            this.Status = status;
            this.Code = code;
            // to ensure "detail" is required (not null)
            if (detail == null)
            {
                throw new ArgumentNullException("detail is a required property for AxiosInvocationErrorResponse and cannot be null");
            }
            this.Detail = detail;
            // to ensure "details" is required (not null)
            if (details == null)
            {
                throw new ArgumentNullException("details is a required property for AxiosInvocationErrorResponse and cannot be null");
            }
            this.Details = details;
            this.Instance = instance;
        }
    }

}
