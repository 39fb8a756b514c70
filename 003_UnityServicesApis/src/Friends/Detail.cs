using System;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Friends
{
    /// <summary>
    /// One error and message pair, as held in Error.Details. Both strings are required and written
    /// even when null.
    /// </summary>
    [DataContract(Name = "Detail")]
    [Preserve]
    public class Detail
    {
        /// <summary>
        /// Gets or Sets Error
        /// </summary>
        [DataMember(Name = "error", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Error { get; set; }
        /// <summary>
        /// Gets or Sets Message
        /// </summary>
        [DataMember(Name = "message", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Message { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Detail" /> class.
        /// </summary>
        /// <param name="error">error (required).</param>
        /// <param name="message">message (required).</param>
        [Preserve]
        public Detail(string error = null, string message = null)
        {
            // to ensure "error" is required (not null)
            if (error == null)
            {
                // Both defaults are null, so both arguments must be given. Error is checked before
                // message.
                throw new ArgumentNullException("error is a required property for Detail and cannot be null");
            }
            else
            {
                this.Error = error;
            }
            // to ensure "message" is required (not null)
            if (message == null)
            {
                throw new ArgumentNullException("message is a required property for Detail and cannot be null");
            }
            else
            {
                this.Message = message;
            }
        }
    }
}
