using UnityEngine.Scripting;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Unity.Services.CloudSave.Internal.Http;

namespace Unity.Services.CloudSave.Internal.Models
{
    /// <summary>
    /// QueryIndexResponse_results_inner
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    [DataContract(Name = "QueryIndexResponse_results_inner")]
    internal class QueryIndexResponseResultsInner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QueryIndexResponseResultsInner" /> class.
        /// </summary>
        /// <param name="id">Identifier of the item..</param>
        /// <param name="data">List of keys and their corresponding value.</param>
        [UnityEngine.Scripting.Preserve]
        public QueryIndexResponseResultsInner(string id = default, List<Item> data = default)
        {
            this.Id = id;
            this.Data = data;
        }

        /// <summary>
        /// Identifier of the item.
        /// </summary>
        /// <value>Identifier of the item.</value>
        [DataMember(Name = "id", EmitDefaultValue = false)]
        [UnityEngine.Scripting.Preserve]
        public string Id { get; }

        /// <summary>
        /// List of keys and their corresponding value
        /// </summary>
        /// <value>List of keys and their corresponding value</value>
        [DataMember(Name = "data", EmitDefaultValue = false)]
        [UnityEngine.Scripting.Preserve]
        public List<Item> Data { get; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        internal string SerializeAsPathParam()
        {
             // Null members are skipped and present ones become name,value pairs joined by commas.
             // For example, Id "a1" with null Data gives "id,a1,".
             string parameterString = "";
             if (this.Id != null)
                 parameterString += "id" + "," + this.Id + ",";
             if (this.Data != null)
                 parameterString += "data" + "," + this.Data;
             return parameterString;
        }

        /// <summary>
        /// Gets the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        internal Dictionary<string, string> GetAsQueryParam()
        {
            // No member of this type becomes a query parameter, so the dictionary is always empty.
            Dictionary<string, string> parameterList = new Dictionary<string, string>();
            return parameterList;
        }
    }

    /// <summary>
    /// Request body for saving several keys in one call. A null Data list is left out of the JSON
    /// because EmitDefaultValue is false.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    [DataContract(Name = "SetItemBatchBody")]
    internal class SetItemBatchBody
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SetItemBatchBody" /> class.
        /// </summary>
        /// <param name="data">A list of keys and their values.</param>
        [UnityEngine.Scripting.Preserve]
        public SetItemBatchBody(List<SetItemBody> data = default)
        {
            this.Data = data;
        }

        /// <summary>
        /// A list of keys and their values
        /// </summary>
        /// <value>A list of keys and their values</value>
        [DataMember(Name = "data", EmitDefaultValue = false)]
        [UnityEngine.Scripting.Preserve]
        public List<SetItemBody> Data { get; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        internal string SerializeAsPathParam()
        {
             string parameterString = "";
             // With null Data the result is an empty string.
             if (this.Data != null)
                 parameterString += "data" + "," + this.Data;
             return parameterString;
        }

        /// <summary>
        /// Gets the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        internal Dictionary<string, string> GetAsQueryParam()
        {
            // Always empty; Data is not sent as a query parameter.
            Dictionary<string, string> parameterList = new Dictionary<string, string>();
            return parameterList;
        }
    }

    /// <summary>
    /// Response to a batch save. A reply without "results" leaves Results null, so callers must
    /// check it before iterating.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    [DataContract(Name = "SetItemBatchResponse")]
    internal class SetItemBatchResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SetItemBatchResponse" /> class.
        /// </summary>
        /// <param name="results">Outcome containing a writeLock. Null if the supplied operation caused an error..</param>
        [UnityEngine.Scripting.Preserve]
        public SetItemBatchResponse(List<SetItemBatchResponseResultsInner> results = default)
        {
            this.Results = results;
        }

        /// <summary>
        /// Outcome containing a writeLock. Null if the supplied operation caused an error.
        /// </summary>
        /// <value>Outcome containing a writeLock. Null if the supplied operation caused an error.</value>
        [DataMember(Name = "results", EmitDefaultValue = false)]
        [UnityEngine.Scripting.Preserve]
        public List<SetItemBatchResponseResultsInner> Results { get; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        internal string SerializeAsPathParam()
        {
             string parameterString = "";
             if (this.Results != null)
                 parameterString += "results" + "," + this.Results;
             return parameterString;
        }

        /// <summary>
        /// Gets the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        internal Dictionary<string, string> GetAsQueryParam()
        {
            Dictionary<string, string> parameterList = new Dictionary<string, string>();
            return parameterList;
        }
    }

