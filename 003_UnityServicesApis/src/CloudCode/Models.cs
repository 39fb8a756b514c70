using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudCode { 
    [DataContract(Name = "AxiosInvocationErrorResponseDetails")]
    [Preserve]
    public class AxiosInvocationErrorResponseDetails {
        /// <summary>
        /// The error name.
        /// </summary>
        /// <value>The error name.</value>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Name { get; set; }
        /// <summary>
        /// The error message.
        /// </summary>
        /// <value>The error message.</value>
        [DataMember(Name = "message", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Message { get; set; }
        /// <summary>
        /// Gets or Sets Request
        /// </summary>
        [DataMember(Name = "request", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public AxiosInvocationErrorResponseRequest Request { get; set; }
        /// <summary>
        /// Gets or Sets Response
        /// </summary>
        [DataMember(Name = "response", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public AxiosInvocationErrorResponseResponse Response { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="AxiosInvocationErrorResponseDetails" /> class.
        /// </summary>
        /// <param name="name">The error name. (required).</param>
        /// <param name="message">The error message. (required).</param>
        /// <param name="request">request (required).</param>
        /// <param name="response">response (required).</param>
        [Preserve]
        public AxiosInvocationErrorResponseDetails(string name = default(string), string message = default(string), AxiosInvocationErrorResponseRequest request = default(AxiosInvocationErrorResponseRequest), AxiosInvocationErrorResponseResponse response = default(AxiosInvocationErrorResponseResponse))
        {
            // to ensure "name" is required (not null)
            if (name == null) {
                throw new ArgumentNullException("name is a required property for AxiosInvocationErrorResponseDetails and cannot be null");
            }
            this.Name = name;
            // to ensure "message" is required (not null)
            if (message == null) {
                throw new ArgumentNullException("message is a required property for AxiosInvocationErrorResponseDetails and cannot be null");
            }
            this.Message = message;
            // to ensure "request" is required (not null)
            if (request == null) {
                throw new ArgumentNullException("request is a required property for AxiosInvocationErrorResponseDetails and cannot be null");
            }
            this.Request = request;
            // to ensure "response" is required (not null)
            if (response == null) {
                throw new ArgumentNullException("response is a required property for AxiosInvocationErrorResponseDetails and cannot be null");
            }
            this.Response = response;
        }
    }

    [DataContract(Name = "AxiosInvocationErrorResponseRequest")]
    [Preserve]
    public class AxiosInvocationErrorResponseRequest {
        /// <summary>
        /// Gets or Sets Data
        /// </summary>
        [DataMember(Name = "data", EmitDefaultValue = true)]
        [Preserve]
        public ApiObject Data { get; set; }
        /// <summary>
        /// Gets or Sets Headers
        /// </summary>
        [DataMember(Name = "headers", EmitDefaultValue = true)]
        [Preserve]
        public ApiObject Headers { get; set; }
        /// <summary>
        /// Gets or Sets Method
        /// </summary>
        [DataMember(Name = "method", EmitDefaultValue = false)]
        [Preserve]
        public string Method { get; set; }
        /// <summary>
        /// Gets or Sets Url
        /// </summary>
        [DataMember(Name = "url", EmitDefaultValue = false)]
        [Preserve]
        public string Url { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="AxiosInvocationErrorResponseRequest" /> class.
        /// </summary>
        /// <param name="data">data.</param>
        /// <param name="headers">headers.</param>
        /// <param name="method">method.</param>
        /// <param name="url">url.</param>
        [Preserve]
        public AxiosInvocationErrorResponseRequest(ApiObject data = default(ApiObject), ApiObject headers = default(ApiObject), string method = default(string), string url = default(string))
        {
            this.Data = data;
            this.Headers = headers;
            this.Method = method;
            this.Url = url;
        }
    }

    [DataContract(Name = "AxiosInvocationErrorResponseResponse")]
    [Preserve]
    public class AxiosInvocationErrorResponseResponse {
        /// <summary>
        /// ProblemDetails type property (RFC-7807)
        /// </summary>
        /// <value>ProblemDetails type property (RFC-7807)</value>
        [DataMember(Name = "type", EmitDefaultValue = false)]
        [Preserve]
        public string Type { get; set; }
        /// <summary>
        /// Title generated from HTTP status code (RFC-7807)
        /// </summary>
        /// <value>Title generated from HTTP status code (RFC-7807)</value>
        [DataMember(Name = "title", EmitDefaultValue = false)]
        [Preserve]
        public string Title { get; set; }
        /// <summary>
        /// HTTP Status Code (RFC-7807)
        /// </summary>
        /// <value>HTTP Status Code (RFC-7807)</value>
        [DataMember(Name = "status", EmitDefaultValue = false)]
        [Preserve]
        public decimal Status { get; set; }
        /// <summary>
        /// Numerical error code which identifies error type
        /// </summary>
        /// <value>Numerical error code which identifies error type</value>
        [DataMember(Name = "code", EmitDefaultValue = false)]
        [Preserve]
        public decimal Code { get; set; }
        /// <summary>
        /// A human-readable explanation specific to this occurrence of the problem.
        /// </summary>
        /// <value>A human-readable explanation specific to this occurrence of the problem.</value>
        [DataMember(Name = "detail", EmitDefaultValue = false)]
        [Preserve]
        public string Detail { get; set; }
        /// <summary>
        /// A unique string corresponding to the request
        /// </summary>
        /// <value>A unique string corresponding to the request</value>
        [DataMember(Name = "requestId", EmitDefaultValue = true)]
        [Preserve]
        public string RequestId { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="AxiosInvocationErrorResponseResponse" /> class.
        /// </summary>
        /// <param name="type">ProblemDetails type property (RFC-7807).</param>
        /// <param name="title">Title generated from HTTP status code (RFC-7807).</param>
        /// <param name="status">HTTP Status Code (RFC-7807).</param>
        /// <param name="code">Numerical error code which identifies error type.</param>
        /// <param name="detail">A human-readable explanation specific to this occurrence of the problem..</param>
        /// <param name="requestId">A unique string corresponding to the request.</param>
        [Preserve]
        public AxiosInvocationErrorResponseResponse(string type = default(string), string title = default(string), decimal status = default(decimal), decimal code = default(decimal), string detail = default(string), string requestId = default(string))
        {
            this.Type = type;
            this.Title = title;
            this.Status = status;
            this.Code = code;
            this.Detail = detail;
            this.RequestId = requestId;
        }
    }

    [DataContract(Name = "BasicErrorResponse")]
    [Preserve]
    public class BasicErrorResponse {
        /// <summary>
        /// ProblemDetails type property (RFC-7807)
        /// </summary>
        /// <value>ProblemDetails type property (RFC-7807)</value>
        [DataMember(Name = "type", EmitDefaultValue = false)]
        [Preserve]
        public string Type { get; set; }
        /// <summary>
        /// Title generated from HTTP status code (RFC-7807)
        /// </summary>
        /// <value>Title generated from HTTP status code (RFC-7807)</value>
        [DataMember(Name = "title", EmitDefaultValue = false)]
        [Preserve]
        public string Title { get; set; }
        /// <summary>
        /// HTTP Status Code (RFC-7807)
        /// </summary>
        /// <value>HTTP Status Code (RFC-7807)</value>
        [DataMember(Name = "status", EmitDefaultValue = false)]
        [Preserve]
        public int Status { get; set; }
        /// <summary>
        /// A string corresponding to the request
        /// </summary>
        /// <value>A string corresponding to the request</value>
        [DataMember(Name = "requestId", EmitDefaultValue = true)]
        [Preserve]
        public ApiObject RequestId { get; set; }
        /// <summary>
        /// Numerical error code which identifies error type
        /// </summary>
        /// <value>Numerical error code which identifies error type</value>
        [DataMember(Name = "code", EmitDefaultValue = false)]
        [Preserve]
        public int Code { get; set; }
        /// <summary>
        /// A human-readable explanation specific to this occurrence of the problem.
        /// </summary>
        /// <value>A human-readable explanation specific to this occurrence of the problem.</value>
        [DataMember(Name = "detail", EmitDefaultValue = false)]
        [Preserve]
        public string Detail { get; set; }
        /// <summary>
        /// The request path.
        /// </summary>
        /// <value>The request path.</value>
        [DataMember(Name = "instance", EmitDefaultValue = true)]
        [Preserve]
        public string Instance { get; set; }
        /// <summary>
        /// An array with error details.
        /// </summary>
        /// <value>An array with error details.</value>
        [DataMember(Name = "details", EmitDefaultValue = false)]
        [Preserve]
        public List<object> Details { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="BasicErrorResponse" /> class.
        /// </summary>
        /// <param name="type">ProblemDetails type property (RFC-7807).</param>
        /// <param name="title">Title generated from HTTP status code (RFC-7807).</param>
        /// <param name="status">HTTP Status Code (RFC-7807).</param>
        /// <param name="requestId">A string corresponding to the request.</param>
        /// <param name="code">Numerical error code which identifies error type.</param>
        /// <param name="detail">A human-readable explanation specific to this occurrence of the problem..</param>
        /// <param name="instance">The request path..</param>
        /// <param name="details">An array with error details..</param>
        [Preserve]
        public BasicErrorResponse(string type = default(string), string title = default(string), int status = default(int), ApiObject requestId = default(ApiObject), int code = default(int), string detail = default(string), string instance = default(string), List<object> details = default(List<object>))
        {
            this.Type = type;
            this.Title = title;
            this.Status = status;
            this.RequestId = requestId;
            this.Code = code;
            this.Detail = detail;
            this.Instance = instance;
            this.Details = details;
        }
    }

    [DataContract(Name = "InvocationErrorResponse")]
    [Preserve]
    public class InvocationErrorResponse {
        /// <summary>
        /// ProblemDetails type property (RFC-7807)
        /// </summary>
        /// <value>ProblemDetails type property (RFC-7807)</value>
        [DataMember(Name = "type", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Type { get; set; }
        /// <summary>
        /// Title generated from HTTP status code (RFC-7807)
        /// </summary>
        /// <value>Title generated from HTTP status code (RFC-7807)</value>
        [DataMember(Name = "title", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Title { get; set; }
        /// <summary>
        /// HTTP Status Code (RFC-7807)
        /// </summary>
        /// <value>HTTP Status Code (RFC-7807)</value>
        [DataMember(Name = "status", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public int Status { get; set; }
        /// <summary>
        /// Numerical error code which identifies error type
        /// </summary>
        /// <value>Numerical error code which identifies error type</value>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public int Code { get; set; }
        /// <summary>
        /// A human-readable explanation specific to this occurrence of the problem.
        /// </summary>
        /// <value>A human-readable explanation specific to this occurrence of the problem.</value>
        [DataMember(Name = "detail", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Detail { get; set; }
        /// <summary>
        /// The request path.
        /// </summary>
        /// <value>The request path.</value>
        [DataMember(Name = "instance", EmitDefaultValue = true)]
        [Preserve]
        public string Instance { get; set; }
        /// <summary>
        /// An array with error details.
        /// </summary>
        /// <value>An array with error details.</value>
        [DataMember(Name = "details", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public List<InvocationErrorResponseDetails> Details { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="InvocationErrorResponse" /> class.
        /// </summary>
        /// <param name="type">ProblemDetails type property (RFC-7807) (default to &quot;problems/invocation&quot;).</param>
        /// <param name="title">Title generated from HTTP status code (RFC-7807). (required).</param>
        /// <param name="status">HTTP Status Code (RFC-7807). (required).</param>
        /// <param name="code">Numerical error code which identifies error type. (required).</param>
        /// <param name="detail">A human-readable explanation specific to this occurrence of the problem. (default to &quot;Invocation Error&quot;).</param>
        /// <param name="instance">The request path..</param>
        /// <param name="details">An array with error details. (required).</param>
        [Preserve]
        public InvocationErrorResponse(string type = "problems/invocation", string title = default(string), int status = default(int), int code = default(int), string detail = "Invocation Error", string instance = default(string), List<InvocationErrorResponseDetails> details = default(List<InvocationErrorResponseDetails>))
        {
            // to ensure "type" is required (not null)
            if (type == null) {
                throw new ArgumentNullException("type is a required property for InvocationErrorResponse and cannot be null");
            }
            this.Type = type;
            // to ensure "title" is required (not null)
            if (title == null) {
                throw new ArgumentNullException("title is a required property for InvocationErrorResponse and cannot be null");
            }
            this.Title = title;
            this.Status = status;
            this.Code = code;
            // to ensure "detail" is required (not null)
            if (detail == null) {
                throw new ArgumentNullException("detail is a required property for InvocationErrorResponse and cannot be null");
            }
            this.Detail = detail;
            // to ensure "details" is required (not null)
            if (details == null) {
                throw new ArgumentNullException("details is a required property for InvocationErrorResponse and cannot be null");
            }
            this.Details = details;
            this.Instance = instance;
        }
    }

    [DataContract(Name = "InvocationErrorResponseDetails")]
    [Preserve]
    public class InvocationErrorResponseDetails {
        /// <summary>
        /// The error name.
        /// </summary>
        /// <value>The error name.</value>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Name { get; set; }
        /// <summary>
        /// The error message.
        /// </summary>
        /// <value>The error message.</value>
        [DataMember(Name = "message", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Message { get; set; }
        /// <summary>
        /// The error stack trace.
        /// </summary>
        /// <value>The error stack trace.</value>
        [DataMember(Name = "stackTrace", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public List<string> StackTrace { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="InvocationErrorResponseDetails" /> class.
        /// </summary>
        /// <param name="name">The error name. (required).</param>
        /// <param name="message">The error message. (required).</param>
        /// <param name="stackTrace">The error stack trace. (required).</param>
        [Preserve]
        public InvocationErrorResponseDetails(string name = default(string), string message = default(string), List<string> stackTrace = default(List<string>))
        {
            // to ensure "name" is required (not null)
            if (name == null) {
                throw new ArgumentNullException("name is a required property for InvocationErrorResponseDetails and cannot be null");
            }
            this.Name = name;
            // to ensure "message" is required (not null)
            if (message == null) {
                throw new ArgumentNullException("message is a required property for InvocationErrorResponseDetails and cannot be null");
            }
            this.Message = message;
            // to ensure "stackTrace" is required (not null)
            if (stackTrace == null) {
                throw new ArgumentNullException("stackTrace is a required property for InvocationErrorResponseDetails and cannot be null");
            }
            this.StackTrace = stackTrace;
        }
    }

    /// <summary>
    /// Converter for RunModule422ResponseJsonConverter
    /// </summary>
    class RunModule422ResponseJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteRawValue((string)typeof(RunModule422Response).GetMethod("ToJson").Invoke(value, null));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType != JsonToken.Null)
                return RunModule422Response.FromJson(JObject.Load(reader).ToString(Formatting.None));
            return null;
        }

        public override bool CanConvert(Type objectType)
        {
            return false;
        }
    }

    [JsonConverter(typeof(RunModule422ResponseJsonConverter))]
    [DataContract(Name = "runModule_422_response")]
    [Preserve]
    public class RunModule422Response : AbstractOpenAPISchema, IEquatable<RunModule422Response>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RunModule422Response" /> class
        /// with the <see cref="BasicErrorResponse" /> class
        /// </summary>
        /// <param name="actualInstance">An instance of BasicErrorResponse.</param>
        [Preserve]
        public RunModule422Response(BasicErrorResponse actualInstance)
        {
            IsNullable = false;
            SchemaType= "oneOf";
            ActualInstance = actualInstance ?? throw new ArgumentException("Invalid instance found. Must not be null.");
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="RunModule422Response" /> class
        /// with the <see cref="InvocationErrorResponse" /> class
        /// </summary>
        /// <param name="actualInstance">An instance of InvocationErrorResponse.</param>
        [Preserve]
        public RunModule422Response(InvocationErrorResponse actualInstance)
        {
            IsNullable = false;
            SchemaType= "oneOf";
            ActualInstance = actualInstance ?? throw new ArgumentException("Invalid instance found. Must not be null.");
        }

        private Object _actualInstance;

        /// <summary>
        /// Gets or Sets ActualInstance
        /// </summary>
        public override Object ActualInstance
        {
            get { return _actualInstance; }
            set 
            {
                if (value.GetType() == typeof(BasicErrorResponse))
                {
                    this._actualInstance = value;
                }
                else if (value.GetType() == typeof(InvocationErrorResponse))
                {
                    this._actualInstance = value;
                }
                else
                {
                    throw new ArgumentException("Invalid instance found. Must be the following types: BasicErrorResponse, InvocationErrorResponse");
                }
            }
        }

        /// <summary>
        /// Get the actual instance of `BasicErrorResponse`. If the actual instance is not `BasicErrorResponse`, the InvalidCastException will be thrown
        /// </summary>
        /// <returns>An instance of BasicErrorResponse</returns>
        public BasicErrorResponse GetBasicErrorResponse()
        {
            return (BasicErrorResponse)this.ActualInstance;
        }

        /// <summary>
        /// Get the actual instance of `InvocationErrorResponse`. If the actual instance is not `InvocationErrorResponse`, the InvalidCastException will be thrown
        /// </summary>
        /// <returns>An instance of InvocationErrorResponse</returns>
        public InvocationErrorResponse GetInvocationErrorResponse()
        {
            return (InvocationErrorResponse)this.ActualInstance;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
          StringBuilder sb = new StringBuilder();
          sb.Append("class RunModule422Response {\n");
          sb.Append("  ActualInstance: ").Append(ActualInstance).Append("\n");
          sb.Append("}\n");
          return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this.ActualInstance, AbstractOpenAPISchema.SerializerSettings);
        }

        /// <summary>
        /// Create an instance of RunModule422Response from a JSON string
        /// </summary>
        /// <param name="jsonString"></param>
        /// <returns>An instance of RunModule422Response</returns>
        public static RunModule422Response FromJson(string jsonString)
        {
            RunModule422Response newRunModule422Response = null;

            if (string.IsNullOrEmpty(jsonString))
            {
                return newRunModule422Response;
            }
                        int match = 0;
            List<string> matchedSchemas = new List<string>();
            try
            {
                // types with additional properties need their own serializer settings
                if (typeof(BasicErrorResponse).GetProperty("AdditionalProperties") == null)
                {
                    newRunModule422Response = new RunModule422Response(JsonConvert.DeserializeObject<BasicErrorResponse>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                }
                else
                {
                    newRunModule422Response = new RunModule422Response(JsonConvert.DeserializeObject<BasicErrorResponse>(jsonString, AbstractOpenAPISchema.AdditionalPropertiesSerializerSettings));
                }
                // if no exception occurred, add to the list
                matchedSchemas.Add("BasicErrorResponse");
                match++;
            }
            catch (Exception)
            {
                // deserialization failed, continue
            }
            try
            {
                // types with additional properties need their own serializer settings
                if (typeof(InvocationErrorResponse).GetProperty("AdditionalProperties") == null)
                {
                    newRunModule422Response = new RunModule422Response(JsonConvert.DeserializeObject<InvocationErrorResponse>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                }
                else
                {
                    newRunModule422Response = new RunModule422Response(JsonConvert.DeserializeObject<InvocationErrorResponse>(jsonString, AbstractOpenAPISchema.AdditionalPropertiesSerializerSettings));
                }
                // if no exception occurred, add to the list
                matchedSchemas.Add("InvocationErrorResponse");
                match++;
            }
            catch (Exception)
            {
                // deserialization failed, continue
            }
            if (match == 0)
            {
                throw new System.IO.InvalidDataException("The JSON string `" + jsonString + "` cannot be deserialized into any schema defined.");
            }
            else if (match > 1)
            {
                throw new System.IO.InvalidDataException("The JSON string `" + jsonString + "` incorrectly matches more than one schema (should be exactly one match): " + string.Join(", ", matchedSchemas));
            }

            return newRunModule422Response;
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as RunModule422Response);
        }

        /// <summary>
        /// Returns true if RunModule422Response instances are equal
        /// </summary>
        /// <param name="input">Instance of RunModule422Response to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(RunModule422Response input)
        {
            if (input == null)
                return false;

            return this.ActualInstance.Equals(input.ActualInstance);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            int hashCode = 41;
            if (this.ActualInstance != null)
                hashCode = hashCode * 59 + this.ActualInstance.GetHashCode();
            return hashCode;
        }
    }
    /// <summary>
    /// Converter for RunScript400ResponseJsonConverter
    /// </summary>
    class RunScript400ResponseJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteRawValue((string)typeof(RunScript400Response).GetMethod("ToJson").Invoke(value, null));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType != JsonToken.Null)
                return RunScript400Response.FromJson(JObject.Load(reader).ToString(Formatting.None));
            return null;
        }

        public override bool CanConvert(Type objectType)
        {
            return false;
        }
    }

    [JsonConverter(typeof(RunScript400ResponseJsonConverter))]
    [DataContract(Name = "runScript_400_response")]
    [Preserve]
    public class RunScript400Response : AbstractOpenAPISchema, IEquatable<RunScript400Response>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RunScript400Response" /> class
        /// with the <see cref="BasicErrorResponse" /> class
        /// </summary>
        /// <param name="actualInstance">An instance of BasicErrorResponse.</param>
        [Preserve]
        public RunScript400Response(BasicErrorResponse actualInstance)
        {
            IsNullable = false;
            SchemaType= "oneOf";
            ActualInstance = actualInstance ?? throw new ArgumentException("Invalid instance found. Must not be null.");
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="RunScript400Response" /> class
        /// with the <see cref="ValidationErrorResponse" /> class
        /// </summary>
        /// <param name="actualInstance">An instance of ValidationErrorResponse.</param>
        [Preserve]
        public RunScript400Response(ValidationErrorResponse actualInstance)
        {
            IsNullable = false;
            SchemaType= "oneOf";
            ActualInstance = actualInstance ?? throw new ArgumentException("Invalid instance found. Must not be null.");
        }

        private Object _actualInstance;

        /// <summary>
        /// Gets or Sets ActualInstance
        /// </summary>
        public override Object ActualInstance
        {
            get { return _actualInstance; }
            set 
            {
                if (value.GetType() == typeof(BasicErrorResponse))
                {
                    this._actualInstance = value;
                }
                else if (value.GetType() == typeof(ValidationErrorResponse))
                {
                    this._actualInstance = value;
                }
                else
                {
                    throw new ArgumentException("Invalid instance found. Must be the following types: BasicErrorResponse, ValidationErrorResponse");
                }
            }
        }

        /// <summary>
        /// Get the actual instance of `BasicErrorResponse`. If the actual instance is not `BasicErrorResponse`, the InvalidCastException will be thrown
        /// </summary>
        /// <returns>An instance of BasicErrorResponse</returns>
        public BasicErrorResponse GetBasicErrorResponse()
        {
            return (BasicErrorResponse)this.ActualInstance;
        }

        /// <summary>
        /// Get the actual instance of `ValidationErrorResponse`. If the actual instance is not `ValidationErrorResponse`, the InvalidCastException will be thrown
        /// </summary>
        /// <returns>An instance of ValidationErrorResponse</returns>
        public ValidationErrorResponse GetValidationErrorResponse()
        {
            return (ValidationErrorResponse)this.ActualInstance;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
          StringBuilder sb = new StringBuilder();
          sb.Append("class RunScript400Response {\n");
          sb.Append("  ActualInstance: ").Append(ActualInstance).Append("\n");
          sb.Append("}\n");
          return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public override string ToJson()
        {
            return JsonConvert.SerializeObject(this.ActualInstance, AbstractOpenAPISchema.SerializerSettings);
        }

        /// <summary>
        /// Create an instance of RunScript400Response from a JSON string
        /// </summary>
        /// <param name="jsonString"></param>
        /// <returns>An instance of RunScript400Response</returns>
        public static RunScript400Response FromJson(string jsonString)
        {
            RunScript400Response newRunScript400Response = null;

            if (string.IsNullOrEmpty(jsonString))
            {
                return newRunScript400Response;
            }
                        int match = 0;
            List<string> matchedSchemas = new List<string>();
            try
            {
                // types with additional properties need their own serializer settings
                if (typeof(BasicErrorResponse).GetProperty("AdditionalProperties") == null)
                {
                    newRunScript400Response = new RunScript400Response(JsonConvert.DeserializeObject<BasicErrorResponse>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                }
                else
                {
                    newRunScript400Response = new RunScript400Response(JsonConvert.DeserializeObject<BasicErrorResponse>(jsonString, AbstractOpenAPISchema.AdditionalPropertiesSerializerSettings));
                }
                // if no exception occurred, add to the list
                matchedSchemas.Add("BasicErrorResponse");
                match++;
            }
            catch (Exception)
            {
                // deserialization failed, continue
            }
            try
            {
                // types with additional properties need their own serializer settings
                if (typeof(ValidationErrorResponse).GetProperty("AdditionalProperties") == null)
                {
                    newRunScript400Response = new RunScript400Response(JsonConvert.DeserializeObject<ValidationErrorResponse>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                }
                else
                {
                    newRunScript400Response = new RunScript400Response(JsonConvert.DeserializeObject<ValidationErrorResponse>(jsonString, AbstractOpenAPISchema.AdditionalPropertiesSerializerSettings));
                }
                // if no exception occurred, add to the list
                matchedSchemas.Add("ValidationErrorResponse");
                match++;
            }
            catch (Exception)
            {
                // deserialization failed, continue
            }
            if (match == 0)
            {
                throw new System.IO.InvalidDataException("The JSON string `" + jsonString + "` cannot be deserialized into any schema defined.");
            }
            else if (match > 1)
            {
                throw new System.IO.InvalidDataException("The JSON string `" + jsonString + "` incorrectly matches more than one schema (should be exactly one match): " + string.Join(", ", matchedSchemas));
            }

            return newRunScript400Response;
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as RunScript400Response);
        }

        /// <summary>
        /// Returns true if RunScript400Response instances are equal
        /// </summary>
        /// <param name="input">Instance of RunScript400Response to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(RunScript400Response input)
        {
            if (input == null)
                return false;

            return this.ActualInstance.Equals(input.ActualInstance);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            int hashCode = 41;
            if (this.ActualInstance != null)
                hashCode = hashCode * 59 + this.ActualInstance.GetHashCode();
            return hashCode;
        }
    }
    [DataContract(Name = "RunModuleArguments")]
    [Preserve]
    public class RunModuleArguments {
        /// <summary>
        /// Params are passed as JSON strings, and thus can be any valid JSON type.
        /// </summary>
        /// <value>Params are passed as JSON strings, and thus can be any valid JSON type.</value>
        [DataMember(Name = "params", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public object Params { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="RunModuleArguments" /> class.
        /// </summary>
        /// <param name="_params">Params are passed as JSON strings, and thus can be any valid JSON type. (required).</param>
        [Preserve]
        public RunModuleArguments(object _params = default(object))
        {
            // to ensure "_params" is required (not null)
            if (_params == null) {
                throw new ArgumentNullException("_params is a required property for RunModuleArguments and cannot be null");
            }
            this.Params = _params;
        }
    }

    [DataContract(Name = "RunModuleResponse")]
    [Preserve]
    public class RunModuleResponse {
        /// <summary>
        /// Gets or Sets Output
        /// </summary>
        [DataMember(Name = "output", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public ApiObject Output { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="RunModuleResponse" /> class.
        /// </summary>
        /// <param name="output">output (required).</param>
        [Preserve]
        public RunModuleResponse(ApiObject output = default(ApiObject))
        {
            this.Output = output;
        }
    }

    [DataContract(Name = "RunScriptArguments")]
    [Preserve]
    public class RunScriptArguments {
        /// <summary>
        /// Params are passed as JSON strings, and thus can be any valid JSON type.
        /// </summary>
        /// <value>Params are passed as JSON strings, and thus can be any valid JSON type.</value>
        [DataMember(Name = "params", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public object Params { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="RunScriptArguments" /> class.
        /// </summary>
        /// <param name="_params">Params are passed as JSON strings, and thus can be any valid JSON type. (required).</param>
        [Preserve]
        public RunScriptArguments(object _params = default(object))
        {
            // to ensure "_params" is required (not null)
            if (_params == null) {
                throw new ArgumentNullException("_params is a required property for RunScriptArguments and cannot be null");
            }
            this.Params = _params;
        }
    }

    [DataContract(Name = "RunScriptResponse")]
    [Preserve]
    public class RunScriptResponse {
        /// <summary>
        /// Gets or Sets Output
        /// </summary>
        [DataMember(Name = "output", EmitDefaultValue = true)]
        [Preserve]
        public ApiObject Output { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="RunScriptResponse" /> class.
        /// </summary>
        /// <param name="output">output.</param>
        [Preserve]
        public RunScriptResponse(ApiObject output = default(ApiObject))
        {
            this.Output = output;
        }
    }

    [DataContract(Name = "SubscriptionTokenResponse")]
    [Preserve]
    public class SubscriptionTokenResponse {
        /// <summary>
        /// The ID of the channel for which this token is valid.
        /// </summary>
        /// <value>The ID of the channel for which this token is valid.</value>
        [DataMember(Name = "channel", EmitDefaultValue = false)]
        [Preserve]
        public string Channel { get; set; }
        /// <summary>
        /// Authentication token for Cloud Code channels. Cloud Code tokens are restricted to a specific channel.
        /// </summary>
        /// <value>Authentication token for Cloud Code channels. Cloud Code tokens are restricted to a specific channel.</value>
        [DataMember(Name = "token", EmitDefaultValue = false)]
        [Preserve]
        public string Token { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionTokenResponse" /> class.
        /// </summary>
        /// <param name="channel">The ID of the channel for which this token is valid..</param>
        /// <param name="token">Authentication token for Cloud Code channels. Cloud Code tokens are restricted to a specific channel..</param>
        [Preserve]
        public SubscriptionTokenResponse(string channel = default(string), string token = default(string))
        {
            this.Channel = channel;
            this.Token = token;
        }
    }

    [DataContract(Name = "ValidationErrorBody")]
    [Preserve]
    public class ValidationErrorBody {
        /// <summary>
        /// Name of the field
        /// </summary>
        /// <value>Name of the field</value>
        [DataMember(Name = "field", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Field { get; set; }
        /// <summary>
        /// Validation error(s) for the field
        /// </summary>
        /// <value>Validation error(s) for the field</value>
        [DataMember(Name = "messages", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public List<string> Messages { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationErrorBody" /> class.
        /// </summary>
        /// <param name="field">Name of the field (required).</param>
        /// <param name="messages">Validation error(s) for the field (required).</param>
        [Preserve]
        public ValidationErrorBody(string field = default(string), List<string> messages = default(List<string>))
        {
            // to ensure "field" is required (not null)
            if (field == null) {
                throw new ArgumentNullException("field is a required property for ValidationErrorBody and cannot be null");
            }
            this.Field = field;
            // to ensure "messages" is required (not null)
            if (messages == null) {
                throw new ArgumentNullException("messages is a required property for ValidationErrorBody and cannot be null");
            }
            this.Messages = messages;
        }
    }

    [DataContract(Name = "ValidationErrorResponse")]
    [Preserve]
    public class ValidationErrorResponse {
        /// <summary>
        /// ProblemDetails type property (RFC-7807)
        /// </summary>
        /// <value>ProblemDetails type property (RFC-7807)</value>
        [DataMember(Name = "type", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Type { get; set; }
        /// <summary>
        /// Title generated from HTTP status code (RFC-7807)
        /// </summary>
        /// <value>Title generated from HTTP status code (RFC-7807)</value>
        [DataMember(Name = "title", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Title { get; set; }
        /// <summary>
        /// HTTP Status Code (RFC-7807)
        /// </summary>
        /// <value>HTTP Status Code (RFC-7807)</value>
        [DataMember(Name = "status", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public int Status { get; set; }
        /// <summary>
        /// Numerical error code which identifies error type
        /// </summary>
        /// <value>Numerical error code which identifies error type</value>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public int Code { get; set; }
        /// <summary>
        /// A human-readable explanation specific to this occurrence of the problem.
        /// </summary>
        /// <value>A human-readable explanation specific to this occurrence of the problem.</value>
        [DataMember(Name = "detail", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Detail { get; set; }
        /// <summary>
        /// The request path.
        /// </summary>
        /// <value>The request path.</value>
        [DataMember(Name = "instance", EmitDefaultValue = false)]
        [Preserve]
        public string Instance { get; set; }
        /// <summary>
        /// An array with validation errors.
        /// </summary>
        /// <value>An array with validation errors.</value>
        [DataMember(Name = "errors", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public List<ValidationErrorBody> Errors { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationErrorResponse" /> class.
        /// </summary>
        /// <param name="type">ProblemDetails type property (RFC-7807). (required).</param>
        /// <param name="title">Title generated from HTTP status code (RFC-7807). (required).</param>
        /// <param name="status">HTTP Status Code (RFC-7807). (required).</param>
        /// <param name="code">Numerical error code which identifies error type. (required).</param>
        /// <param name="detail">A human-readable explanation specific to this occurrence of the problem. (required).</param>
        /// <param name="instance">The request path..</param>
        /// <param name="errors">An array with validation errors. (required).</param>
        [Preserve]
        public ValidationErrorResponse(string type = default(string), string title = default(string), int status = default(int), int code = default(int), string detail = default(string), string instance = default(string), List<ValidationErrorBody> errors = default(List<ValidationErrorBody>))
        {
            // to ensure "type" is required (not null)
            if (type == null) {
                throw new ArgumentNullException("type is a required property for ValidationErrorResponse and cannot be null");
            }
            this.Type = type;
            // to ensure "title" is required (not null)
            if (title == null) {
                throw new ArgumentNullException("title is a required property for ValidationErrorResponse and cannot be null");
            }
            this.Title = title;
            this.Status = status;
            this.Code = code;
            // to ensure "detail" is required (not null)
            if (detail == null) {
                throw new ArgumentNullException("detail is a required property for ValidationErrorResponse and cannot be null");
            }
            this.Detail = detail;
            // to ensure "errors" is required (not null)
            if (errors == null) {
                throw new ArgumentNullException("errors is a required property for ValidationErrorResponse and cannot be null");
            }
            this.Errors = errors;
            this.Instance = instance;
        }
    }
}
