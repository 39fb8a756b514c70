//------------------------------------------------------------------------------
// THIS FILE IS AUTO GENERATED. DO NOT EDIT.
//------------------------------------------------------------------------------
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// A Currency balance the Player wants to send as part of a Wallet
    /// </summary>
    [DataContract(Name="currency-balance-request")]
    [Preserve]
    public class CurrencyBalanceRequest
    {
        /// <summary>
        /// The identifier of the Currency that you can use in the title's economy.
        /// </summary>
        [Obsolete]
        [DataMember(Name="currencyId", EmitDefaultValue=false)]
        [Preserve]
        public string CurrencyId { get; set; }

        /// <summary>
        /// The balance of the Currency within the Wallet.
        /// </summary>
        [DataMember(Name="balance", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public long Balance { get; set; }

        /// <summary>
        /// A random, unique identifier for the data lock.
        /// </summary>
        [DataMember(Name="writeLock", EmitDefaultValue=false)]
        [Preserve]
        public string WriteLock { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CurrencyBalanceRequest" /> class.
        /// </summary>
        /// <param name="currencyId">The identifier of the Currency that you can use in the title&#39;s economy..</param>
        /// <param name="balance">The balance of the Currency within the Wallet. (required).</param>
        /// <param name="writeLock">A random, unique identifier for the data lock..</param>
        [Preserve]
        public CurrencyBalanceRequest(string currencyId = default(string), long balance = default(long), string writeLock = default(string))
        {
            this.Balance = balance;
            this.CurrencyId = currencyId;
            this.WriteLock = writeLock;
        }
    }
}
