using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Lobbies
{
    /// <summary>
    /// The body of a Quick Join request: join the first lobby that matches the filters.
    /// </summary>
    [DataContract(Name = "QuickJoinRequest")]
    [Preserve]
    public class QuickJoinRequest
    {
        /// <summary>
        /// The filters a lobby must pass to be joined.
        /// </summary>
        /// <value>The filters a lobby must pass to be joined.</value>
        [DataMember(Name = "filter", EmitDefaultValue = false)]
        [Preserve]
        public List<QueryFilter> Filter { get; set; }

        /// <summary>
        /// The player joining.
        /// </summary>
        /// <value>The player joining.</value>
        [DataMember(Name = "player", EmitDefaultValue = false)]
        [Preserve]
        public Player Player { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuickJoinRequest" /> class.
        /// </summary>
        /// <param name="filter">The filters a lobby must pass to be joined.</param>
        /// <param name="player">The player joining.</param>
        [Preserve]
        public QuickJoinRequest(List<QueryFilter> filter = default(List<QueryFilter>), Player player = default(Player))
        {
            this.Filter = filter;
            this.Player = player;
        }
    }
}
