using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Friends
{ 
    /// <summary>
    /// Relationship
    /// </summary>
    [DataContract(Name = "Relationship")]
    [Preserve]
    public class Relationship 
    {
        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [DataMember(Name = "type", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public RelationshipType Type { get; set; }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Id { get; set; }

        /// <summary>
        /// Gets or Sets Created
        /// </summary>
        [DataMember(Name = "created", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public DateTime Created { get; set; }

        /// <summary>
        /// Gets or Sets Expires
        /// </summary>
        [DataMember(Name = "expires", EmitDefaultValue = true)]
        [Preserve]
        public DateTime? Expires { get; set; }

        /// <summary>
        /// Gets or Sets Members
        /// </summary>
        [DataMember(Name = "members", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public List<Member> Members { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Relationship" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="created">created (required).</param>
        /// <param name="expires">expires.</param>
        /// <param name="type">type (required).</param>
        /// <param name="members">members (required).</param>
        [Preserve]
        public Relationship(string id = default, DateTime created = default, DateTime? expires = default, RelationshipType type = default, List<Member> members = default)
        {
            // to ensure "id" is required (not null)
            if (id == null) {
                throw new ArgumentNullException("id is a required property for Relationship and cannot be null");
            }
            this.Id = id;
            this.Created = created;
            this.Type = type;
            // to ensure "members" is required (not null)
            if (members == null) {
                throw new ArgumentNullException("members is a required property for Relationship and cannot be null");
            }
            this.Members = members;
            this.Expires = expires;
        }
    }
}
