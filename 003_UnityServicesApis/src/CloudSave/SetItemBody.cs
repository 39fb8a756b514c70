using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{ 
    /// <summary>
    /// v1_SetItemBody
    /// </summary>
    [DataContract(Name = "SetItemBody")]
    [Preserve]
    public class SetItemBody
    { 
        /// <summary>
        /// Key of the object to set up to 256 characters (required) Only alphanumeric, hyphen and/or underscore characters allowed.
        /// </summary>
        /// <value>Key of the object to set up to 256 characters (required) Only alphanumeric, hyphen and/or underscore characters allowed.</value
        [DataMember(Name = "key", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Key { get; set; }
        /// <summary>
        /// The value of any valid JSON type (required) Array limits length 1000 Object limits length 1000 String limits length 65,535 Valid JSON types limited to 5mb
        /// </summary>
        /// <value>The value of any valid JSON type (required) Array limits length 1000 Object limits length 1000 String limits length 65,535 Valid JSON types limited to 5mb</value
        [DataMember(Name = "value", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public object Value { get; set; }
        /// <summary>
        /// A string, and must be provided if an update of a value is being attempted. This is used to prevent data overwrites when you are updating a record.
        /// </summary>
        /// <value>A string, and must be provided if an update of a value is being attempted. This is used to prevent data overwrites when you are updating a record.</value
        [DataMember(Name = "writeLock", EmitDefaultValue = false)]
        [Preserve]
        public string WriteLock { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="SetItemBody" /> class.
        /// </summary>
        /// <param name="key">Key of the object to set up to 256 characters (required) Only alphanumeric, hyphen and/or underscore characters allowed. (required).</param>
        /// <param name="value">The value of any valid JSON type (required) Array limits length 1000 Object limits length 1000 String limits length 65,535 Valid JSON types limited to 5mb (required).</param>
        /// <param name="writeLock">A string, and must be provided if an update of a value is being attempted. This is used to prevent data overwrites when you are updating a record..</param>
        [Preserve]
        public SetItemBody(string key = default, object value = default, string writeLock = default)
        {
            // to ensure "key" is required (not null)
            if (key == null)
            {
                throw new ArgumentNullException("key is a required property for SetItemBody and cannot be null");
            }
            this.Key = key;
            // to ensure "value" is required (not null)
            if (value == null)
            {
                throw new ArgumentNullException("value is a required property for SetItemBody and cannot be null");
            }
            this.Value = value;
            this.WriteLock = writeLock;
        }
    }

}
