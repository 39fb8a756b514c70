using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// ErrorResponsePurchaseAppleappstoreFailed
    /// </summary>
    [DataContract(Name = "error-response-purchase-appleappstore-failed")]
    [Preserve]
    public class ErrorResponsePurchaseAppleappstoreFailed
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
        public PlayerPurchaseAppleappstoreResponse Data { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorResponsePurchaseAppleappstoreFailed" /> class.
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
        public ErrorResponsePurchaseAppleappstoreFailed(string type = default(string), string title = default(string), int status = default(int), int code = default(int), string detail = default(string), string instance = default(string), PlayerPurchaseAppleappstoreResponse data = default(PlayerPurchaseAppleappstoreResponse))
        {
            // Type, title, detail and data must be non-null, and a call with no arguments throws
            // here. The checks run in field order and stop at the first null: if type and detail
            // are both null, the exception names type.
            if (type == null)
                throw new ArgumentNullException("type is a required property for ErrorResponsePurchaseAppleappstoreFailed and cannot be null");
            
            // Each property is assigned right after its own check. When a later check throws, the
            // constructor does not return, so earlier assignments are discarded with it.
            Type = type;
            if (title == null)
                throw new ArgumentNullException("title is a required property for ErrorResponsePurchaseAppleappstoreFailed and cannot be null");
            
            Title = title;
            // Status and Code are ints and take no check. If absent they are 0, which passes.
            Status = status;
            Code = code;
            if (detail == null)
                throw new ArgumentNullException("detail is a required property for ErrorResponsePurchaseAppleappstoreFailed and cannot be null");
            
            Detail = detail;
            // Data holds a PlayerPurchaseAppleappstoreResponse and is required, so this error
            // always carries a purchase payload.
            if (data == null)
                throw new ArgumentNullException("data is a required property for ErrorResponsePurchaseAppleappstoreFailed and cannot be null");
            
            Data = data;
            // Instance is optional and is assigned last with no check. It is marked
            // EmitDefaultValue=false, so a null instance is left out when serialized.
            Instance = instance;
        }
    }
}
