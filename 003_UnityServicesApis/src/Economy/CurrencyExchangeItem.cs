using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// A list of exchanges made in the exchange rate contained in a batch
    /// </summary>
    [DataContract(Name = "currency-exchange-item")]
    [Preserve]
    public class CurrencyExchangeItem
    {
        /// <summary>
        /// The currency resource identifier
        /// </summary>
        /// <value>The currency resource identifier</value>
        [DataMember(Name = "id", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public string Id { get; set; }

        /// <summary>
        /// The number of currency that was exchanged. Can be a positive or negative value.
        /// </summary>
        /// <value>The number of currency that was exchanged. Can be a positive or negative value.</value>
        [DataMember(Name = "amount", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public long Amount { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CurrencyExchangeItem" /> class.
        /// </summary>
        /// <param name="id">The currency resource identifier.</param>
        /// <param name="amount">The number of currency that was exchanged. Can be a positive or negative value..</param>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        [Preserve]
        public CurrencyExchangeItem(string id = default(string), long amount = default(long))
        {
            // Only id is checked, and only against null. Because id defaults to null, a call with
            // no arguments throws here.
            if (id == null)
                throw new ArgumentNullException("id is a required property for CurrencyExchangeItem and cannot be null");
            
            Id = id;
            // Amount is a long with no range check, so zero and negative values are stored as
            // given, and an omitted amount becomes 0.
            Amount = amount;
        }
    }
}
