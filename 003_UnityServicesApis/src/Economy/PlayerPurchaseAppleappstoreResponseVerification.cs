using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// PlayerPurchaseAppleappstoreResponseVerification
    /// </summary>
    [Preserve]
    [DataContract(Name = "player_purchase_appleappstore_response_verification")]
    public class PlayerPurchaseAppleappstoreResponseVerification
    {
        /// <summary>
        /// Defines Status
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
        public enum StatusEnum
        {
            /// <summary>
            /// Enum VALID for value: VALID
            /// </summary>
            [EnumMember(Value = "VALID")]
            VALID = 1,

            /// <summary>
            /// Enum VALIDNOTREDEEMED for value: VALID_NOT_REDEEMED
            /// </summary>
            [EnumMember(Value = "VALID_NOT_REDEEMED")]
            VALIDNOTREDEEMED = 2,

            /// <summary>
            /// Enum INVALIDALREADYREDEEMED for value: INVALID_ALREADY_REDEEMED
            /// </summary>
            [EnumMember(Value = "INVALID_ALREADY_REDEEMED")]
            INVALIDALREADYREDEEMED = 3,

            /// <summary>
            /// Enum INVALIDVERIFICATIONFAILED for value: INVALID_VERIFICATION_FAILED
            /// </summary>
            [EnumMember(Value = "INVALID_VERIFICATION_FAILED")]
            INVALIDVERIFICATIONFAILED = 4,

            /// <summary>
            /// Enum INVALIDANOTHERPLAYER for value: INVALID_ANOTHER_PLAYER
            /// </summary>
            [EnumMember(Value = "INVALID_ANOTHER_PLAYER")]
            INVALIDANOTHERPLAYER = 5,

            /// <summary>
            /// Enum INVALIDCONFIGURATION for value: INVALID_CONFIGURATION
            /// </summary>
            [EnumMember(Value = "INVALID_CONFIGURATION")]
            INVALIDCONFIGURATION = 6,

            /// <summary>
            /// Enum INVALIDPRODUCTIDMISMATCH for value: INVALID_PRODUCT_ID_MISMATCH
            /// </summary>
            [EnumMember(Value = "INVALID_PRODUCT_ID_MISMATCH")]
            INVALIDPRODUCTIDMISMATCH = 7,

            /// <summary>
            /// Enum CURRENCYMAXEXCEEDED for value: CURRENCY_MAX_EXCEEDED
            /// </summary>
            [EnumMember(Value = "CURRENCY_MAX_EXCEEDED")]
            CURRENCYMAXEXCEEDED = 8
        }

        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [Preserve]
        [DataMember(Name = "status", IsRequired = true, EmitDefaultValue = true)]
        public StatusEnum Status { get; set; }

        /// <summary>
        /// Gets or Sets Store
        /// </summary>
        [Preserve]
        [DataMember(Name = "store", IsRequired = true, EmitDefaultValue = true)]
        public PlayerPurchaseAppleappstoreResponseVerificationStore Store { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerPurchaseAppleappstoreResponseVerification" /> class./>
        /// </summary>
        [Preserve]
        public PlayerPurchaseAppleappstoreResponseVerification(StatusEnum status = default(StatusEnum), PlayerPurchaseAppleappstoreResponseVerificationStore store = default(PlayerPurchaseAppleappstoreResponseVerificationStore))
        {
            // Status is stored as given and never checked. Members run from 1 to 8, so the
            // parameter default of 0 matches no named member and has no wire string.
            Status = status;
            // to ensure "store" is required (not null)
            if (store == null)
            {
                // Only null is rejected; a Store whose fields are empty strings passes. Because
                // the constructor throws, no object exists with Status set and Store missing.
                throw new ArgumentNullException("store is a required property for PlayerPurchaseAppleappstoreResponseVerification and cannot be null");
            }
            // Store is kept by reference, so later changes to the passed object show through this
            // verification.
            Store = store;
        }
    }

}
