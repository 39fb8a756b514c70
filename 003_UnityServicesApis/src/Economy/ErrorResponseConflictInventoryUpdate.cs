using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// ErrorResponseConflictInventoryUpdate
    /// </summary>
    [DataContract(Name = "error-response-conflict-inventory-update")]
    [Preserve]
    public class ErrorResponseConflictInventoryUpdate
    {
        /// <summary>
        /// A URI that identifies the problem type
        /// </summary>
        /// <value>A URI that identifies the problem type</value>
        [DataMember(Name = "type", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public string Type { get; set; }

        /// <summary>
        /// A short, human readable summary of the problem.
        /// </summary>
        /// <value>A short, human readable summary of the problem.</value>
        [DataMember(Name = "title", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public string Title { get; set; }

        /// <summary>
        /// The HTTP status code.
        /// </summary>
        /// <value>The HTTP status code.</value>
        [DataMember(Name = "status", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public int Status { get; set; }

        /// <summary>
        /// An error code specific to the particular case.
        /// </summary>
        /// <value>An error code specific to the particular case.</value>
        [DataMember(Name = "code", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public int Code { get; set; }

        /// <summary>
        /// A human-readable explanation specific to this occurrence of the problem.
        /// </summary>
        /// <value>A human-readable explanation specific to this occurrence of the problem.</value>
        [DataMember(Name = "detail", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public string Detail { get; set; }

        /// <summary>
        /// A URI that identifies the specific occurrence of the problem.
        /// </summary>
        /// <value>A URI that identifies the specific occurrence of the problem.</value>
        [DataMember(Name = "instance", EmitDefaultValue=false)]
        [Preserve]
        public string Instance { get; set; }

        /// <summary>
        /// Gets or Sets Data
        /// </summary>
        [DataMember(Name = "data", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public ErrorResponseConflictInventoryUpdateData Data { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorResponseConflictInventoryUpdate" /> class.
        /// </summary>
        /// <param name="type">A URI that identifies the problem type (required).</param>
        /// <param name="title">A short, human readable summary of the problem. (required).</param>
        /// <param name="status">The HTTP status code. (required).</param>
        /// <param name="code">An error code specific to the particular case. (required).</param>
        /// <param name="detail">A human-readable explanation specific to this occurrence of the problem. (required).</param>
        /// <param name="instance">A URI that identifies the specific occurrence of the problem..</param>
        /// <param name="data">data (required).</param>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        [Preserve]
        public ErrorResponseConflictInventoryUpdate(string type = default(string), string title = default(string), int status = default(int), int code = default(int), string detail = default(string), string instance = default(string), ErrorResponseConflictInventoryUpdateData data = default(ErrorResponseConflictInventoryUpdateData))
        {
            // Type, title, detail and data must be non-null. The checks stop at the first null in
            // field order: with detail and data both null, the exception names detail. Because
            // every parameter defaults to null or 0, a call with no arguments throws here.
            if (type == null)
                throw new ArgumentNullException("type is a required property for ErrorResponseConflictInventoryUpdate and cannot be null");
            
            // Properties are set one by one after their checks. Since a throw aborts construction,
            // no caller sees an object with only some fields set.
            Type = type;
            if (title == null)
                throw new ArgumentNullException("title is a required property for ErrorResponseConflictInventoryUpdate and cannot be null");
            
            Title = title;
            // Status and Code are ints, so nothing is checked. An omitted value reads as 0.
            Status = status;
            Code = code;
            if (detail == null)
                throw new ArgumentNullException("detail is a required property for ErrorResponseConflictInventoryUpdate and cannot be null");
            
            Detail = detail;
            // Data is required, but its Existing part is not checked by its own constructor and
            // may be null.
            if (data == null)
                throw new ArgumentNullException("data is a required property for ErrorResponseConflictInventoryUpdate and cannot be null");
            
            Data = data;
            // Instance is optional and assigned last without a check. EmitDefaultValue=false makes
            // a null instance disappear from serialized output.
            Instance = instance;
        }
    }
}
