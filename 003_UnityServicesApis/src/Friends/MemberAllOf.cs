using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Friends
{ 
    /// <summary>
    /// MemberAllOf
    /// </summary>
    [DataContract(Name = "Member_allOf")]
    [Preserve]
    public class MemberAllOf 
    {
        /// <summary>
        /// Gets or Sets Role
        /// </summary>
        [DataMember(Name = "role", EmitDefaultValue = false)]
        [Preserve]
        public Role? Role { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MemberAllOf" /> class.
        /// </summary>
        /// <param name="role">role.</param>
        [Preserve]
        public MemberAllOf(Role? role = default)
        {
            this.Role = role;
        }
    }
}
