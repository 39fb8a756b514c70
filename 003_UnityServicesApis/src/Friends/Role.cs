using System;
using System.Runtime.Serialization;
using Unity.Services.Apis;
using Unity.Services.Apis.Friends;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Unity.Services.Apis.Friends
{
    /// <summary>
    /// The role for who initiated the relationship.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum Role
    {
        /// <summary>
        /// Enum TARGET for value: TARGET
        /// </summary>
        [EnumMember(Value = "TARGET")] TARGET = 1,
        /// <summary>
        /// Enum SOURCE for value: SOURCE
        /// </summary>
        [EnumMember(Value = "SOURCE")] SOURCE = 2,
        /// <summary>
        /// Enum NONE for value: NONE
        /// </summary>
        [EnumMember(Value = "NONE")] NONE = 3    }
}
