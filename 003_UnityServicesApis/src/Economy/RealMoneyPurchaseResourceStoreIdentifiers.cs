using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// RealMoneyPurchaseResourceStoreIdentifiers
    /// </summary>
    [Preserve]
    [DataContract(Name = "real_money_purchase_resource_storeIdentifiers")]
    public class RealMoneyPurchaseResourceStoreIdentifiers
    {
        /// <summary>
        /// Gets or Sets AppleAppStore
        /// </summary>
        [Preserve]
        [DataMember(Name = "appleAppStore", EmitDefaultValue = false)]
        public string AppleAppStore { get; set; }

        /// <summary>
        /// Gets or Sets GooglePlayStore
        /// </summary>
        [Preserve]
        [DataMember(Name = "googlePlayStore", EmitDefaultValue = false)]
        public string GooglePlayStore { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RealMoneyPurchaseResourceStoreIdentifiers" /> class./>
        /// </summary>
        [Preserve]
        public RealMoneyPurchaseResourceStoreIdentifiers(string appleAppStore = default(string), string googlePlayStore = default(string))
        {
            // Both identifiers are optional and unchecked. A null one is left out of the JSON, so
            // an instance with one null identifier serializes with only the other key.
            AppleAppStore = appleAppStore;
            GooglePlayStore = googlePlayStore;
        }
    }

}
