using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{
    /// <summary>
    /// DeleteConflictErrorResponse
    /// </summary>
    [DataContract(Name = "DeleteConflictErrorResponse")]
    [Preserve]
    public class DeleteConflictErrorResponse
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
        /// Gets or Sets Instance
        /// </summary>
        [DataMember(Name = "instance", EmitDefaultValue = true)]
        [Preserve]
        public string Instance { get; set; }

        /// <summary>
        /// Gets or Sets Data
        /// </summary>
        [DataMember(Name = "data", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public DeleteConflictErrorResponseAllOfData Data { get; set; }



        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteConflictErrorResponse" /> class.
        /// </summary>
        /// <param name="type">type.</param>
        /// <param name="title">title.</param>
        /// <param name="status">status.</param>
        /// <param name="code">code.</param>
        /// <param name="detail">detail.</param>
        /// <param name="instance">instance.</param>
        /// <param name="data">data.</param>
        [Preserve]
        public DeleteConflictErrorResponse(string type = null, string title = null, int status = default(int), int code = default(int), string detail = null, string instance = null, DeleteConflictErrorResponseAllOfData data = null)
        {
            // to ensure "type" is required (not null)
            if (type == null)
            {
                // The message string is passed as the parameter name, so it appears in the
                // exception's ParamName.
                throw new ArgumentNullException("type is a required property for DeleteConflictErrorResponse and cannot be null");
            }
            // The checks run in parameter order: type, then title, detail and data. When several
            // are null, the exception names the first one.
            Type = type;
            // to ensure "title" is required (not null)
            if (title == null)
            {
                throw new ArgumentNullException("title is a required property for DeleteConflictErrorResponse and cannot be null");
            }
            Title = title;
            // Status and Code are ints, so they are never checked. An omitted argument leaves them
            // at 0 instead of throwing.
            Status = status;
            Code = code;
            // to ensure "detail" is required (not null)
            if (detail == null)
            {
                throw new ArgumentNullException("detail is a required property for DeleteConflictErrorResponse and cannot be null");
            }
            Detail = detail;
            // to ensure "data" is required (not null)
            if (data == null)
            {
                throw new ArgumentNullException("data is a required property for DeleteConflictErrorResponse and cannot be null");
            }
            // Data uses DeleteConflictErrorResponseAllOfData, the same type that
            // DeleteConflictErrorResponseAllOf holds. Here it is required, but there it may be
            // null.
            Data = data;
            // Instance is optional and may stay null. Because EmitDefaultValue is true, a null is
            // still written to JSON.
            Instance = instance;
        }
    }

}
