using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine.Scripting;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace Unity.Services.Apis.Relay 
{
	/// <summary>
    /// The response body returned for a join code request.
	/// </summary>
    [DataContract(Name = "JoinCodeResponseBody")]
    [Preserve]
    public class JoinCodeResponseBody
    {
		
		/// <summary>
        /// Gets or Sets Meta
		/// </summary>
        [Preserve]
        [DataMember(Name = "meta", IsRequired = true, EmitDefaultValue = true)]
        public ResponseMeta Meta { get; set; }

		/// <summary>
        /// Gets or Sets Links
		/// </summary>
        [Preserve]
        [DataMember(Name = "links", IsRequired = true, EmitDefaultValue = true)]
        public ResponseLinks Links { get; set; }

		/// <summary>
        /// Gets or Sets Data
		/// </summary>
        [Preserve]
        [DataMember(Name = "data", IsRequired = true, EmitDefaultValue = true)]
        public JoinCodeData Data { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="JoinCodeResponseBody" /> class.
        /// </summary>
        /// <param name="meta">meta (required).</param>
        /// <param name="links">links (required).</param>
        /// <param name="data">data (required).</param>
        [Preserve]
        public JoinCodeResponseBody(ResponseMeta meta = default(ResponseMeta), ResponseLinks links = default(ResponseLinks), JoinCodeData data = default(JoinCodeData))
        {
            // to ensure "meta" is required (not null)
            if (meta == null)
            {
                // Each required reference is checked before it is assigned, so a null stops
                // construction and no partly filled JoinCodeResponseBody reaches the caller. All
                // three parameters default to null, so calling this constructor with no arguments
                // always throws.
                throw new ArgumentNullException("meta is a required property for JoinCodeResponseBody and cannot be null");
            }
            // These classes have no parameterless constructor, so Json.NET builds them through
            // this one by matching JSON names to parameter names. A required field missing from
            // the payload then arrives as null, and deserialization fails here.
            this.Meta = meta;
            // to ensure "links" is required (not null)
            if (links == null)
            {
                // Checks run in declaration order, so when several fields are null the exception
                // names the first one: meta, then links, then data.
                throw new ArgumentNullException("links is a required property for JoinCodeResponseBody and cannot be null");
            }
            // Links is required here even though the Next value it carries may itself be null.
            this.Links = links;
            // to ensure "data" is required (not null)
            if (data == null)
            {
                throw new ArgumentNullException("data is a required property for JoinCodeResponseBody and cannot be null");
            }
            // Only the constructor enforces these rules. The public setters can still put null
            // back later.
            this.Data = data;
        }
    }

	/// <summary>
    /// Represents an allocation that has successfully joined a game.
	/// </summary>
    [DataContract(Name = "JoinData")]
    [Preserve]
    public class JoinData
    {
		
		/// <summary>
        /// Gets or Sets Allocation
		/// </summary>
        [Preserve]
        [DataMember(Name = "allocation", IsRequired = true, EmitDefaultValue = true)]
        public JoinAllocation Allocation { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="JoinData" /> class.
        /// </summary>
        /// <param name="allocation">allocation (required).</param>
        [Preserve]
        public JoinData(JoinAllocation allocation = default(JoinAllocation))
        {
            // to ensure "allocation" is required (not null)
            if (allocation == null)
            {
                // A JoinData is never constructed without an allocation, so code reading
                // Data.Allocation from a constructed JoinResponseBody needs no null check for
                // either level unless a setter has cleared one.
                throw new ArgumentNullException("allocation is a required property for JoinData and cannot be null");
            }
            this.Allocation = allocation;
        }
    }

	/// <summary>
    /// The actual `data` object required as part of a `JoinRequest`.
	/// </summary>
    [DataContract(Name = "JoinRequest")]
    [Preserve]
    public class JoinRequest
    {
		
		/// <summary>
        /// The join code that maps to a particular allocation.
		/// </summary>
		/// <value>The join code that maps to a particular allocation.</value>
        [Preserve]
        [DataMember(Name = "joinCode", IsRequired = true, EmitDefaultValue = true)]
        public string JoinCode { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="JoinRequest" /> class.
        /// </summary>
        /// <param name="joinCode">The join code that maps to a particular allocation. (required).</param>
        [Preserve]
        public JoinRequest(string joinCode = default(string))
        {
            // to ensure "joinCode" is required (not null)
            if (joinCode == null)
            {
                // Only null is rejected. An empty or whitespace join code passes this check
                // unchanged.
                throw new ArgumentNullException("joinCode is a required property for JoinRequest and cannot be null");
            }
            this.JoinCode = joinCode;
        }
    }

	/// <summary>
    /// The actual `data` object required as part of a `JoinResponse`.
	/// </summary>
    [DataContract(Name = "JoinResponseBody")]
    [Preserve]
    public class JoinResponseBody
    {
		
		/// <summary>
        /// Gets or Sets Meta
		/// </summary>
        [Preserve]
        [DataMember(Name = "meta", IsRequired = true, EmitDefaultValue = true)]
        public ResponseMeta Meta { get; set; }

		/// <summary>
        /// Gets or Sets Data
		/// </summary>
        [Preserve]
        [DataMember(Name = "data", IsRequired = true, EmitDefaultValue = true)]
        public JoinData Data { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="JoinResponseBody" /> class.
        /// </summary>
        /// <param name="meta">meta (required).</param>
        /// <param name="data">data (required).</param>
        [Preserve]
        public JoinResponseBody(ResponseMeta meta = default(ResponseMeta), JoinData data = default(JoinData))
        {
            // to ensure "meta" is required (not null)
            if (meta == null)
            {
                // Unlike JoinCodeResponseBody, this body has no links field, so meta and data are
                // its only required members.
                throw new ArgumentNullException("meta is a required property for JoinResponseBody and cannot be null");
            }
            this.Meta = meta;
            // to ensure "data" is required (not null)
            if (data == null)
            {
                throw new ArgumentNullException("data is a required property for JoinResponseBody and cannot be null");
            }
            // The data object is stored by reference, not copied.
            this.Data = data;
        }
    }

	/// <summary>
    /// An arbitrary pair of two labels.
	/// </summary>
    [DataContract(Name = "KeyValuePair")]
    [Preserve]
    public class KeyValuePair
    {
		/// <summary>
		/// Defines Key
		/// </summary>
		/// <value>Key</value>
        [Preserve]
        [DataMember(Name = "key", IsRequired = true, EmitDefaultValue = true)]
        public string Key { get; set; }

		/// <summary>
		/// Defines Value
		/// </summary>
		/// <value>Value</value>
        [Preserve]
        [DataMember(Name = "value", IsRequired = true, EmitDefaultValue = true)]
        public string Value { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="KeyValuePair" /> class.
        /// </summary>
        /// <param name="key">key (required).</param>
        /// <param name="value">value (required).</param>
        [Preserve]
        public KeyValuePair(string key = default(string), string value = default(string))
        {
            // to ensure "key" is required (not null)
            if (key == null)
            {
                // Key and value are both required, but either may be an empty string because only
                // null is refused.
                throw new ArgumentNullException("key is a required property for KeyValuePair and cannot be null");
            }
            this.Key = key;
            // to ensure "value" is required (not null)
            if (value == null)
            {
                // Key is checked first, so when both are null the exception names key.
                throw new ArgumentNullException("value is a required property for KeyValuePair and cannot be null");
            }
            this.Value = value;
        }
    }

	/// <summary>
    /// A Relay region.
	/// </summary>
    [DataContract(Name = "Region")]
    [Preserve]
    public class Region
    {
		/// <summary>
		/// Defines Id
		/// </summary>
		/// <value>Id</value>
        [Preserve]
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        public string Id { get; set; }

		/// <summary>
		/// Defines Description
		/// </summary>
		/// <value>Description</value>
        [Preserve]
        [DataMember(Name = "description", IsRequired = true, EmitDefaultValue = true)]
        public string Description { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="Region" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="description">description (required).</param>
        [Preserve]
        public Region(string id = default(string), string description = default(string))
        {
            // to ensure "id" is required (not null)
            if (id == null)
            {
                // Id and description are required, but empty strings pass.
                throw new ArgumentNullException("id is a required property for Region and cannot be null");
            }
            this.Id = id;
            // to ensure "description" is required (not null)
            if (description == null)
            {
                throw new ArgumentNullException("description is a required property for Region and cannot be null");
            }
            this.Description = description;
        }
    }

	/// <summary>
    /// Provides a list of Relay regions.
	/// </summary>
    [DataContract(Name = "RegionsData")]
    [Preserve]
    public class RegionsData
    {
		
		/// <summary>
        /// Gets or Sets Regions
		/// </summary>
        [Preserve]
        [DataMember(Name = "regions", IsRequired = true, EmitDefaultValue = true)]
        public List<Region> Regions { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="RegionsData" /> class.
        /// </summary>
        /// <param name="regions">regions (required).</param>
        [Preserve]
        public RegionsData(List<Region> regions = default(List<Region>))
        {
            // to ensure "regions" is required (not null)
            if (regions == null)
            {
                // An empty list is accepted, so callers must handle Regions.Count == 0.
                throw new ArgumentNullException("regions is a required property for RegionsData and cannot be null");
            }
            // The caller's list is stored as given, not copied. Later changes to that list show
            // through Regions.
            this.Regions = regions;
        }
    }

	/// <summary>
    /// The actual `data` object required as part of a `RegionResponse`.
	/// </summary>
    [DataContract(Name = "RegionsResponseBody")]
    [Preserve]
    public class RegionsResponseBody
    {
		
		/// <summary>
        /// Gets or Sets Data
		/// </summary>
        [Preserve]
        [DataMember(Name = "data", IsRequired = true, EmitDefaultValue = true)]
        public RegionsData Data { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="RegionsResponseBody" /> class.
        /// </summary>
        /// <param name="data">data (required).</param>
        [Preserve]
        public RegionsResponseBody(RegionsData data = default(RegionsData))
        {
            // to ensure "data" is required (not null)
            if (data == null)
            {
                // Data is required, so a constructed body always carries a RegionsData, which in
                // turn always carries a non-null list.
                throw new ArgumentNullException("data is a required property for RegionsResponseBody and cannot be null");
            }
            this.Data = data;
        }
    }

	/// <summary>
    /// Represents a relay server IPV4 and the corresponding port number it is using.
	/// </summary>
    [DataContract(Name = "RelayServer")]
    [Preserve]
    public class RelayServer
    {
		/// <summary>
		/// Defines IpV4
		/// </summary>
		/// <value>IpV4</value>
        [Preserve]
        [DataMember(Name = "ipV4", IsRequired = true, EmitDefaultValue = true)]
        public string IpV4 { get; set; }

		/// <summary>
		/// Defines Port
		/// </summary>
		/// <value>Port</value>
        [Preserve]
        [DataMember(Name = "port", IsRequired = true, EmitDefaultValue = true)]
        public int Port { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="RelayServer" /> class.
        /// </summary>
        /// <param name="ipV4">ipV4 (required).</param>
        /// <param name="port">port (required).</param>
        [Preserve]
        public RelayServer(string ipV4 = default(string), int port = default(int))
        {
            // to ensure "ipV4" is required (not null)
            if (ipV4 == null)
            {
                // Only the address string is checked. It is not parsed, so any non-null text is
                // accepted as the IPv4 value.
                throw new ArgumentNullException("ipV4 is a required property for RelayServer and cannot be null");
            }
            this.IpV4 = ipV4;
            // Port is an int and cannot be null, so it gets no check. A caller that omits it gets
            // 0, and no range check rejects 0, negative values or values above 65535.
            this.Port = port;
        }
    }

	/// <summary>
    /// Provides the `next` link.
	/// </summary>
    [DataContract(Name = "ResponseLinks")]
    [Preserve]
    public class ResponseLinks
    {
		/// <summary>
		/// Gets or Sets Next
		/// </summary>
		/// <value>Next</value>
        [Preserve]
        [DataMember(Name = "next", EmitDefaultValue = false)]
		public string Next { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="ResponseLinks" /> class.
        /// </summary>
        /// <param name="next">next.</param>
        [Preserve]
        public ResponseLinks(string next = default(string))
        {
            // Next is optional, so null is stored without complaint. EmitDefaultValue = false
            // leaves it out of serialized output when it is null.
            this.Next = next;
        }
    }

	/// <summary>
    /// Wraps the `requestId` and the HTTP `status` required for responses that contain data.
	/// </summary>
    [DataContract(Name = "ResponseMeta")]
    [Preserve]
    public class ResponseMeta
    {
		/// <summary>
		/// Defines RequestId
		/// </summary>
		/// <value>RequestId</value>
        [Preserve]
        [DataMember(Name = "requestId", IsRequired = true, EmitDefaultValue = true)]
        public string RequestId { get; set; }

		/// <summary>
		/// Defines Status
		/// </summary>
		/// <value>Status</value>
        [Preserve]
        [DataMember(Name = "status", IsRequired = true, EmitDefaultValue = true)]
        public int Status { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="ResponseMeta" /> class.
        /// </summary>
        /// <param name="requestId">requestId (required).</param>
        /// <param name="status">status (required).</param>
        [Preserve]
        public ResponseMeta(string requestId = default(string), int status = default(int))
        {
            // to ensure "requestId" is required (not null)
            if (requestId == null)
            {
                // RequestId must not be null and may be empty.
                throw new ArgumentNullException("requestId is a required property for ResponseMeta and cannot be null");
            }
            this.RequestId = requestId;
            // Status gets no check. If it is omitted it stays 0, even though it is meant to hold
            // an HTTP status.
            this.Status = status;
        }
    }
}
