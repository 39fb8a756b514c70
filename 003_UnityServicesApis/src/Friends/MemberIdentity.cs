using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Friends
{ 
    /// <summary>
    /// MemberIdentity
    /// </summary>
    [DataContract(Name = "MemberIdentity")]
    [Preserve]
    public class MemberIdentity 
    {
        /// <summary>
        /// Gets or Sets Role
        /// </summary>
        [DataMember(Name = "role", EmitDefaultValue = false)]
        [Preserve]
        public Role? Role { get; set; }

        /// <summary>
        /// Gets or Sets ProfileName
        /// </summary>
        [DataMember(Name = "profileName", EmitDefaultValue = false)]
        [Preserve]
        public string ProfileName { get; set; }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", EmitDefaultValue = false)]
        [Preserve]
        public string Id { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MemberIdentity" /> class.
        /// </summary>
        /// <param name="profileName">profileName.</param>
        /// <param name="id">id.</param>
        /// <param name="role">role.</param>
        [Preserve]
        public MemberIdentity(string profileName = default, string id = default, Role? role = default)
        {
            ProfileName = profileName;
            Id = id;
            this.Role = role;
        }
    }
}
