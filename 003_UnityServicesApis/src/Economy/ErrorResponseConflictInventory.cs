using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// ErrorResponseConflictInventory
    /// </summary>
    [DataContract(Name = "error-response-conflict-inventory")]
    [Preserve]
    public class ErrorResponseConflictInventory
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
        /// Initializes a new instance of the <see cref="ErrorResponseConflictInventory" /> class.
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
        public ErrorResponseConflictInventory(string type = default(string), string title = default(string), int status = default(int), int code = default(int), string detail = default(string), string instance = default(string), ErrorResponseConflictInventoryUpdateData data = default(ErrorResponseConflictInventoryUpdateData))
        {
            // Type, title, detail and data are checked in field order, stopping at the first null.
            // With type and data both null, the exception names type. A call with no arguments
            // always throws here.
            if (type == null)
                throw new ArgumentNullException("type is a required property for ErrorResponseConflictInventory and cannot be null");
            
            // Each property is set just after its check. If a later check throws, no instance is
            // returned, so the earlier assignments never become visible.
            Type = type;
            if (title == null)
                throw new ArgumentNullException("title is a required property for ErrorResponseConflictInventory and cannot be null");
            
            Title = title;
            // Status and Code are value types and take no check. If they are absent they are 0,
            // and this model accepts that.
            Status = status;
            Code = code;
            if (detail == null)
                throw new ArgumentNullException("detail is a required property for ErrorResponseConflictInventory and cannot be null");
            
            Detail = detail;
            // Data uses the same payload type as ErrorResponseConflictInventoryUpdate, whose
            // Existing part may be null.
            if (data == null)
                throw new ArgumentNullException("data is a required property for ErrorResponseConflictInventory and cannot be null");
            
            Data = data;
            // Instance is optional and never checked. With EmitDefaultValue=false, a null instance
            // is omitted on output.
            Instance = instance;
        }
    }
}
