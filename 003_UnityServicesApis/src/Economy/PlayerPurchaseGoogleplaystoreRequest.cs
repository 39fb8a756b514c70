using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// PlayerPurchaseGoogleplaystoreRequest
    /// </summary>
    [Preserve]
    [DataContract(Name = "player-purchase-googleplaystore-request")]
    public class PlayerPurchaseGoogleplaystoreRequest
    {
        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [Preserve]
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public string Id { get; set; }

        /// <summary>
        /// Gets or Sets PurchaseData
        /// </summary>
        [Preserve]
        [DataMember(Name = "purchaseData", IsRequired = true, EmitDefaultValue = true)]
        public string PurchaseData { get; set; }

        /// <summary>
        /// Gets or Sets PurchaseDataSignature
        /// </summary>
        [Preserve]
        [DataMember(Name = "purchaseDataSignature", IsRequired = true, EmitDefaultValue = true)]
        public string PurchaseDataSignature { get; set; }

        /// <summary>
        /// Gets or Sets LocalCost
        /// </summary>
        [Preserve]
        [DataMember(Name = "localCost", IsRequired = true, EmitDefaultValue = true)]
        public int LocalCost { get; set; }

        /// <summary>
        /// Gets or Sets LocalCurrency
        /// </summary>
        [Preserve]
        [DataMember(Name = "localCurrency", IsRequired = true, EmitDefaultValue = true)]
        public string LocalCurrency { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerPurchaseGoogleplaystoreRequest" /> class./>
        /// </summary>
        [Preserve]
        public PlayerPurchaseGoogleplaystoreRequest(string id = default(string), string purchaseData = default(string), string purchaseDataSignature = default(string), int localCost = default(int), string localCurrency = default(string))
        {
            // to ensure "id" is required (not null)
            if (id == null)
            {
                // Nulls are checked in parameter order. The first missing one among id,
                // purchaseData, purchaseDataSignature and localCurrency is the one reported.
                throw new ArgumentNullException("id is a required property for PlayerPurchaseGoogleplaystoreRequest and cannot be null");
            }
            Id = id;
            // to ensure "purchaseData" is required (not null)
            if (purchaseData == null)
            {
                throw new ArgumentNullException("purchaseData is a required property for PlayerPurchaseGoogleplaystoreRequest and cannot be null");
            }
            PurchaseData = purchaseData;
            // to ensure "purchaseDataSignature" is required (not null)
            if (purchaseDataSignature == null)
            {
                throw new ArgumentNullException("purchaseDataSignature is a required property for PlayerPurchaseGoogleplaystoreRequest and cannot be null");
            }
            PurchaseDataSignature = purchaseDataSignature;
            // LocalCost has no check: 0 (the default), negatives and any other int pass. As a
            // value type it is always serialized, even when left at 0.
            LocalCost = localCost;
            // to ensure "localCurrency" is required (not null)
            if (localCurrency == null)
            {
                throw new ArgumentNullException("localCurrency is a required property for PlayerPurchaseGoogleplaystoreRequest and cannot be null");
            }
            // Empty strings pass every check here, so a request built from blank purchase data or
            // a blank signature is not stopped by this constructor.
            LocalCurrency = localCurrency;
        }
    }

}