  /// <summary>
  /// One key/value entry to save. Key and Value are written even when null because EmitDefaultValue
  /// is true, while a null WriteLock is left out of the JSON.
  /// </summary>
  [UnityEngine.Scripting.Preserve]
  [DataContract(Name = "SetItemBody")]
  internal class SetItemBody
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SetItemBody" /> class.
    /// </summary>
    /// <param name="key">The key of the custom data.  Only alphanumeric characters separated by dashes and underscores are allowed. (required).</param>
    /// <param name="value">Value to be saved. If the scheme has a tag, a value must be set to the writeLock. (required).</param>
    /// <param name="writeLock">writeLock is a value that is set by the service that is sent back to the client on a `set` operation. Clients can use this value to ensure that the remote state matches the state viewable to the client. This represents the UserData version when the record was written. If writeLock and the remote version don&#39;t match, the operation will fail..</param>
    [UnityEngine.Scripting.Preserve]
    public SetItemBody(string key, object value, string writeLock = default)
    {
      this.Key = key;
          // The raw value is stored wrapped as an IDeserializable, which JsonObjectConverter
          // writes out. Value returns the wrapper, not the argument passed in.
          this.Value = JsonObject.GetNewJsonObjectResponse(value);
      this.WriteLock = writeLock;
    }
    /// <summary>
    /// The key of the custom data.  Only alphanumeric characters separated by dashes and underscores are allowed.
    /// </summary>
    /// <value>The key of the custom data.  Only alphanumeric characters separated by dashes and underscores are allowed.</value>
    [DataMember(Name = "key", IsRequired = true, EmitDefaultValue = true)]
    [UnityEngine.Scripting.Preserve]
    public string Key { get; }

    /// <summary>
    /// Value to be saved. If the scheme has a tag, a value must be set to the writeLock.
    /// </summary>
    /// <value>Value to be saved. If the scheme has a tag, a value must be set to the writeLock.</value>
    [DataMember(Name = "value", IsRequired = true, EmitDefaultValue = true)]
    [Newtonsoft.Json.JsonConverter(typeof(JsonObjectConverter))]
    [UnityEngine.Scripting.Preserve]
    public IDeserializable Value { get; }

    /// <summary>
    /// writeLock is a value that is set by the service that is sent back to the client on a `set` operation. Clients can use this value to ensure that the remote state matches the state viewable to the client. This represents the UserData version when the record was written. If writeLock and the remote version don&#39;t match, the operation will fail.
    /// </summary>
    /// <value>writeLock is a value that is set by the service that is sent back to the client on a `set` operation. Clients can use this value to ensure that the remote state matches the state viewable to the client. This represents the UserData version when the record was written. If writeLock and the remote version don&#39;t match, the operation will fail.</value>
    [DataMember(Name = "writeLock", EmitDefaultValue = false)]
    [UnityEngine.Scripting.Preserve]
    public string WriteLock { get; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        internal string SerializeAsPathParam()
        {
             // For example, Key "score", a non-null Value and WriteLock "w1" give
             // "key,score,value,<Value text>,writeLock,w1".
             string parameterString = "";
             if (this.Key != null)
                 parameterString += "key" + "," + this.Key + ",";
             if (this.Value != null)
                 parameterString += "value" + "," + this.Value + ",";
             if (this.WriteLock != null)
                 parameterString += "writeLock" + "," + this.WriteLock;
             return parameterString;
        }

        /// <summary>
        /// Gets the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        internal Dictionary<string, string> GetAsQueryParam()
        {
            Dictionary<string, string> parameterList = new Dictionary<string, string>();

        // Value is never turned into a query parameter. Only Key and WriteLock are, and each only
        // when not null.
        if (Key != null)
        {
          string keyAsQueryParam = this.Key.ToString();
          parameterList.Add("key", keyAsQueryParam);
        }


        if (WriteLock != null)
        {
          string writeLockAsQueryParam = this.WriteLock.ToString();
          parameterList.Add("writeLock", writeLockAsQueryParam);
        }

            return parameterList;
        }
    }

    /// <summary>
    /// Successful single-save result. WriteLock is marked required, so a reply missing it is not
    /// accepted as this type.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    [DataContract(Name = "SetItemResponse")]
    internal class SetItemResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SetItemResponse" /> class.
        /// </summary>
        /// <param name="writeLock">writeLock (required).</param>
        [UnityEngine.Scripting.Preserve]
        public SetItemResponse(string writeLock)
        {
            this.WriteLock = writeLock;
        }

