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
    /// ModifiedMetadata
    /// </summary>
    [DataContract(Name = "ModifiedMetadata")]
    [Preserve]
    public class ModifiedMetadata
    {
        /// <summary>
        /// Gets or Sets Date
        /// </summary>
        [DataMember(Name = "date", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public DateTime? Date { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModifiedMetadata" /> class.
        /// </summary>
        /// <param name="date">date.</param>
        [Preserve]
        public ModifiedMetadata(DateTime? date = null)
        {
            // Date is nullable and unchecked. With Newtonsoft, IsRequired demands that the "date"
            // key be present in JSON but still allows its value to be null.
            Date = date;
        }
    }

}
