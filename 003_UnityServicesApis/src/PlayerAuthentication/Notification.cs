using System;
using System.Runtime.Serialization;
using UnityEngine.Scripting;
using UnityEngine;

namespace Unity.Services.Apis.PlayerAuthentication
{
    /// <summary>
    /// A notification elide model similar to that in Cloud Code
    /// </summary>
    [DataContract(Name = "Notification")]
    [Preserve]
    public class Notification
    {

        /// <summary>
        /// Unique ID value for the entity type.
        /// </summary>
        /// <value>Unique ID value for the entity type.</value>
        [DataMember(Name="id", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string Id { get; set; }

        /// <summary>
        /// Entity type
        /// </summary>
        /// <value>Entity type</value>
        [DataMember(Name="type", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string Type { get; set; }

        /// <summary>
        /// ID of user who received the notification
        /// </summary>
        /// <value>ID of user who received the notification</value>
        [DataMember(Name="playerID", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string PlayerID { get; set; }

        /// <summary>
        /// Auth Case ID of the notification
        /// </summary>
        /// <value>Auth Case ID of the notification</value>
        [DataMember(Name="caseID", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string CaseID { get; set; }

        /// <summary>
        /// Google Devstone Project ID of the notification
        /// </summary>
        /// <value>Google Devstone Project ID of the notification</value>
        [DataMember(Name="projectID", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string ProjectID { get; set; }

        /// <summary>
        /// Notification body
        /// </summary>
        /// <value>Notification body</value>
        [DataMember(Name="message", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string Message { get; set; }

        /// <summary>
        /// ISO8601-format timestamp for creation time
        /// </summary>
        /// <value>ISO8601-format timestamp for creation time</value>
        [DataMember(Name="createdAt", IsRequired=true, EmitDefaultValue=true)]
        [Preserve()]
        public string CreatedAt { get; set; }

        /// <summary>
        /// ISO8601-format timestamp for update time
        /// </summary>
        /// <value>ISO8601-format timestamp for update time</value>
        [DataMember(Name="updatedAt", EmitDefaultValue=false)]
        [Preserve()]
        public string UpdatedAt { get; set; }

        /// <summary>
        /// ISO8601-format timestamp for deletion time
        /// </summary>
        /// <value>ISO8601-format timestamp for deletion time</value>
        [DataMember(Name="deletedAt", EmitDefaultValue=false)]
        [Preserve()]
        public string DeletedAt { get; set; }

        /// <summary>
        /// A notification elide model similar to that in Cloud Code
        /// </summary>
        /// <param name="id">Unique ID value for the entity type. (required).</param>
        /// <param name="type">Entity type (required).</param>
        /// <param name="playerID">ID of user who received the notification (required).</param>
        /// <param name="caseID">Auth Case ID of the notification (required).</param>
        /// <param name="projectID">Google Devstone Project ID of the notification (required).</param>
        /// <param name="message">Notification body (required).</param>
        /// <param name="createdAt">ISO8601-format timestamp for creation time (required).</param>
        /// <param name="updatedAt">ISO8601-format timestamp for update time.</param>
        /// <param name="deletedAt">ISO8601-format timestamp for deletion time.</param>
        [Preserve()]
        public Notification(string id = default(string), string type = default(string), string playerID = default(string), string caseID = default(string), string projectID = default(string), string message = default(string), string createdAt = default(string), string updatedAt = default(string), string deletedAt = default(string))
        {
            // to ensure "id" is required (not null)
            if (id == null)
            {
                throw new ArgumentNullException("id is a required property for Notification and cannot be null");
            }
            else
            {
                this.Id = id;
            }
            // to ensure "type" is required (not null)
            if (type == null)
            {
                throw new ArgumentNullException("type is a required property for Notification and cannot be null");
            }
            else
            {
                this.Type = type;
            }
            // to ensure "playerID" is required (not null)
            if (playerID == null)
            {
                throw new ArgumentNullException("playerID is a required property for Notification and cannot be null");
            }
            else
            {
                this.PlayerID = playerID;
            }
            // to ensure "caseID" is required (not null)
            if (caseID == null)
            {
                throw new ArgumentNullException("caseID is a required property for Notification and cannot be null");
            }
            else
            {
                this.CaseID = caseID;
            }
            // to ensure "projectID" is required (not null)
            if (projectID == null)
            {
                throw new ArgumentNullException("projectID is a required property for Notification and cannot be null");
            }
            else
            {
                this.ProjectID = projectID;
            }
            // to ensure "message" is required (not null)
            if (message == null)
            {
                throw new ArgumentNullException("message is a required property for Notification and cannot be null");
            }
            else
            {
                this.Message = message;
            }
            // to ensure "createdAt" is required (not null)
            if (createdAt == null)
            {
                throw new ArgumentNullException("createdAt is a required property for Notification and cannot be null");
            }
            else
            {
                this.CreatedAt = createdAt;
            }
            this.UpdatedAt = updatedAt;
            this.DeletedAt = deletedAt;
        }
    }
}
