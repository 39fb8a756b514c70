/*
 * Holds the error body returned by the player names service: an HTTP-style status, a title, a
 * detail message, a numeric code and an optional list of further detail entries. The constructor
 * enforces the data contract's required strings by rejecting a null title or detail, while status
 * and code fall back to 0 when omitted.
 */
using System;
using Unity.Services.Apis.PlayerNames;

namespace Unity.Services.Apis.PlayerNames
{
    [System.Runtime.Serialization.DataContractAttribute(Name = "ErrorStatus")]
    [UnityEngine.Scripting.PreserveAttribute]
    public class ErrorStatus
    {
        [UnityEngine.Scripting.PreserveAttribute]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "status", IsRequired = true, EmitDefaultValue = true)]
        public int Status { get; set; }

        [UnityEngine.Scripting.PreserveAttribute]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "title", IsRequired = true, EmitDefaultValue = true)]
        public string Title { get; set; }

        /// <summary>
        /// This single required message string is separate from the optional Details list below.
        /// </summary>
        [UnityEngine.Scripting.PreserveAttribute]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "detail", IsRequired = true, EmitDefaultValue = true)]
        public string Detail { get; set; }

        [UnityEngine.Scripting.PreserveAttribute]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        public int Code { get; set; }
        
        /// <summary>
        /// With EmitDefaultValue false, a null list is left out of serialized output, whereas the
        /// four required members are always written, even when zero.
        /// </summary>
        [UnityEngine.Scripting.PreserveAttribute]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "details", EmitDefaultValue = false)]
        public System.Collections.Generic.List<Detail> Details { get; set; }
        

        
        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorStatus" /> class.
        /// </summary>
        /// <param name="status">status (required).</param>
        /// <param name="title">title (required).</param>
        /// <param name="detail">detail (required).</param>
        /// <param name="code">code (required).</param>
        /// <param name="details">details.</param>
        [global::UnityEngine.Scripting.PreserveAttribute]
        public ErrorStatus(int status = default, string title = default, string detail = default, int code = default, System.Collections.Generic.List<Detail> details = default)
        {
            // Status and code are ints, so they need no null check and an omitted argument leaves
            // them 0.
            this.Status = status;
            
            // to ensure "title" is required (not null)
            if (title == null) {
                // Title is checked before detail, so when both are null the title error is the one
                // reported.
                throw new ArgumentNullException("title is a required property for ErrorStatus and cannot be null");
            } else {
                this.Title = title;
            }
            
            // to ensure "detail" is required (not null)
            if (detail == null) {
                throw new ArgumentNullException("detail is a required property for ErrorStatus and cannot be null");
            } else {
                this.Detail = detail;
            }
            
            this.Code = code;
            
            // The caller's list reference is stored as is, and null is accepted.
            this.Details = details;
            
        }
        
    }
}
