using UnityEngine.Scripting;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Unity.Services.CloudSave.Internal.Http;

namespace Unity.Services.CloudSave.Internal.Models
{
    /// <summary>
    /// A point in time attached to an item (created or modified).
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    [DataContract(Name = "ModifiedMetadata")]
    internal class ModifiedMetadata
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModifiedMetadata" /> class.
        /// </summary>
        /// <param name="date">The date and time (UTC).</param>
        [UnityEngine.Scripting.Preserve]
        public ModifiedMetadata(DateTime? date = default)
        {
            this.Date = date;
        }

        /// <summary>
        /// The date and time (UTC).
        /// </summary>
        /// <value>The date and time (UTC).</value>
        [DataMember(Name = "date", EmitDefaultValue = false)]
        [UnityEngine.Scripting.Preserve]
        public DateTime? Date { get; }
    }
}
