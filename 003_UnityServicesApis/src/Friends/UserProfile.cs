using System;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Friends
{ 
    /// <summary>
    /// UserProfile
    /// </summary>
    [DataContract(Name = "UserProfile")]
    [Preserve]
    public class UserProfile 
    {
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Name { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserProfile" /> class.
        /// </summary>
        /// <param name="name">name (required).</param>
        [Preserve]
        public UserProfile(string name = default)
        {
            // to ensure "name" is required (not null)
            if (name == null) {
                throw new ArgumentNullException("name is a required property for UserProfile and cannot be null");
            }
            this.Name = name;
        }
    }
}
