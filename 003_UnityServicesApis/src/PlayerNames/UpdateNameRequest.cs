using System;
using Unity.Services.Apis.PlayerNames;

namespace Unity.Services.Apis.PlayerNames
{
    [System.Runtime.Serialization.DataContractAttribute(Name = "UpdateNameRequest")]
    [UnityEngine.Scripting.PreserveAttribute]
    public class UpdateNameRequest
    {
        [UnityEngine.Scripting.PreserveAttribute]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        public string Name { get; set; }
        

        
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateNameRequest" /> class.
        /// </summary>
        /// <param name="name">name (required).</param>
        [global::UnityEngine.Scripting.PreserveAttribute]
        public UpdateNameRequest(string name = default)
        {
            // to ensure "name" is required (not null)
            if (name == null) {
                throw new ArgumentNullException("name is a required property for UpdateNameRequest and cannot be null");
            } else {
                this.Name = name;
            }
            
        }
        
    }
}
