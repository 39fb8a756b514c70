using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// PlayerPurchaseGoogleplaystoreResponseVerificationStore
    /// </summary>
    [Preserve]
    [DataContract(Name = "player_purchase_googleplaystore_response_verification_store")]
    public class PlayerPurchaseGoogleplaystoreResponseVerificationStore
    {
        /// <summary>
        /// Gets or Sets Receipt
        /// </summary>
        [Preserve]
        [DataMember(Name = "receipt", EmitDefaultValue = false)]
        public string Receipt { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerPurchaseGoogleplaystoreResponseVerificationStore" /> class./>
        /// </summary>
        [Preserve]
        public PlayerPurchaseGoogleplaystoreResponseVerificationStore(string receipt = default(string))
        {
            // Receipt is optional: null is accepted, and because EmitDefaultValue is false the
            // receipt key is left out of the JSON.
            Receipt = receipt;
        }
    }

}
