using System;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// Error body whose constructor rejects a null type, title or detail. The deserializer builds
    /// this class through that constructor, so JSON missing any of the three makes deserialization
    /// throw instead of producing a partial object.
    /// </summary>
    [DataContract(Name = "BasicErrorResponse")]
    [Preserve]
    public class BasicErrorResponse
    {

        /// <summary>
        /// A URI reference that identifies the problem type.
        /// </summary>
        /// <value>A URI reference that identifies the problem type.</value>
        [DataMember(Name = "type", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Type { get; set; }

        /// <summary>
        /// A short, human-readable summary of the problem type. It does not change between occurrences of the problem, except for localization.
        /// </summary>
        /// <value>A short, human-readable summary of the problem type. It does not change between occurrences of the problem, except for localization.</value>
        [DataMember(Name = "title", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Title { get; set; }

        /// <summary>
        /// The HTTP status code for this problem.
        /// </summary>
        /// <value>The HTTP status code for this problem.</value>
        [DataMember(Name = "status", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public int Status { get; set; }

        /// <summary>
        /// The internal error code for this issue.
        /// </summary>
        /// <value>The internal error code for this issue.</value>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public int Code { get; set; }

        /// <summary>
        /// A human-readable explanation of the problem that can be used for client side error handling or debugging.
        /// </summary>
        /// <value>A human-readable explanation of the problem that can be used for client side error handling or debugging.</value>
        [DataMember(Name = "detail", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Detail { get; set; }

        /// <summary>
        /// A unique URI that identifies the specific occurrence of this issue. This can be use to identify the request in the logs, for example.
        /// </summary>
        /// <value>A unique URI that identifies the specific occurrence of this issue. This can be use to identify the request in the logs, for example.</value>
        [DataMember(Name = "instance", EmitDefaultValue = true)]
        [Preserve]
        public string Instance { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicErrorResponse" /> class.
        /// </summary>
        /// <param name="type">A URI reference that identifies the problem type. (required).</param>
        /// <param name="title">A short, human-readable summary of the problem type. It does not change between occurrences of the problem, except for localization. (required).</param>
        /// <param name="status">The HTTP status code for this problem. (required).</param>
        /// <param name="code">The internal error code for this issue. (required).</param>
        /// <param name="detail">A human-readable explanation of the problem that can be used for client side error handling or debugging. (required).</param>
        /// <param name="instance">A unique URI that identifies the specific occurrence of this issue. This can be use to identify the request in the logs, for example..</param>
        [Preserve]
        public BasicErrorResponse(string type = null, string title = null, int status = 0, int code = 0, string detail = null, string instance = null)
        {
            // to ensure "type" is required (not null)
            if (type == null)
            {
                // The checks run in the order type, title, detail, so when several are missing
                // only the first one is reported.
                throw new ArgumentNullException("type is a required property for BasicErrorResponse and cannot be null");
            }
            else
            {
                this.Type = type;
            }
            // to ensure "title" is required (not null)
            if (title == null)
            {
                throw new ArgumentNullException("title is a required property for BasicErrorResponse and cannot be null");
            }
            else
            {
                this.Title = title;
            }
            // Status and Code are ints with no null check, so 0 is accepted for both.
            this.Status = status;
            this.Code = code;
            // to ensure "detail" is required (not null)
            if (detail == null)
            {
                throw new ArgumentNullException("detail is a required property for BasicErrorResponse and cannot be null");
            }
            else
            {
                this.Detail = detail;
            }
            // Instance is the only string left unchecked, so null is allowed.
            this.Instance = instance;
        }
    }
}
