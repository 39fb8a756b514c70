using System;
using System.Linq;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using UnityEngine.Scripting;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Unity.Services.Apis.Economy;
using Unity.Services.Apis.Economy.Client;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// ErrorResponsePurchaseGoogleplaystoreFailed
    /// </summary>
    [DataContract(Name = "error-response-purchase-googleplaystore-failed")]
    [Preserve]
    public class ErrorResponsePurchaseGoogleplaystoreFailed
    {
        /// <summary>
        /// A link to the error specification`
        /// </summary>
        /// <value>A link to the error specification`</value>
        [DataMember(Name = "type", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Type { get; set; }

        /// <summary>
        /// Short, human-readable summary of the problem that **SHOULD NOT** change from occurrence to occurrence of the problem, except for purposes of localization.
        /// </summary>
        /// <value>Short, human-readable summary of the problem that **SHOULD NOT** change from occurrence to occurrence of the problem, except for purposes of localization.</value>
        [DataMember(Name = "title", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Title { get; set; }

        /// <summary>
        /// HTTP status code.
        /// </summary>
        /// <value>HTTP status code.</value>
        [DataMember(Name = "status", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public int Status { get; set; }

        /// <summary>
        /// An internal status code that maps one to one to the HTTP status code. [1000-1999]
        /// </summary>
        /// <value>An internal status code that maps one to one to the HTTP status code. [1000-1999]</value>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public int Code { get; set; }

        /// <summary>
        /// A human-readable explanation specific to this occurrence of the problem.
        /// </summary>
        /// <value>A human-readable explanation specific to this occurrence of the problem.</value>
        [DataMember(Name = "detail", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Detail { get; set; }

        /// <summary>
        /// Gets or Sets Instance
        /// </summary>
        [DataMember(Name = "instance", EmitDefaultValue = false)]
        [Preserve]
        public string Instance { get; set; }

        /// <summary>
        /// Gets or Sets Data
        /// </summary>
        [DataMember(Name = "data", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public PlayerPurchaseGoogleplaystoreResponse Data { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorResponsePurchaseGoogleplaystoreFailed" /> class.
        /// </summary>
        /// <param name="type">A link to the error specification`.</param>
        /// <param name="title">Short, human-readable summary of the problem that **SHOULD NOT** change from occurrence to occurrence of the problem, except for purposes of localization..</param>
        /// <param name="status">HTTP status code..</param>
        /// <param name="code">An internal status code that maps one to one to the HTTP status code. [1000-1999].</param>
        /// <param name="detail">A human-readable explanation specific to this occurrence of the problem..</param>
        /// <param name="instance">Instance.</param>
        /// <param name="data">data.</param>
        [Preserve]
        public ErrorResponsePurchaseGoogleplaystoreFailed(string type = default(string), string title = default(string), int status = default(int), int code = default(int), string detail = default(string), string instance = default(string), PlayerPurchaseGoogleplaystoreResponse data = default(PlayerPurchaseGoogleplaystoreResponse))
        {
            // to ensure "type" is required (not null)
            if (type == null)
            {
                throw new ArgumentNullException("type is a required property for ErrorResponsePurchaseGoogleplaystoreFailed and cannot be null");
            }
            this.Type = type;
            // to ensure "title" is required (not null)
            if (title == null)
            {
                throw new ArgumentNullException("title is a required property for ErrorResponsePurchaseGoogleplaystoreFailed and cannot be null");
            }
            this.Title = title;
            this.Status = status;
            this.Code = code;
            // to ensure "detail" is required (not null)
            if (detail == null)
            {
                throw new ArgumentNullException("detail is a required property for ErrorResponsePurchaseGoogleplaystoreFailed and cannot be null");
            }
            this.Detail = detail;
            // to ensure "data" is required (not null)
            if (data == null)
            {
                throw new ArgumentNullException("data is a required property for ErrorResponsePurchaseGoogleplaystoreFailed and cannot be null");
            }
            this.Data = data;
            this.Instance = instance;
        }
    }
}
