using System;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Friends
{
    /// <summary>
    /// One side of a relationship: the other user's id plus an optional role, presence and profile.
    /// Role is nullable, so only a null role is its default and left out. A set role is written
    /// even if it is the enum's first value.
    /// </summary>
    [DataContract(Name = "Member")]
    [Preserve]
    public class Member
    {
        /// <summary>
        /// Gets or Sets Role
        /// </summary>
        [DataMember(Name = "role", EmitDefaultValue = false)]
        [Preserve]
        public Role? Role { get; set; }
        /// <summary>
        /// The user&#x27;s id that the relationship has with
        /// </summary>
        /// <value>The user&#x27;s id that the relationship has with</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Id { get; set; }
        /// <summary>
        /// Gets or Sets Presence
        /// </summary>
        [DataMember(Name = "presence", EmitDefaultValue = false)]
        [Preserve]
        public UserPresence Presence { get; set; }
        /// <summary>
        /// Gets or Sets Profile
        /// </summary>
        [DataMember(Name = "profile", EmitDefaultValue = false)]
        [Preserve]
        public UserProfile Profile { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Member" /> class.
        /// </summary>
        /// <param name="id">The user&#x27;s id that the relationship has with (required).</param>
        /// <param name="presence">presence.</param>
        /// <param name="profile">profile.</param>
        /// <param name="role">role.</param>
        [Preserve]
        public Member(string id = null, UserPresence presence = null, UserProfile profile = null, Role? role = default)
        {
            // to ensure "id" is required (not null)
            if (id == null)
            {
                // Only id is checked, so a null id throws and an empty one is kept.
                throw new ArgumentNullException("id is a required property for Member and cannot be null");
            }
            else
            {
                this.Id = id;
            }
            this.Presence = presence;
            this.Profile = profile;
            // Role defaults to null, which leaves it out of the JSON.
            this.Role = role;
        }
    }
}
