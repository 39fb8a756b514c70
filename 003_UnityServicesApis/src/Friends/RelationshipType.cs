using System;
using System.Runtime.Serialization;
using Unity.Services.Apis;
using Unity.Services.Apis.Friends;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Unity.Services.Apis.Friends
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum RelationshipType
    {
        /// <summary>
        /// Enum FRIEND for value: FRIEND
        /// </summary>
        [EnumMember(Value = "FRIEND")] FRIEND = 1,
        /// <summary>
        /// Enum BLOCK for value: BLOCK
        /// </summary>
        [EnumMember(Value = "BLOCK")] BLOCK = 2,
        /// <summary>
        /// Enum FRIENDREQUEST for value: FRIEND_REQUEST
        /// </summary>
        [EnumMember(Value = "FRIEND_REQUEST")] FRIENDREQUEST = 3    }
}
