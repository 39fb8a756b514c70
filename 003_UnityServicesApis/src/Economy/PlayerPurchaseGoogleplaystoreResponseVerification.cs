using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// PlayerPurchaseGoogleplaystoreResponseVerification
    /// </summary>
    [Preserve]
    [DataContract(Name = "player_purchase_googleplaystore_response_verification")]
    public class PlayerPurchaseGoogleplaystoreResponseVerification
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
        public PlayerPurchaseGoogleplaystoreResponseVerificationStore Store { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerPurchaseGoogleplaystoreResponseVerification" /> class./>
        /// </summary>
        [Preserve]
        public PlayerPurchaseGoogleplaystoreResponseVerification(StatusEnum status = default(StatusEnum), PlayerPurchaseGoogleplaystoreResponseVerificationStore store = default(PlayerPurchaseGoogleplaystoreResponseVerificationStore))
        {
            // Status is assigned without a check. StatusEnum starts at 1, so the default of 0
            // stands for no named status.
            Status = status;
            // to ensure "store" is required (not null)
            if (store == null)
            {
                // Only a null Store fails. Throwing here means no verification is ever built
                // without one, even though Status was set first.
                throw new ArgumentNullException("store is a required property for PlayerPurchaseGoogleplaystoreResponseVerification and cannot be null");
            }
            // Store is kept by reference; later edits to the passed object show through this
            // verification.
            Store = store;
        }
    }

}
