using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{ 
    /// <summary>
    /// Set Item Batch Body
    /// </summary>
    [DataContract(Name = "SetItemBatchBody")]
    [Preserve]
    public class SetItemBatchBody
    { 
        /// <summary>
        /// Gets or Sets Data
        /// </summary>
        [DataMember(Name = "data", EmitDefaultValue = false)]
        [Preserve]
        public List<SetItemBody> Data { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="SetItemBatchBody" /> class.
        /// </summary>
        /// <param name="data">data.</param>
        [Preserve]
        public SetItemBatchBody(List<SetItemBody> data = default)
        {
            this.Data = data;
        }
    }

}
