using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// PlayerPurchaseAppleappstoreResponseVerificationStore
    /// </summary>
    [Preserve]
    [DataContract(Name = "player_purchase_appleappstore_response_verification_store")]
    public class PlayerPurchaseAppleappstoreResponseVerificationStore
    {
        /// <summary>
        /// Gets or Sets Code
        /// </summary>
        [Preserve]
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        public string Code { get; set; }

        /// <summary>
        /// Gets or Sets Message
        /// </summary>
        [Preserve]
        [DataMember(Name = "message", IsRequired = true, EmitDefaultValue = true)]
        public string Message { get; set; }

        /// <summary>
        /// Gets or Sets Receipt
        /// </summary>
        [Preserve]
        [DataMember(Name = "receipt", IsRequired = true, EmitDefaultValue = true)]
        public string Receipt { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerPurchaseAppleappstoreResponseVerificationStore" /> class./>
        /// </summary>
        [Preserve]
        public PlayerPurchaseAppleappstoreResponseVerificationStore(string code = default(string), string message = default(string), string receipt = default(string))
        {
            // to ensure "code" is required (not null)
            if (code == null)
            {
                // Checks run in field order, so when several arguments are null the exception
                // names code first, then message, then receipt.
                throw new ArgumentNullException("code is a required property for PlayerPurchaseAppleappstoreResponseVerificationStore and cannot be null");
            }
            // Empty strings are accepted; only null fails. No format check is made on code,
            // message or receipt.
            Code = code;
            // to ensure "message" is required (not null)
            if (message == null)
            {
                throw new ArgumentNullException("message is a required property for PlayerPurchaseAppleappstoreResponseVerificationStore and cannot be null");
            }
            Message = message;
            // to ensure "receipt" is required (not null)
            if (receipt == null)
            {
                throw new ArgumentNullException("receipt is a required property for PlayerPurchaseAppleappstoreResponseVerificationStore and cannot be null");
            }
            Receipt = receipt;
        }
    }

}
