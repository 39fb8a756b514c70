using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine.Scripting;
using UnityEngine;

namespace Unity.Services.Apis.PlayerAuthentication
{
    /// <summary>
    /// A set of keys containing a JSON Web Token (JWT) that was used to sign the ID Token
    /// </summary>
    [DataContract(Name = "JSONWebKeySet")]
    [Preserve]
    public class JSONWebKeySet
    {

        /// <summary>
        /// Gets or Sets Keys
        /// </summary>
        [DataMember(Name="keys", EmitDefaultValue=false)]
        [Preserve()]
        public List<JSONWebKey> Keys { get; set; }

        /// <summary>
        /// A set of keys containing a JSON Web Token (JWT) that was used to sign the ID Token
        /// </summary>
        /// <param name="keys">keys.</param>
        [Preserve()]
        public JSONWebKeySet(List<JSONWebKey> keys = default(List<JSONWebKey>))
        {
            this.Keys = keys;
        }
    }
}
