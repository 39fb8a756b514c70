using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Friends
{
    /// <summary>
    /// Error body from the social service. Every member except Details is required and written even
    /// when null or 0. Details is left out of the JSON when null.
    /// </summary>
    [DataContract(Name = "Error")]
    [Preserve]
    public class Error
    {
        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [DataMember(Name = "status", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public int Status { get; set; }
        /// <summary>
        /// Gets or Sets Title
        /// </summary>
        [DataMember(Name = "title", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Title { get; set; }
        /// <summary>
        /// Gets or Sets Detail
        /// </summary>
        [DataMember(Name = "detail", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Detail { get; set; }
        /// <summary>
        /// Gets or Sets Details
        /// </summary>
        [DataMember(Name = "details", EmitDefaultValue = false)]
        [Preserve]
        public List<Detail> Details { get; set; }
        /// <summary>
        /// Gets or Sets Code
        /// </summary>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public int Code { get; set; }
        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [DataMember(Name = "type", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Type { get; set; }
        /// <summary>
        /// Gets or Sets RequestID
        /// </summary>
        [DataMember(Name = "requestID", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string RequestID { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Error" /> class.
        /// </summary>
        /// <param name="status">status (required).</param>
        /// <param name="title">title (required).</param>
        /// <param name="detail">detail (required).</param>
        /// <param name="details">details.</param>
        /// <param name="code">code (required).</param>
        /// <param name="type">type (required).</param>
        /// <param name="requestID">requestID (required).</param>
        [Preserve]
        public Error(int status = 0, string title = null, string detail = null, List<Detail> details = null, int code = default, string type = null, string requestID = null)
        {
            // Status is set before the string checks. Being an int it has no null check, so 0 is
            // accepted.
            this.Status = status;
            // to ensure "title" is required (not null)
            if (title == null)
            {
                // Checks run in the order title, detail, type, requestID, so the first null in
                // that order is the one reported.
                throw new ArgumentNullException("title is a required property for Error and cannot be null");
            }
            else
            {
                this.Title = title;
            }
            // to ensure "detail" is required (not null)
            if (detail == null)
            {
                throw new ArgumentNullException("detail is a required property for Error and cannot be null");
            }
            else
            {
                this.Detail = detail;
            }
            // Code, like Status, takes 0 without a check.
            this.Code = code;
            // to ensure "type" is required (not null)
            if (type == null)
            {
                throw new ArgumentNullException("type is a required property for Error and cannot be null");
            }
            else
            {
                this.Type = type;
            }
            // to ensure "requestID" is required (not null)
            if (requestID == null)
            {
                throw new ArgumentNullException("requestID is a required property for Error and cannot be null");
            }
            else
            {
                this.RequestID = requestID;
            }
            // Details is optional and assigned last, and null is kept as given.
            this.Details = details;
        }
    }

}
