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
    /// PlayerCurrencyBalanceResponseLinks
    /// </summary>
    [DataContract(Name = "player_currency_balance_response_links")]
    [Preserve]
    public class PlayerCurrencyBalanceResponseLinks
    {
        /// <summary>
        /// Gets or Sets Next
        /// </summary>
        [DataMember(Name = "next", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Next { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerCurrencyBalanceResponseLinks" /> class.
        /// </summary>
        /// <param name="next">next (required).</param>
        [Preserve]
        public PlayerCurrencyBalanceResponseLinks(string next = default(string))
        {
            this.Next = next;
        }
    }
}
