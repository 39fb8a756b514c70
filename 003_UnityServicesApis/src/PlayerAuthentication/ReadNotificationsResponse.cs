using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using UnityEngine.Scripting;
namespace Unity.Services.Apis.PlayerAuthentication
{
    [Preserve]
    [DataContract(Name = "ReadNotificationsResponse")]
    public class ReadNotificationsResponse
    {
        /// <summary>
        /// Gets or Sets Notifications
        /// </summary>
        [Preserve]
        [DataMember(Name = "notifications", IsRequired = true, EmitDefaultValue = true)]
        public List<Notification> Notifications { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="ReadNotificationsResponse" /> class.
        /// </summary>
        /// <param name="notifications">notifications.</param>
        [Preserve]
        public ReadNotificationsResponse(List<Notification> notifications = default(List<Notification>))
        {
            // to ensure "notifications" is required (not null)
            if (notifications == null)
            {
                throw new ArgumentNullException("notifications is a required property for ReadNotificationsResponse and cannot be null");
            }
            else
            {
                this.Notifications = notifications;
            }
        }
    }
}