        /// <summary>
        /// Gets or Sets WriteLock
        /// </summary>
        [DataMember(Name = "writeLock", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public string WriteLock { get; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        internal string SerializeAsPathParam()
        {
             // WriteLock "w1" gives "writeLock,w1". There is no trailing comma because it is the
             // only member.
             string parameterString = "";
             if (this.WriteLock != null)
                 parameterString += "writeLock" + "," + this.WriteLock;
             return parameterString;
        }

        /// <summary>
        /// Gets the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        internal Dictionary<string, string> GetAsQueryParam()
        {
            Dictionary<string, string> parameterList = new Dictionary<string, string>();
            if (WriteLock != null)
            {
                 string writeLockAsQueryParam = this.WriteLock.ToString();
                 parameterList.Add("writeLock", writeLockAsQueryParam);
            }
            return parameterList;
        }
    }

    /// <summary>
    /// Error body carrying per-field failures in Errors. The one-of wrappers select it for
    /// "problems/validation" or its class name. Every member except Instance is marked required.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    [DataContract(Name = "ValidationErrorResponse")]
    internal class ValidationErrorResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationErrorResponse" /> class.
        /// </summary>
        /// <param name="type">type (required).</param>
        /// <param name="title">title (required).</param>
        /// <param name="status">status (required).</param>
        /// <param name="code">code (required).</param>
        /// <param name="detail">detail (required).</param>
        /// <param name="instance">instance.</param>
        /// <param name="errors">errors (required).</param>
        [UnityEngine.Scripting.Preserve]
        public ValidationErrorResponse(string type, string title, int status, int code, string detail, List<ValidationErrorBody> errors, string instance = default)
        {
            this.Type = type;
            this.Title = title;
            this.Status = status;
            this.Code = code;
            this.Detail = detail;
            this.Instance = instance;
            this.Errors = errors;
        }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [DataMember(Name = "type", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public string Type { get; }

        /// <summary>
        /// Gets or Sets Title
        /// </summary>
        [DataMember(Name = "title", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public string Title { get; }

        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [DataMember(Name = "status", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public int Status { get; }

        /// <summary>
        /// Gets or Sets Code
        /// </summary>
        [DataMember(Name = "code", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public int Code { get; }

        /// <summary>
        /// Gets or Sets Detail
        /// </summary>
        [DataMember(Name = "detail", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public string Detail { get; }

        /// <summary>
        /// Gets or Sets Instance
        /// </summary>
        [DataMember(Name = "instance", EmitDefaultValue = false)]
        [UnityEngine.Scripting.Preserve]
        public string Instance { get; }

        /// <summary>
        /// Gets or Sets Errors
        /// </summary>
        [DataMember(Name = "errors", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public List<ValidationErrorBody> Errors { get; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        internal string SerializeAsPathParam()
        {
             string parameterString = "";
             if (this.Type != null)
                 parameterString += "type" + "," + this.Type + ",";
             if (this.Title != null)
                 parameterString += "title" + "," + this.Title + ",";
                 // Status and Code are ints and are always written. For example, status 400 and
                 // code 1 give "status,400,code,1,".
                 parameterString += "status" + "," + this.Status + ",";
                 parameterString += "code" + "," + this.Code + ",";
             if (this.Detail != null)
                 parameterString += "detail" + "," + this.Detail + ",";
             if (this.Instance != null)
                 parameterString += "instance" + "," + this.Instance + ",";
             if (this.Errors != null)
                 parameterString += "errors" + "," + this.Errors;
             return parameterString;
        }

        /// <summary>
        /// Gets the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        internal Dictionary<string, string> GetAsQueryParam()
        {
            Dictionary<string, string> parameterList = new Dictionary<string, string>();
            if (Type != null)
            {
                 string typeAsQueryParam = this.Type.ToString();
                 parameterList.Add("type", typeAsQueryParam);
            }
            if (Title != null)
            {
                 string titleAsQueryParam = this.Title.ToString();
                 parameterList.Add("title", titleAsQueryParam);
            }
                     // Status and Code are added unconditionally since ints cannot be null. Errors
                     // is never added as a query parameter.
                     string statusAsQueryParam = this.Status.ToString();
                     parameterList.Add("status", statusAsQueryParam);
                     string codeAsQueryParam = this.Code.ToString();
                     parameterList.Add("code", codeAsQueryParam);
            if (Detail != null)
            {
                 string detailAsQueryParam = this.Detail.ToString();
                 parameterList.Add("detail", detailAsQueryParam);
            }
            if (Instance != null)
            {
                 string instanceAsQueryParam = this.Instance.ToString();
                 parameterList.Add("instance", instanceAsQueryParam);
            }
            return parameterList;
        }
    }

}
