using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Relay
{
    /// <summary>
    /// JoinCodeData
    /// </summary>
    [DataContract(Name = "JoinCodeData")]
    [Preserve]
    public partial class JoinCodeData 
    {
        /// <summary>
        /// Gets or Sets JoinCode
        /// </summary>
        /// <value>Gets or Sets JoinCode</value>
        [DataMember(Name="joinCode", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public string JoinCode { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoinCodeData" /> class.
        /// </summary>
        /// <param name="joinCode">joinCode (required).</param>
        [Preserve]
        public JoinCodeData(string joinCode = default(string))
        {
            // to ensure "joinCode" is required (not null)
            if (joinCode == null)
            {
                // Only null is rejected. An empty join code passes this check and is stored.
                throw new ArgumentNullException("joinCode is a required property for JoinCodeData and cannot be null");
            }
            else
            {
                // The setter is public, so the value can still be replaced, including with null,
                // after construction.
                this.JoinCode = joinCode;
            }
        }
    }
}
