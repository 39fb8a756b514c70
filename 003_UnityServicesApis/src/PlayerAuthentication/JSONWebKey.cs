using System;
using System.Runtime.Serialization;
using UnityEngine.Scripting;
using UnityEngine;

namespace Unity.Services.Apis.PlayerAuthentication
{
    /// <summary>
    /// A JSON Web Token (JWT) Key
    /// </summary>
    [DataContract(Name = "JSONWebKey")]
    [Preserve]
    public class JSONWebKey
    {
        /// <summary>
        /// Gets or Sets Alg
        /// </summary>
        [DataMember(Name="alg", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string Alg { get; set; }

        /// <summary>
        /// Gets or Sets E
        /// </summary>
        [DataMember(Name="e", EmitDefaultValue=false)]
        [Preserve()]
        public string E { get; set; }

        /// <summary>
        /// Gets or Sets Kid
        /// </summary>
        [DataMember(Name="kid", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string Kid { get; set; }

        /// <summary>
        /// Gets or Sets Kty
        /// </summary>
        [DataMember(Name="kty", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string Kty { get; set; }

        /// <summary>
        /// Gets or Sets N
        /// </summary>
        [DataMember(Name="n", EmitDefaultValue=false)]
        [Preserve()]
        public string N { get; set; }

        /// <summary>
        /// Gets or Sets Crv
        /// </summary>
        [DataMember(Name="crv", EmitDefaultValue=false)]
        [Preserve()]
        public string Crv { get; set; }

        /// <summary>
        /// Gets or Sets X
        /// </summary>
        [DataMember(Name="x", EmitDefaultValue=false)]
        [Preserve()]
        public string X { get; set; }

        /// <summary>
        /// Gets or Sets Y
        /// </summary>
        [DataMember(Name="y", EmitDefaultValue=false)]
        [Preserve()]
        public string Y { get; set; }

        /// <summary>
        /// Gets or Sets Use
        /// </summary>
        [DataMember(Name="use", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string Use { get; set; }

        /// <summary>
        /// A JSON Web Token (JWT) Key
        /// </summary>
        /// <param name="alg">alg (required).</param>
        /// <param name="e">e.</param>
        /// <param name="kid">kid (required).</param>
        /// <param name="kty">kty (required).</param>
        /// <param name="n">n.</param>
        /// <param name="crv">crv.</param>
        /// <param name="x">x.</param>
        /// <param name="y">y.</param>
        /// <param name="use">use (required).</param>
        [Preserve()]
        public JSONWebKey(string alg = default(string), string e = default(string), string kid = default(string), string kty = default(string), string n = default(string), string crv = default(string), string x = default(string), string y = default(string), string use = default(string))
        {
            // to ensure "alg" is required (not null)
            if (alg == null)
            {
                throw new ArgumentNullException("alg is a required property for JSONWebKey and cannot be null");
            }
            else
            {
                this.Alg = alg;
            }
            // to ensure "kid" is required (not null)
            if (kid == null)
            {
                throw new ArgumentNullException("kid is a required property for JSONWebKey and cannot be null");
            }
            else
            {
                this.Kid = kid;
            }
            // to ensure "kty" is required (not null)
            if (kty == null)
            {
                throw new ArgumentNullException("kty is a required property for JSONWebKey and cannot be null");
            }
            else
            {
                this.Kty = kty;
            }
            // to ensure "use" is required (not null)
            if (use == null)
            {
                throw new ArgumentNullException("use is a required property for JSONWebKey and cannot be null");
            }
            else
            {
                this.Use = use;
            }
            this.E = e;
            this.N = n;
            this.Crv = crv;
            this.X = x;
            this.Y = y;
        }
    }
}
