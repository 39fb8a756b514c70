using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// Request to apply a modify balance instruction.
    /// </summary>
    [DataContract(Name = "currency-modify-balance-request")]
    [Preserve]
    public class CurrencyModifyBalanceRequest
    {
        /// <summary>
        /// Currency resource identifier to increment, decrement or set the balance.
        /// </summary>
        /// <value>Currency resource identifier to increment, decrement or set the balance.</value>
        [DataMember(Name = "currencyId", EmitDefaultValue=false)]
        [System.ObsoleteAttribute]
        [Preserve]
        public string CurrencyId { get; set; }

        /// <summary>
        /// The number of currency to add to the balance. Positive values would increment it, negative values would decrement it. Setting to 0 would make the balance 0.
        /// </summary>
        /// <value>The number of currency to add to the balance. Positive values would increment it, negative values would decrement it. Setting to 0 would make the balance 0.</value>
        [DataMember(Name = "amount", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public long Amount { get; set; }

        /// <summary>
        /// Ensure the write operation is being performed against an expected state.
        /// </summary>
        /// <value>Ensure the write operation is being performed against an expected state.</value>
        [DataMember(Name = "writeLock", EmitDefaultValue=false)]
        [Preserve]
        public string WriteLock { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CurrencyModifyBalanceRequest" /> class.
        /// </summary>
        /// <param name="currencyId">Currency resource identifier to increment, decrement or set the balance..</param>
        /// <param name="amount">The number of currency to add to the balance. Positive values would increment it, negative values would decrement it. Setting to 0 would make the balance 0..</param>
        /// <param name="writeLock">Ensure the write operation is being performed against an expected state..</param>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        [Preserve]
        public CurrencyModifyBalanceRequest(string currencyId = default(string), long amount = default(long), string writeLock = default(string))
        {
            // Nothing here is checked, so a request built with no arguments is valid and carries
            // amount 0. Amount is marked EmitDefaultValue=true, so that 0 is still written out
            // rather than dropped.
            Amount = amount;
            // CurrencyId and WriteLock are marked EmitDefaultValue=false, so leaving either null
            // leaves its key out of the serialized request instead of sending null.
            CurrencyId = currencyId;
            // WriteLock is passed through unchanged; this model neither produces nor compares it.
            WriteLock = writeLock;
        }
    }
}
