using UnityEngine.Scripting;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Unity.Services.CloudSave.Internal.Http;

namespace Unity.Services.CloudSave.Internal.Models
{
    /// <summary>
    /// An error body for a batch, listing the keys that failed (type "problems/batch-basic").
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    [DataContract(Name = "BatchBasicErrorResponse")]
    internal class BatchBasicErrorResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BatchBasicErrorResponse" /> class.
        /// </summary>
        /// <param name="type">The kind of problem, for example "problems/basic" (required).</param>
        /// <param name="title">A short summary of the problem (required).</param>
        /// <param name="status">The HTTP status of the answer (required).</param>
        /// <param name="code">The service's error code (required).</param>
        /// <param name="detail">A description of this occurrence of the problem (required).</param>
        /// <param name="instance">A reference to this occurrence of the problem.</param>
        /// <param name="errors">The failures, one per key (required).</param>
        [UnityEngine.Scripting.Preserve]
        public BatchBasicErrorResponse(string type, string title, int status, int code, string detail, List<BatchBasicErrorBody> errors, string instance = default)
        {
            this.Type = type;
            this.Title = title;
            this.Status = status;
            this.Code = code;
            this.Detail = detail;
            this.Instance = instance;
            this.Errors = errors;
        }

        /// <summary>
        /// The kind of problem, for example "problems/basic".
        /// </summary>
        /// <value>The kind of problem, for example "problems/basic".</value>
        [DataMember(Name = "type", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public string Type { get; }

        /// <summary>
        /// A short summary of the problem.
        /// </summary>
        /// <value>A short summary of the problem.</value>
        [DataMember(Name = "title", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public string Title { get; }

        /// <summary>
        /// The HTTP status of the answer.
        /// </summary>
        /// <value>The HTTP status of the answer.</value>
        [DataMember(Name = "status", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public int Status { get; }

        /// <summary>
        /// The service's error code.
        /// </summary>
        /// <value>The service's error code.</value>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public int Code { get; }

        /// <summary>
        /// A description of this occurrence of the problem.
        /// </summary>
        /// <value>A description of this occurrence of the problem.</value>
        [DataMember(Name = "detail", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public string Detail { get; }

        /// <summary>
        /// A reference to this occurrence of the problem.
        /// </summary>
        /// <value>A reference to this occurrence of the problem.</value>
        [DataMember(Name = "instance", EmitDefaultValue = false)]
        [UnityEngine.Scripting.Preserve]
        public string Instance { get; }

        /// <summary>
        /// The failures, one per key.
        /// </summary>
        /// <value>The failures, one per key.</value>
        [DataMember(Name = "errors", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public List<BatchBasicErrorBody> Errors { get; }
    }
}
