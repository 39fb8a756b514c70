using System;
using System.Collections.Generic;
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
    /// PlayerInventoryResponse
    /// </summary>
    [DataContract(Name = "player_inventory_response")]
    [Preserve]
    public class PlayerInventoryResponse
    {
        /// <summary>
        /// Gets or Sets Results
        /// </summary>
        [DataMember(Name = "results", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public List<InventoryResponse> Results { get; set; }

        /// <summary>
        /// Gets or Sets Links
        /// </summary>
        [DataMember(Name = "links", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public PlayerCurrencyBalanceResponseLinks Links { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerInventoryResponse" /> class.
        /// </summary>
        /// <param name="results">results (required).</param>
        /// <param name="links">links (required).</param>
        [Preserve]
        public PlayerInventoryResponse(List<InventoryResponse> results = default(List<InventoryResponse>), PlayerCurrencyBalanceResponseLinks links = default(PlayerCurrencyBalanceResponseLinks))
        {
            // to ensure "results" is required (not null)
            if (results == null)
            {
                throw new ArgumentNullException("results is a required property for PlayerInventoryResponse and cannot be null");
            }
            this.Results = results;
            // to ensure "links" is required (not null)
            if (links == null)
            {
                throw new ArgumentNullException("links is a required property for PlayerInventoryResponse and cannot be null");
            }
            this.Links = links;
        }
    }
}
