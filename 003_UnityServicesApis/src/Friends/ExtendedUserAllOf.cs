using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Friends
{
    /// <summary>
    /// The optional presence and profile parts of ExtendedUser, without the id. Both are left out
    /// of the JSON when null.
    /// </summary>
    [DataContract(Name = "ExtendedUser_allOf")]
    [Preserve]
    public class ExtendedUserAllOf
    {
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
        /// Initializes a new instance of the <see cref="ExtendedUserAllOf" /> class.
        /// </summary>
        /// <param name="presence">presence.</param>
        /// <param name="profile">profile.</param>
        [Preserve]
        public ExtendedUserAllOf(UserPresence presence = null, UserProfile profile = null)
        {
            // No checks are made, so both may be null.
            this.Presence = presence;
            this.Profile = profile;
        }
    }

}
