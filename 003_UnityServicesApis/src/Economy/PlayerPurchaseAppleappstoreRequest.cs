using System;
using System.Linq;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using UnityEngine.Scripting;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Unity.Services.Apis.Economy;
using Unity.Services.Apis.Economy.Client;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// PlayerPurchaseAppleappstoreRequest
    /// </summary>
    [DataContract(Name = "player-purchase-appleappstore-request")]
    [Preserve]
    public class PlayerPurchaseAppleappstoreRequest
    {
        /// <summary>
        /// The identifier of the real money purchase to make.
        /// </summary>
        /// <value>The identifier of the real money purchase to make.</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Id { get; set; }

        /// <summary>
        /// A Base64 encoded receipt from Apple App Store to verify.
        /// </summary>
        /// <value>A Base64 encoded receipt from Apple App Store to verify.</value>
        [DataMember(Name = "receipt", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Receipt { get; set; }

        /// <summary>
        /// The localized cost in a supported currency of the purchase
        /// </summary>
        /// <value>The localized cost in a supported currency of the purchase</value>
        [DataMember(Name = "localCost", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public int LocalCost { get; set; }

        /// <summary>
        /// The ISO-4217 3-digit ISO code of a supported currency.  You can view a list here https://en.wikipedia.org/wiki/ISO_4217
        /// </summary>
        /// <value>The ISO-4217 3-digit ISO code of a supported currency.  You can view a list here https://en.wikipedia.org/wiki/ISO_4217</value>
        [DataMember(Name = "localCurrency", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string LocalCurrency { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerPurchaseAppleappstoreRequest" /> class.
        /// </summary>
        /// <param name="id">The identifier of the real money purchase to make. (required).</param>
        /// <param name="receipt">A Base64 encoded receipt from Apple App Store to verify. (required).</param>
        /// <param name="localCost">The localized cost in a supported currency of the purchase (required).</param>
        /// <param name="localCurrency">The ISO-4217 3-digit ISO code of a supported currency.  You can view a list here https://en.wikipedia.org/wiki/ISO_4217 (required).</param>
        [Preserve]
        public PlayerPurchaseAppleappstoreRequest(string id = default(string), string receipt = default(string), int localCost = default(int), string localCurrency = default(string))
        {
            // to ensure "id" is required (not null)
            if (id == null)
            {
                throw new ArgumentNullException("id is a required property for PlayerPurchaseAppleappstoreRequest and cannot be null");
            }
            this.Id = id;
            // to ensure "receipt" is required (not null)
            if (receipt == null)
            {
                throw new ArgumentNullException("receipt is a required property for PlayerPurchaseAppleappstoreRequest and cannot be null");
            }
            this.Receipt = receipt;
            this.LocalCost = localCost;
            // to ensure "localCurrency" is required (not null)
            if (localCurrency == null)
            {
                throw new ArgumentNullException("localCurrency is a required property for PlayerPurchaseAppleappstoreRequest and cannot be null");
            }
            this.LocalCurrency = localCurrency;
        }
    }
}
