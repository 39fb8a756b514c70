using System;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.PlayerNames
{
    /// <summary>
    /// Defines details of a desired result subcategory both on its own and within its result.
    /// </summary>
    [DataContract(Name = "Detail")]
    [Preserve]
    public class Detail
    {
        /// <summary>
        /// Name of the error type thrown for details. A valid <c>errorType</c> for details are fields that appear directly within the request body of the associated request.
        /// </summary>
        /// <value>Name of the error type thrown for details. A valid <c>errorType</c> for details are fields that appear directly within the request body of the associated request.</value>
        [Preserve]
        [DataMember(Name = "errorType", IsRequired = true, EmitDefaultValue = true)]
        public string ErrorType { get; set; }

        /// <summary>
        /// The message of the associated <c>errorType</c> that will be thrown for details.
        /// </summary>
        /// <value>The message of the associated <c>errorType</c> that will be thrown for details.</value>
        [Preserve]
        [DataMember(Name = "message", IsRequired = true, EmitDefaultValue = true)]
        public string Message { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Detail" /> class.
        /// </summary>
        /// <param name="errorType">Name of the error type thrown for details. A valid <c>errorType</c> for details are fields that appear directly within the request body of the associated request. (required).</param>
        /// <param name="message">The message of the associated <c>errorType</c> that will be thrown for details. (required).</param>
        [Preserve]
        public Detail(string errorType = default(string), string message = default(string))
        {
            // to ensure "errorType" is required (not null)
            if (errorType == null)
            {
                // ErrorType is checked before message, so when both are null the exception names
                // errorType.
                throw new ArgumentNullException("errorType is a required property for Detail and cannot be null");
            }
            this.ErrorType = errorType;
            // to ensure "message" is required (not null)
            if (message == null)
            {
                throw new ArgumentNullException("message is a required property for Detail and cannot be null");
            }
            // Both strings may be empty because only null is refused. The values are stored as
            // given.
            this.Message = message;
        }
    }
}
