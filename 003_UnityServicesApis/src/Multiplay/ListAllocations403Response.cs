namespace Unity.Services.Apis.Multiplay
{
    using System.Runtime.Serialization;
    using UnityEngine.Scripting;

    [DataContract(Name = "ListAllocations_403_response")]
    [Preserve]
    public class ListAllocations403Response 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ListAllocations403Response" /> class.
        /// </summary>
        [Preserve]
        public ListAllocations403Response(string detail = default(string), string requestId = default(string), int status = default(int), string title = default(string))
        {
    
            this.Detail = detail;
            this.RequestId = requestId;
            this.Status = status;
            this.Title = title;
        }
        
        /// <summary>
        /// Gets or Sets Detail
        /// </summary>
        [DataMember(Name = "detail", EmitDefaultValue = false)]
        [Preserve]
        public string Detail { get; set; }

        /// <summary>
        /// Gets or Sets RequestId
        /// </summary>
        [DataMember(Name = "requestId", EmitDefaultValue = false)]
        [Preserve]
        public string RequestId { get; set; }

        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [DataMember(Name = "status", EmitDefaultValue = false)]
        [Preserve]
        public int Status { get; set; }

        /// <summary>
        /// Gets or Sets Title
        /// </summary>
        [DataMember(Name = "title", EmitDefaultValue = false)]
        [Preserve]
        public string Title { get; set; }
    
    }
}
