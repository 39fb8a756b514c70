using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{
    /// <summary>
    /// FileListLinks
    /// </summary>
    [DataContract(Name = "FileList_links")]
    [Preserve]
    public class FileListLinks
    {
        /// <summary>
        /// Gets or Sets Next
        /// </summary>
        [DataMember(Name = "next", EmitDefaultValue = true)]
        [Preserve]
        public string Next { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileListLinks" /> class.
        /// </summary>
        /// <param name="next">next.</param>
        [Preserve]
        public FileListLinks(string next = null)
        {
            // Next is optional and may be null. EmitDefaultValue is true, so a null Next is still
            // written as "next": null rather than dropped.
            Next = next;
        }
    }

}
