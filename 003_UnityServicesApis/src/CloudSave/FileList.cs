using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{
    /// <summary>
    /// FileList
    /// </summary>
    [DataContract(Name = "FileList")]
    [Preserve]
    public class FileList
    {
        /// <summary>
        /// Gets or Sets Results
        /// </summary>
        [DataMember(Name = "results", EmitDefaultValue = false)]
        [Preserve]
        public List<FileItem> Results { get; set; }

        /// <summary>
        /// Gets or Sets Links
        /// </summary>
        [DataMember(Name = "links", EmitDefaultValue = false)]
        [Preserve]
        public FileListLinks Links { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileList" /> class.
        /// </summary>
        /// <param name="results">results.</param>
        /// <param name="links">links.</param>
        [Preserve]
        public FileList(List<FileItem> results = null, FileListLinks links = null)
        {
            // Unlike GetItemsResponse, both members are optional. Results may be null rather than
            // an empty list, so check it before iterating.
            Results = results;
            // Links may be null as well. A null Links is omitted from JSON because
            // EmitDefaultValue is false.
            Links = links;
        }
    }

}
