/*
 * Holds the two parts of a currency balance conflict: the balance request that was attempted and
 * the balance record that already exists. The constructor, the type's only public one, checks
 * attempted for null before storing it, and it stores existing without a check.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// ErrorResponseConflictCurrencyBalanceData
    /// </summary>
    [DataContract(Name = "error_response_conflict_currency_balance_data")]
    [Preserve]
    public class ErrorResponseConflictCurrencyBalanceData
    {
        /// <summary>
        /// Gets or Sets Attempted
        /// </summary>
        [DataMember(Name = "attempted", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public CurrencyBalanceRequest Attempted { get; set; }

        /// <summary>
        /// Gets or Sets Existing
        /// </summary>
        [DataMember(Name = "existing", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public ErrorResponseConflictCurrencyBalanceDataExisting Existing { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorResponseConflictCurrencyBalanceData" /> class.
        /// </summary>
        /// <param name="attempted">attempted (required).</param>
        /// <param name="existing">existing.</param>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        [Preserve]
        public ErrorResponseConflictCurrencyBalanceData(CurrencyBalanceRequest attempted = default(CurrencyBalanceRequest), ErrorResponseConflictCurrencyBalanceDataExisting existing = default(ErrorResponseConflictCurrencyBalanceDataExisting))
        {
            // Both parameters default to null, so calling the constructor with no arguments throws
            // here instead of producing an object that has no attempted request.
            if (attempted == null)
                throw new ArgumentNullException("attempted is a required property for ErrorResponseConflictCurrencyBalanceData and cannot be null");
            
            Attempted = attempted;
            // Stored without a null check, so unlike attempted, a null existing value is accepted.
            Existing = existing;
        }
    }
}
