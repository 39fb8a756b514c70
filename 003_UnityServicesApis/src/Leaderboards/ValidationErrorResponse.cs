using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// Error body for a request that failed validation, with one ValidationError per field. Every
    /// member except Instance is required, and every member, Instance included, is written even
    /// when null or 0.
    /// </summary>
    [DataContract(Name = "ValidationErrorResponse")]
    [Preserve]
    public class ValidationErrorResponse
    {
        /// <summary>
        /// Link to error descriptions
        /// </summary>
        /// <value>Link to error descriptions</value>
        [DataMember(Name = "type", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Type { get; set; }
        /// <summary>
        /// Error message
        /// </summary>
        /// <value>Error message</value>
        [DataMember(Name = "title", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Title { get; set; }
        /// <summary>
        /// HTTP status code reflecting the returned error
        /// </summary>
        /// <value>HTTP status code reflecting the returned error</value>
        [DataMember(Name = "status", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public int Status { get; set; }
        /// <summary>
        /// Error code; also indicates the product using this format and the applicable project
        /// </summary>
        /// <value>Error code; also indicates the product using this format and the applicable project</value>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public int Code { get; set; }
        /// <summary>
        /// Detailed error message
        /// </summary>
        /// <value>Detailed error message</value>
        [DataMember(Name = "detail", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Detail { get; set; }
        /// <summary>
        /// Instance is the only optional member. It is not checked in the constructor, yet
        /// EmitDefaultValue true still writes it as null when unset.
        /// </summary>
        [DataMember(Name = "instance", EmitDefaultValue = true)]
        [Preserve]
        public string Instance { get; set; }
        /// <summary>
        /// List of validation errors
        /// </summary>
        /// <value>List of validation errors</value>
        [DataMember(Name = "errors", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public List<ValidationError> Errors { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationErrorResponse" /> class.
        /// </summary>
        /// <param name="type">Link to error descriptions  (required).</param>
        /// <param name="title">Error message  (required).</param>
        /// <param name="status">HTTP status code reflecting the returned error  (required).</param>
        /// <param name="code">Error code; also indicates the product using this format and the applicable project  (required).</param>
        /// <param name="detail">Detailed error message  (required).</param>
        /// <param name="instance">instance.</param>
        /// <param name="errors">List of validation errors  (required).</param>
        [Preserve]
        public ValidationErrorResponse(string type = null, string title = null, int status = 0, int code = 0, string detail = null, string instance = null, List<ValidationError> errors = null)
        {
            // to ensure "type" is required (not null)
            if (type == null)
            {
                // Checks run in the order type, title, detail, errors, so when several are null
                // the first one in that order is reported.
                throw new ArgumentNullException("type is a required property for ValidationErrorResponse and cannot be null");
            }
            else
            {
                this.Type = type;
            }
            // to ensure "title" is required (not null)
            if (title == null)
            {
                throw new ArgumentNullException("title is a required property for ValidationErrorResponse and cannot be null");
            }
            else
            {
                this.Title = title;
            }
            // Status and Code are ints and cannot be null, so the default 0 passes. Nothing ties
            // Status to a real HTTP status code.
            this.Status = status;
            this.Code = code;
            // to ensure "detail" is required (not null)
            if (detail == null)
            {
                throw new ArgumentNullException("detail is a required property for ValidationErrorResponse and cannot be null");
            }
            else
            {
                this.Detail = detail;
            }
            // to ensure "errors" is required (not null)
            if (errors == null)
            {
                throw new ArgumentNullException("errors is a required property for ValidationErrorResponse and cannot be null");
            }
            else
            {
                // Errors keeps the caller's list, and an empty list is accepted.
                this.Errors = errors;
            }
            // Instance is assigned last and may be null.
            this.Instance = instance;
        }
    }
}
