using System;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// LeaderboardVersion represents all the properties of a given leaderboard version
    /// </summary>
    [DataContract(Name = "LeaderboardVersion")]
    [Preserve]
    public class LeaderboardVersion
    {

        /// <summary>
        /// ID of the version
        /// </summary>
        /// <value>ID of the version</value>
        [DataMember(Name = "id", EmitDefaultValue = false)]
        [Preserve]
        public string Id { get; set; }

        /// <summary>
        /// Gets or Sets Start
        /// </summary>
        [DataMember(Name = "start", EmitDefaultValue = false)]
        [Preserve]
        public DateTime Start { get; set; }

        /// <summary>
        /// Gets or Sets End
        /// </summary>
        [DataMember(Name = "end", EmitDefaultValue = false)]
        [Preserve]
        public DateTime End { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderboardVersion" /> class.
        /// </summary>
        /// <param name="id">ID of the version.</param>
        /// <param name="start">start.</param>
        /// <param name="end">end.</param>
        [Preserve]
        public LeaderboardVersion(string id = null, DateTime start = default, DateTime end = default)
        {
            this.Id = id;
            this.Start = start;
            // No check ties End to Start, so any pair of values is accepted.
            this.End = end;
        }
    }
}
