using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// The balance of one currency for a player.
    /// </summary>
    [DataContract(Name = "currency-balance-response")]
    [Preserve]
    public class CurrencyBalanceResponse
    {
        /// <summary>
        /// The currency ID.
        /// </summary>
        /// <value>The currency ID.</value>
        [DataMember(Name = "currencyId", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string CurrencyId { get; set; }

        /// <summary>
        /// The player's balance of the currency.
        /// </summary>
        /// <value>The player's balance of the currency.</value>
        [DataMember(Name = "balance", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public long Balance { get; set; }

        /// <summary>
        /// Write lock of the balance; pass it back to make sure a change applies to this version.
        /// </summary>
        /// <value>Write lock of the balance; pass it back to make sure a change applies to this version.</value>
        [DataMember(Name = "writeLock", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string WriteLock { get; set; }

        /// <summary>
        /// When the balance was first created.
        /// </summary>
        /// <value>When the balance was first created.</value>
        [DataMember(Name = "created", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public ModifiedMetadata Created { get; set; }

        /// <summary>
        /// When the balance was last changed.
        /// </summary>
        /// <value>When the balance was last changed.</value>
        [DataMember(Name = "modified", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public ModifiedMetadata Modified { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CurrencyBalanceResponse" /> class.
        /// </summary>
        /// <param name="currencyId">The currency ID (required).</param>
        /// <param name="balance">The player's balance of the currency (required).</param>
        /// <param name="writeLock">Write lock of the balance; pass it back to make sure a change applies to this version (required).</param>
        /// <param name="created">When the balance was first created (required).</param>
        /// <param name="modified">When the balance was last changed (required).</param>
        [Preserve]
        public CurrencyBalanceResponse(string currencyId = default(string), long balance = default(long), string writeLock = default(string), ModifiedMetadata created = default(ModifiedMetadata), ModifiedMetadata modified = default(ModifiedMetadata))
        {
            // to ensure "currencyId" is required (not null)
            if (currencyId == null)
            {
                throw new ArgumentNullException("currencyId is a required property for CurrencyBalanceResponse and cannot be null");
            }
            this.CurrencyId = currencyId;
            this.Balance = balance;
            // to ensure "writeLock" is required (not null)
            if (writeLock == null)
            {
                throw new ArgumentNullException("writeLock is a required property for CurrencyBalanceResponse and cannot be null");
            }
            this.WriteLock = writeLock;
            // to ensure "created" is required (not null)
            if (created == null)
            {
                throw new ArgumentNullException("created is a required property for CurrencyBalanceResponse and cannot be null");
            }
            this.Created = created;
            // to ensure "modified" is required (not null)
            if (modified == null)
            {
                throw new ArgumentNullException("modified is a required property for CurrencyBalanceResponse and cannot be null");
            }
            this.Modified = modified;
        }
    }
}
