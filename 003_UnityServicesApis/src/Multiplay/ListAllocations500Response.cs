namespace Unity.Services.Apis.Multiplay
{
    using System.Runtime.Serialization;
    using UnityEngine.Scripting;

    [DataContract(Name = "ListAllocations_500_response")]
    [Preserve]
    public class ListAllocations500Response 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ListAllocations500Response" /> class.
        /// </summary>
        [Preserve]
        public ListAllocations500Response(string requestId = default(string), int status = default(int), string title = default(string))
        {
    
            this.RequestId = requestId;
            this.Status = status;
            this.Title = title;
        }
        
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
