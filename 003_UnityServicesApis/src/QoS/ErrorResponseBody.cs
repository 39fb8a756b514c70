using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine.Scripting;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace Unity.Services.Apis.QoS 
{
	/// <summary>
    /// Wraps the error response object for failed requests.
	/// </summary>
    [DataContract(Name = "ErrorResponseBody")]
    [Preserve]
    public class ErrorResponseBody
    {
		/// <summary>
		/// Defines Type
		/// </summary>
		/// <value>Type</value>
        [Preserve]
        [DataMember(Name = "type", IsRequired = true, EmitDefaultValue = true)]
        public string Type { get; set; }

		/// <summary>
		/// Defines Title
		/// </summary>
		/// <value>Title</value>
        [Preserve]
        [DataMember(Name = "title", IsRequired = true, EmitDefaultValue = true)]
        public string Title { get; set; }

		/// <summary>
		/// Defines Status
		/// </summary>
		/// <value>Status</value>
        [Preserve]
        [DataMember(Name = "status", IsRequired = true, EmitDefaultValue = true)]
        public int Status { get; set; }

		/// <summary>
		/// Defines Code
		/// </summary>
		/// <value>Code</value>
        [Preserve]
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        public int Code { get; set; }

		/// <summary>
		/// Defines Detail
		/// </summary>
		/// <value>Detail</value>
        [Preserve]
        [DataMember(Name = "detail", IsRequired = true, EmitDefaultValue = true)]
        public string Detail { get; set; }

		/// <summary>
		/// Defines Instance
		/// </summary>
		/// <value>Instance</value>
        [Preserve]
		[DataMember(Name = "instance", EmitDefaultValue = false)]
		public string Instance { get; set; }

		/// <summary>
		/// Defines Details
		/// </summary>
		/// <value>Details</value>
        [Preserve]
		[DataMember(Name = "details", EmitDefaultValue = false)]
		public List<Object> Details { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorResponseBody" /> class.
        /// </summary>
        /// <param name="type">type (required).</param>
        /// <param name="title">title (required).</param>
        /// <param name="status">status (required).</param>
        /// <param name="code">code (required).</param>
        /// <param name="detail">detail (required).</param>
        /// <param name="instance">instance.</param>
        /// <param name="details">details.</param>
        [Preserve]
        public ErrorResponseBody(string type = default(string), string title = default(string), int status = default(int), int code = default(int), string detail = default(string), string instance = default(string), List<Object> details = default(List<Object>))
        {
            // to ensure "type" is required (not null)
            if (type == null)
            {
                // Type, title and detail are the required strings and are checked in that order,
                // so the first null among them is the one reported.
                throw new ArgumentNullException("type is a required property for ErrorResponseBody and cannot be null");
            }
            this.Type = type;
            // to ensure "title" is required (not null)
            if (title == null)
            {
                throw new ArgumentNullException("title is a required property for ErrorResponseBody and cannot be null");
            }
            this.Title = title;
            // Status and code are ints, so they cannot be null and are stored without checks. An
            // omitted value becomes 0.
            this.Status = status;
            this.Code = code;
            // to ensure "detail" is required (not null)
            if (detail == null)
            {
                throw new ArgumentNullException("detail is a required property for ErrorResponseBody and cannot be null");
            }
            // Detail must not be null. A null detail throws even after status and code have been
            // set, so no half-built object escapes.
            this.Detail = detail;
            // Instance and Details are optional and may stay null. Because of EmitDefaultValue =
            // false, they are left out of serialized output when null rather than written as null.
            this.Instance = instance;
            this.Details = details;
        }
    }
}
