using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// Holds only the errors list. Unlike ValidationErrorResponse, the list is optional here, and a
    /// null list is left out of the JSON.
    /// </summary>
    [DataContract(Name = "ValidationErrorResponse_allOf")]
    [Preserve]
    public class ValidationErrorResponseAllOf
    {
        /// <summary>
        /// List of validation errors
        /// </summary>
        /// <value>List of validation errors</value>
        [DataMember(Name = "errors", EmitDefaultValue = false)]
        [Preserve]
        public List<ValidationError> Errors { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationErrorResponseAllOf" /> class.
        /// </summary>
        /// <param name="errors">List of validation errors.</param>
        [Preserve]
        public ValidationErrorResponseAllOf(List<ValidationError> errors = null)
        {
            // No null check, so a missing list stays null.
            this.Errors = errors;
        }
    }

}
