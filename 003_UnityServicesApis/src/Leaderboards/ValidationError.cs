using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// One field-level problem from a failed validation. Both members are required, and
    /// EmitDefaultValue true writes them even when null.
    /// </summary>
    [DataContract(Name = "ValidationError")]
    [Preserve]
    public class ValidationError
    {
        /// <summary>
        /// Name of the member or argument relating to the validation issue
        /// </summary>
        /// <value>Name of the member or argument relating to the validation issue</value>
        [DataMember(Name = "field", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Field { get; set; }
        /// <summary>
        /// List of validation messages (errors/constraint violations) for the identified field
        /// </summary>
        /// <value>List of validation messages (errors/constraint violations) for the identified field</value>
        [DataMember(Name = "messages", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public List<string> Messages { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationError" /> class.
        /// </summary>
        /// <param name="field">Name of the member or argument relating to the validation issue  (required).</param>
        /// <param name="messages">List of validation messages (errors/constraint violations) for the identified field  (required).</param>
        [Preserve]
        public ValidationError(string field = null, List<string> messages = null)
        {
            // to ensure "field" is required (not null)
            if (field == null)
            {
                // Both defaults are null, so calling without both arguments always throws. Field
                // is checked before messages, so a call missing both reports field.
                throw new ArgumentNullException("field is a required property for ValidationError and cannot be null");
            }
            else
            {
                this.Field = field;
            }
            // to ensure "messages" is required (not null)
            if (messages == null)
            {
                throw new ArgumentNullException("messages is a required property for ValidationError and cannot be null");
            }
            else
            {
                // Messages keeps the caller's list, and an empty list passes the check.
                this.Messages = messages;
            }
        }
    }
}
