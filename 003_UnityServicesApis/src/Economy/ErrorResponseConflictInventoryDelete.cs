using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// ErrorResponseConflictInventoryDelete
    /// </summary>
    [DataContract(Name = "error-response-conflict-inventory-delete")]
    [Preserve]
    public class ErrorResponseConflictInventoryDelete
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
        public ErrorResponseConflictInventoryDeleteData Data { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorResponseConflictInventoryDelete" /> class.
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
        public ErrorResponseConflictInventoryDelete(string type = default(string), string title = default(string), int status = default(int), int code = default(int), string detail = default(string), string instance = default(string), ErrorResponseConflictInventoryDeleteData data = default(ErrorResponseConflictInventoryDeleteData))
        {
            // The required reference fields are type, title, detail and data, and they are checked
            // in that order. The first null found is the one named, so with title and data both
            // null the exception names title. A call with no arguments throws here.
            if (type == null)
                throw new ArgumentNullException("type is a required property for ErrorResponseConflictInventoryDelete and cannot be null");
            
            // Every assignment follows its own check. A throw from a later check means the
            // constructor never completes, so no half-built instance escapes.
            Type = type;
            if (title == null)
                throw new ArgumentNullException("title is a required property for ErrorResponseConflictInventoryDelete and cannot be null");
            
            Title = title;
            // Status and Code are ints and are never checked. A missing value becomes 0 and
            // passes.
            Status = status;
            Code = code;
            if (detail == null)
                throw new ArgumentNullException("detail is a required property for ErrorResponseConflictInventoryDelete and cannot be null");
            
            Detail = detail;
            // Data is required, and its own constructor also requires both attempted and existing,
            // so an accepted delete conflict always carries both parts.
            if (data == null)
                throw new ArgumentNullException("data is a required property for ErrorResponseConflictInventoryDelete and cannot be null");
            
            Data = data;
            // Instance is the only optional field and is assigned last. It is marked
            // EmitDefaultValue=false, so null is dropped from serialized output.
            Instance = instance;
        }
    }
}
