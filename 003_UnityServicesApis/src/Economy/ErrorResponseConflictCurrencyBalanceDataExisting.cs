/*
 * Describes the stored currency balance that a conflicting write ran into: its currency
 * identifier, balance, write lock, and created and modified metadata. The constructor stores each
 * argument in turn and throws ArgumentNullException at the first null reference-type argument. So
 * no instance is produced with a null identifier, write lock or metadata.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// ErrorResponseConflictCurrencyBalanceDataExisting
    /// </summary>
    [DataContract(Name = "error_response_conflict_currency_balance_data_existing")]
    [Preserve]
    public class ErrorResponseConflictCurrencyBalanceDataExisting
    {
        /// <summary>
        /// Gets or Sets CurrencyId
        /// </summary>
        [DataMember(Name = "currencyId", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public string CurrencyId { get; set; }

        /// <summary>
        /// Gets or Sets Balance
        /// </summary>
        [DataMember(Name = "balance", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public long Balance { get; set; }

        /// <summary>
        /// Gets or Sets WriteLock
        /// </summary>
        [DataMember(Name = "writeLock", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public string WriteLock { get; set; }

        /// <summary>
        /// Gets or Sets Created
        /// </summary>
        [DataMember(Name = "created", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public ModifiedMetadata Created { get; set; }

        /// <summary>
        /// Gets or Sets Modified
        /// </summary>
        [DataMember(Name = "modified", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public ModifiedMetadata Modified { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorResponseConflictCurrencyBalanceDataExisting" /> class.
        /// </summary>
        /// <param name="currencyId">currencyId (required).</param>
        /// <param name="balance">balance (required).</param>
        /// <param name="writeLock">writeLock (required).</param>
        /// <param name="created">created (required).</param>
        /// <param name="modified">modified (required).</param>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        [Preserve]
        public ErrorResponseConflictCurrencyBalanceDataExisting(string currencyId = default(string), long balance = default(long), string writeLock = default(string), ModifiedMetadata created = default(ModifiedMetadata), ModifiedMetadata modified = default(ModifiedMetadata))
        {
            // Every parameter has a default, so a call that leaves out currencyId reaches this
            // check with null and throws before any property is set.
            if (currencyId == null)
                throw new ArgumentNullException("currencyId is a required property for ErrorResponseConflictCurrencyBalanceDataExisting and cannot be null");
            
            CurrencyId = currencyId;
            // Balance is a long value type and has no null check. When it is left out it defaults
            // to 0, which can't be told apart from a real zero balance here.
            Balance = balance;
            // The write lock is checked after the balance has been assigned. A throw aborts
            // construction, so the earlier assignments are never seen.
            if (writeLock == null)
                throw new ArgumentNullException("writeLock is a required property for ErrorResponseConflictCurrencyBalanceDataExisting and cannot be null");
            
            WriteLock = writeLock;
            // Created and modified are checked separately, with created first, so the exception
            // names whichever of them is null first.
            if (created == null)
                throw new ArgumentNullException("created is a required property for ErrorResponseConflictCurrencyBalanceDataExisting and cannot be null");
            
            Created = created;
            if (modified == null)
                throw new ArgumentNullException("modified is a required property for ErrorResponseConflictCurrencyBalanceDataExisting and cannot be null");
            
            // Modified is the last required value, so reaching this assignment means all four
            // reference properties are non-null.
            Modified = modified;
        }
    }
}
