namespace Unity.Services.Apis.Matchmaker
{
    using System.Runtime.Serialization;
    using UnityEngine.Scripting;

    /// <summary>
    /// Backfill ticket properties. The client can consume this and adjust the match.
    /// </summary>
    [DataContract(Name = "BackfillTicketProperties")]
    [Preserve]
    public class BackfillTicketProperties 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BackfillTicketProperties" /> class.
        /// </summary>
        /// <param name="matchProperties">matchProperties.</param>
        [Preserve]
        public BackfillTicketProperties(MatchProperties matchProperties = default(MatchProperties))
        {
    
            MatchProperties = matchProperties;
        }
        
        /// <summary>
        /// Gets or Sets MatchProperties
        /// </summary>
        [DataMember(Name = "matchProperties", EmitDefaultValue = false)]
        [Preserve]
        public MatchProperties MatchProperties { get; set; }
    
    }
}
