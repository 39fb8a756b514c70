using System;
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
    /// ModifiedMetadata
    /// </summary>
    [DataContract(Name = "modified-metadata")]
    [Preserve]
    public class ModifiedMetadata
    {
        /// <summary>
        /// A timestamp value when the especified action occurred. Ex: 2016-09-25T00:21:34.2395323Z
        /// </summary>
        /// <value>A timestamp value when the especified action occurred. Ex: 2016-09-25T00:21:34.2395323Z</value>
        [DataMember(Name = "date", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public DateTime? Date { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModifiedMetadata" /> class.
        /// </summary>
        /// <param name="date">A timestamp value when the especified action occurred. Ex: 2016-09-25T00:21:34.2395323Z (required).</param>
        [Preserve]
        public ModifiedMetadata(DateTime? date = default(DateTime?))
        {
            this.Date = date;
        }
    }
}
