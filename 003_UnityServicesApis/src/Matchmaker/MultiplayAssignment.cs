using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Matchmaker
{
    /// <summary>
    /// Assignment of a ticket to a Multiplay game server.
    /// </summary>
    [DataContract(Name = "MultiplayAssignment")]
    [Preserve]
    public class MultiplayAssignment
    {
        /// <summary>
        /// Values of AssignmentType.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum AssignmentTypeEnum
        {
            /// <summary>
            /// Enum Multiplay for value: Multiplay
            /// </summary>
            [EnumMember(Value = "Multiplay")]
            Multiplay = 1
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
        /// The kind of assignment; always Multiplay.
        /// </summary>
        /// <value>The kind of assignment; always Multiplay.</value>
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
        /// The ID of the game server.
        /// </summary>
        /// <value>The ID of the game server.</value>
        [DataMember(Name = "serverId", EmitDefaultValue = false)]
        [Preserve]
        public string ServerId { get; set; }

        /// <summary>
        /// The IP address of the game server.
        /// </summary>
        /// <value>The IP address of the game server.</value>
        [DataMember(Name = "ip", EmitDefaultValue = false)]
        [Preserve]
        public string Ip { get; set; }

        /// <summary>
        /// The port of the game server.
        /// </summary>
        /// <value>The port of the game server.</value>
        [DataMember(Name = "port", EmitDefaultValue = false)]
        [Preserve]
        public int? Port { get; set; }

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
        /// Initializes a new instance of the <see cref="MultiplayAssignment" /> class.
        /// </summary>
        /// <param name="assignmentType">The kind of assignment; always Multiplay (required).</param>
        /// <param name="matchId">The ID of the match the ticket was assigned to.</param>
        /// <param name="serverId">The ID of the game server.</param>
        /// <param name="ip">The IP address of the game server.</param>
        /// <param name="port">The port of the game server.</param>
        /// <param name="status">The status of the ticket (required).</param>
        /// <param name="message">More information about the status (for example why matchmaking failed).</param>
        [Preserve]
        public MultiplayAssignment(AssignmentTypeEnum assignmentType = default(AssignmentTypeEnum), string matchId = default(string), string serverId = default(string), string ip = default(string), int? port = default(int?), StatusEnum status = default(StatusEnum), string message = default(string))
        {
            this.AssignmentType = assignmentType;
            this.MatchId = matchId;
            this.ServerId = serverId;
            this.Ip = ip;
            this.Port = port;
            this.Status = status;
            this.Message = message;
        }
    }
}
