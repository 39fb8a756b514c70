using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// PlayerPurchaseVirtualRequest
    /// </summary>
    [Preserve]
    [DataContract(Name = "player-purchase-virtual-request")]
    public class PlayerPurchaseVirtualRequest
    {
        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [Preserve]
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public string Id { get; set; }

        /// <summary>
        /// Gets or Sets PlayersInventoryItemIds
        /// </summary>
        [Preserve]
        [DataMember(Name = "playersInventoryItemIds", EmitDefaultValue = false)]
        public List<string> PlayersInventoryItemIds { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerPurchaseVirtualRequest" /> class./>
        /// </summary>
        [Preserve]
        public PlayerPurchaseVirtualRequest(string id = default(string), List<string> playersInventoryItemIds = default(List<string>))
        {
            // to ensure "id" is required (not null)
            if (id == null)
            {
                // Only null is rejected; an empty id passes this check.
                throw new ArgumentNullException("id is a required property for PlayerPurchaseVirtualRequest and cannot be null");
            }
            Id = id;
            // This list is optional. Null is kept and the key is omitted from the JSON
            // (EmitDefaultValue false), while an empty list is still written as [].
            PlayersInventoryItemIds = playersInventoryItemIds;
        }
    }

}
