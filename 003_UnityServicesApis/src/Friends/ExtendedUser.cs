using System;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Friends
{
    /// <summary>
    /// A user id with optional presence and profile. Presence and profile are left out of the JSON
    /// when null, while the id is always written.
    /// </summary>
    [DataContract(Name = "ExtendedUser")]
    [Preserve]
    public class ExtendedUser
    {
        /// <summary>
        /// The user&#x27;s id
        /// </summary>
        /// <value>The user&#x27;s id</value>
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
        /// Initializes a new instance of the <see cref="ExtendedUser" /> class.
        /// </summary>
        /// <param name="id">The user&#x27;s id (required).</param>
        /// <param name="presence">presence.</param>
        /// <param name="profile">profile.</param>
        [Preserve]
        public ExtendedUser(string id = null, UserPresence presence = null, UserProfile profile = null)
        {
            // to ensure "id" is required (not null)
            if (id == null)
            {
                // Only id is required. A null id throws, and an empty one is kept.
                throw new ArgumentNullException("id is a required property for ExtendedUser and cannot be null");
            }
            else
            {
                this.Id = id;
            }
            // Null presence and profile are accepted.
            this.Presence = presence;
            this.Profile = profile;
        }
    }
}
