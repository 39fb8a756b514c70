using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine.Scripting;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace Unity.Services.Apis.QoS 
{
	/// <summary>
    /// Information about a single QoS server.
	/// </summary>
    [DataContract(Name = "QosServer")]
    [Preserve]
    public class QosServer
    {
		/// <summary>
		/// A collection of QoS server endpoints. One server endpoint is for IPV4 addresses and another is for hostnames.
		/// </summary>
		/// <value>A collection of QoS server endpoints. One server endpoint is for IPV4 addresses and another is for hostnames.</value>
        [Preserve]
        [DataMember(Name = "endpoints", IsRequired = true, EmitDefaultValue = true)]
        public List<string> Endpoints { get; set; }

		/// <summary>
		/// The region of the server in which it is deployed.
		/// </summary>
		/// <value>The region of the server in which it is deployed.</value>
        [Preserve]
        [DataMember(Name = "region", IsRequired = true, EmitDefaultValue = true)]
        public string Region { get; set; }

		/// <summary>
		/// Gets or Sets Services
		/// </summary>
		/// <value>Services</value>
        [Preserve]
		[DataMember(Name = "services", EmitDefaultValue = false)]
		public List<string> Services { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="QosServer" /> class.
        /// </summary>
        /// <param name="endpoints">A collection of QoS server endpoints. One server endpoint is for IPV4 addresses and another is for hostnames. (required).</param>
        /// <param name="region">The region of the server in which it is deployed. (required).</param>
        /// <param name="services">services.</param>
        [Preserve]
        public QosServer(List<string> endpoints = default(List<string>), string region = default(string), List<string> services = default(List<string>))
        {
            // to ensure "endpoints" is required (not null)
            if (endpoints == null)
            {
                // Only null is refused. An empty list, or any number of entries, is accepted as
                // endpoints.
                throw new ArgumentNullException("endpoints is a required property for QosServer and cannot be null");
            }
            // The list is stored by reference, not copied.
            this.Endpoints = endpoints;
            // to ensure "region" is required (not null)
            if (region == null)
            {
                // Region must not be null, but an empty string passes.
                throw new ArgumentNullException("region is a required property for QosServer and cannot be null");
            }
            this.Region = region;
            // Services is optional and stored without a check, so readers must allow null.
            // EmitDefaultValue = false omits it when serializing.
            this.Services = services;
        }
    }

	/// <summary>
    /// A list of QosServer objects.
	/// </summary>
    [DataContract(Name = "QosServersList")]
    [Preserve]
    public class QosServersList
    {
		
		/// <summary>
		/// A collection of QoS server objects.
		/// </summary>
		/// <value>A collection of QoS server objects.</value>
        [Preserve]
        [DataMember(Name = "servers", IsRequired = true, EmitDefaultValue = true)]
        public List<QosServer> Servers { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="QosServersList" /> class.
        /// </summary>
        /// <param name="servers">A collection of QoS server objects. (required).</param>
        [Preserve]
        public QosServersList(List<QosServer> servers = default(List<QosServer>))
        {
            // to ensure "servers" is required (not null)
            if (servers == null)
            {
                // An empty servers list is accepted, so callers must handle zero servers.
                throw new ArgumentNullException("servers is a required property for QosServersList and cannot be null");
            }
            // The caller's list is stored as given, so later changes to it show through Servers.
            this.Servers = servers;
        }
    }

	/// <summary>
    /// Data object.
	/// </summary>
    [DataContract(Name = "QosServersResponseBody")]
    [Preserve]
    public class QosServersResponseBody
    {
		
		/// <summary>
        /// Gets or Sets Data
		/// </summary>
        [Preserve]
        [DataMember(Name = "data", IsRequired = true, EmitDefaultValue = true)]
        public QosServersList Data { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="QosServersResponseBody" /> class.
        /// </summary>
        /// <param name="data">data (required).</param>
        [Preserve]
        public QosServersResponseBody(QosServersList data = default(QosServersList))
        {
            // to ensure "data" is required (not null)
            if (data == null)
            {
                // Data is required, so Data.Servers can be read on a constructed body without a
                // null check unless a setter has cleared it.
                throw new ArgumentNullException("data is a required property for QosServersResponseBody and cannot be null");
            }
            this.Data = data;
        }
    }

	/// <summary>
    /// Information about a single service server.
	/// </summary>
    [DataContract(Name = "QosServiceServer")]
    [Preserve]
    public class QosServiceServer
    {
		/// <summary>
		/// A collection of QoS server endpoints. One server endpoint is for IPV4 addresses and another is for hostnames.
		/// </summary>
		/// <value>A collection of QoS server endpoints. One server endpoint is for IPV4 addresses and another is for hostnames.</value>
        [Preserve]
        [DataMember(Name = "endpoints", IsRequired = true, EmitDefaultValue = true)]
        public List<string> Endpoints { get; set; }

		/// <summary>
		/// The region of the server in which it is deployed.
		/// </summary>
		/// <value>The region of the server in which it is deployed.</value>
        [Preserve]
        [DataMember(Name = "region", IsRequired = true, EmitDefaultValue = true)]
        public string Region { get; set; }

		/// <summary>
		/// Gets or Sets Annotations
		/// </summary>
		/// <value>Annotations</value>
        [Preserve]
		[DataMember(Name = "annotations", EmitDefaultValue = false)]
		public Dictionary<string, List<string>> Annotations { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="QosServiceServer" /> class.
        /// </summary>
        /// <param name="endpoints">A collection of QoS server endpoints. One server endpoint is for IPV4 addresses and another is for hostnames. (required).</param>
        /// <param name="region">The region of the server in which it is deployed. (required).</param>
        /// <param name="annotations">annotations.</param>
        [Preserve]
        public QosServiceServer(List<string> endpoints = default(List<string>), string region = default(string), Dictionary<string, List<string>> annotations = default(Dictionary<string, List<string>>))
        {
            // to ensure "endpoints" is required (not null)
            if (endpoints == null)
            {
                // The same rules as QosServer apply: endpoints and region must not be null, but
                // empty values pass.
                throw new ArgumentNullException("endpoints is a required property for QosServiceServer and cannot be null");
            }
            this.Endpoints = endpoints;
            // to ensure "region" is required (not null)
            if (region == null)
            {
                throw new ArgumentNullException("region is a required property for QosServiceServer and cannot be null");
            }
            this.Region = region;
            // Annotations map a key to a list of strings. The map is optional and may be null, and
            // when present neither its keys nor its lists are checked here.
            this.Annotations = annotations;
        }
    }

	/// <summary>
    /// A list of QosServiceServer objects.
	/// </summary>
    [DataContract(Name = "QosServiceServersList")]
    [Preserve]
    public class QosServiceServersList
    {
		
		/// <summary>
		/// A collection of QoS server objects.
		/// </summary>
		/// <value>A collection of QoS server objects.</value>
        [Preserve]
        [DataMember(Name = "servers", IsRequired = true, EmitDefaultValue = true)]
        public List<QosServiceServer> Servers { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="QosServiceServersList" /> class.
        /// </summary>
        /// <param name="servers">A collection of QoS server objects. (required).</param>
        [Preserve]
        public QosServiceServersList(List<QosServiceServer> servers = default(List<QosServiceServer>))
        {
            // to ensure "servers" is required (not null)
            if (servers == null)
            {
                // An empty list is accepted, so callers must handle zero service servers.
                throw new ArgumentNullException("servers is a required property for QosServiceServersList and cannot be null");
            }
            this.Servers = servers;
        }
    }

	/// <summary>
    /// Data object.
	/// </summary>
    [DataContract(Name = "QosServiceServersResponseBody")]
    [Preserve]
    public class QosServiceServersResponseBody
    {
		
		/// <summary>
        /// Gets or Sets Data
		/// </summary>
        [Preserve]
        [DataMember(Name = "data", IsRequired = true, EmitDefaultValue = true)]
        public QosServiceServersList Data { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="QosServiceServersResponseBody" /> class.
        /// </summary>
        /// <param name="data">data (required).</param>
        [Preserve]
        public QosServiceServersResponseBody(QosServiceServersList data = default(QosServiceServersList))
        {
            // to ensure "data" is required (not null)
            if (data == null)
            {
                // Data is required. A constructed body always carries a list object, though that
                // list may be empty.
                throw new ArgumentNullException("data is a required property for QosServiceServersResponseBody and cannot be null");
            }
            this.Data = data;
        }
    }
}
