using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Matchmaker
{
    /// <summary>
    /// Assignment of a ticket to a match, given by match ID (no game server).
    /// </summary>
    [DataContract(Name = "MatchIdAssignment")]
    [Preserve]
    public class MatchIdAssignment
    {
        /// <summary>
        /// Values of AssignmentType.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum AssignmentTypeEnum
        {
            /// <summary>
            /// Enum MatchId for value: MatchId
            /// </summary>
            [EnumMember(Value = "MatchId")]
            MatchId = 1
        }

        /// <summary>
        /// Values of Status.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum StatusEnum
        {
            /// <summary>
            /// Enum Timeout for value: Timeout
            /// </summary>
            [EnumMember(Value = "Timeout")]
            Timeout = 1,

            /// <summary>
            /// Enum Failed for value: Failed
            /// </summary>
            [EnumMember(Value = "Failed")]
            Failed = 2,

            /// <summary>
            /// Enum InProgress for value: InProgress
            /// </summary>
            [EnumMember(Value = "InProgress")]
            InProgress = 3,

            /// <summary>
            /// Enum Found for value: Found
            /// </summary>
            [EnumMember(Value = "Found")]
            Found = 4
        }

        /// <summary>
        /// The kind of assignment; always MatchId.
        /// </summary>
        /// <value>The kind of assignment; always MatchId.</value>
        [DataMember(Name = "assignmentType", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public AssignmentTypeEnum AssignmentType { get; set; }

        /// <summary>
        /// The ID of the match the ticket was assigned to.
        /// </summary>
        /// <value>The ID of the match the ticket was assigned to.</value>
        [DataMember(Name = "matchId", EmitDefaultValue = true)]
        [Preserve]
        public string MatchId { get; set; }

        /// <summary>
        /// The status of the ticket.
        /// </summary>
        /// <value>The status of the ticket.</value>
        [DataMember(Name = "status", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public StatusEnum Status { get; set; }

        /// <summary>
        /// More information about the status (for example why matchmaking failed).
        /// </summary>
        /// <value>More information about the status (for example why matchmaking failed).</value>
        [DataMember(Name = "message", EmitDefaultValue = false)]
        [Preserve]
        public string Message { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MatchIdAssignment" /> class.
        /// </summary>
        /// <param name="assignmentType">The kind of assignment; always MatchId (required).</param>
        /// <param name="matchId">The ID of the match the ticket was assigned to.</param>
        /// <param name="status">The status of the ticket (required).</param>
        /// <param name="message">More information about the status (for example why matchmaking failed).</param>
        [Preserve]
        public MatchIdAssignment(AssignmentTypeEnum assignmentType = default(AssignmentTypeEnum), string matchId = default(string), StatusEnum status = default(StatusEnum), string message = default(string))
        {
            this.AssignmentType = assignmentType;
            this.MatchId = matchId;
            this.Status = status;
            this.Message = message;
        }
    }
}
