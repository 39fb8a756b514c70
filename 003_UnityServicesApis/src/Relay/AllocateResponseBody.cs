using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Relay
{
    /// <summary>
    /// AllocateResponseBody
    /// </summary>
    [DataContract(Name = "AllocateResponseBody")]
    [Preserve]
    public partial class AllocateResponseBody 
    {
        /// <summary>
        /// Gets or Sets Meta
        /// </summary>
        /// <value>Gets or Sets Meta</value>
        [DataMember(Name="meta", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public ResponseMeta Meta { get; set; }

        /// <summary>
        /// Gets or Sets Links
        /// </summary>
        /// <value>Gets or Sets Links</value>
        [DataMember(Name="links", EmitDefaultValue=false)]
        [Preserve]
        public ResponseLinks Links { get; set; }

        /// <summary>
        /// Gets or Sets Data
        /// </summary>
        /// <value>Gets or Sets Data</value>
        [DataMember(Name="data", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public AllocationData Data { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AllocateResponseBody" /> class.
        /// </summary>
        /// <param name="meta">Meta (required).</param>
        /// <param name="links">links.</param>
        /// <param name="data">Data (required).</param>
        [Preserve]
        public AllocateResponseBody(ResponseMeta meta = default(ResponseMeta), ResponseLinks links = default(ResponseLinks), AllocationData data = default(AllocationData))
        {
            // to ensure "meta" is required (not null)
            if (meta == null)
            {
                // Meta and Data are required. Newtonsoft.Json builds this type through this
                // constructor, so a body whose meta or data is missing or null fails to
                // deserialize instead of giving a partial object.
                throw new ArgumentNullException("meta is a required property for AllocateResponseBody and cannot be null");
            }
            else
            {
                // The check covers construction only. The public setter still accepts null
                // afterwards.
                this.Meta = meta;
            }
            // to ensure "data" is required (not null)
            if (data == null)
            {
                throw new ArgumentNullException("data is a required property for AllocateResponseBody and cannot be null");
            }
            else
            {
                this.Data = data;
            }
            // Links is optional and is omitted from the body when null.
            this.Links = links;
        }
    }
}
