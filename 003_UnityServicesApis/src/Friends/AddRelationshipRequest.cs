using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Friends
{
    /// <summary>
    /// Body for CreateRelationship: a relationship type and the members it joins. Both members are
    /// written even at their default.
    /// </summary>
    [DataContract(Name = "AddRelationshipRequest")]
    [Preserve]
    public class AddRelationshipRequest
    {
        /// <summary>
        /// Defines Type
        /// </summary>
        [DataMember(Name = "type", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public RelationshipType Type { get; set; }
        /// <summary>
        /// List of members for a given addRelationship operation, where two members are required
        /// </summary>
        /// <value>List of members for a given addRelationship operation, where two members are required</value>
        [DataMember(Name = "members", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public List<MemberIdentity> Members { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddRelationshipRequest" /> class.
        /// </summary>
        /// <param name="type">type (required).</param>
        /// <param name="members">List of members for a given addRelationship operation, where two members are required  (required).</param>
        [Preserve]
        public AddRelationshipRequest(RelationshipType type = default, List<MemberIdentity> members = null)
        {
            // to ensure "members" is required (not null)
            if (members == null)
            {
                // Only members is checked. The two-member count in the summary is not enforced
                // here, so an empty or one-item list passes.
                throw new ArgumentNullException("members is a required property for AddRelationshipRequest and cannot be null");
            }
            else
            {
                this.Members = members;
            }
            // Type is an enum, so its default value is accepted as is.
            this.Type = type;
        }
    }
}
