using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;
using UnityEngine;

namespace Unity.Services.Apis.PlayerAuthentication
{
    /// <summary>
    /// https://datatracker.ietf.org/doc/html/rfc7807 appropriate detail object in the context of the error message - MAY BE PII
    /// </summary>
    [JsonConverter(typeof(AuthenticationErrorDetailsInnerJsonConverter))]
    [DataContract(Name = "AuthenticationError_details_inner")]
    [Preserve]
    public class AuthenticationErrorDetailsInner : AbstractOpenAPISchema, IEquatable<AuthenticationErrorDetailsInner>
    {
        private object _actualInstance;

        [Preserve()]
        public AuthenticationErrorDetailsInner(ReadNotificationsResponse actualInstance)
        {
            this.IsNullable = false;
            this.SchemaType= "anyOf";
            if (actualInstance == null)
            {
                throw new ArgumentException("Invalid instance found. Must not be null.");
            }
            ActualInstance = actualInstance;
        }

        [Preserve()]
        public AuthenticationErrorDetailsInner(object actualInstance)
        {
            this.IsNullable = false;
            this.SchemaType= "anyOf";
            if (actualInstance == null)
            {
                throw new ArgumentException("Invalid instance found. Must not be null.");
            }
            ActualInstance = actualInstance;
        }

        /// <summary>
        /// Gets or Sets the actual instance. Must be one of, Object, ReadNotificationsResponse.
        /// </summary>
        public override object ActualInstance
        {
            get { return _actualInstance; }
            set
            {
                if (value.GetType() == typeof(object))
                {
                    this._actualInstance = value;
                }
                else if (value.GetType() == typeof(ReadNotificationsResponse))
                {
                    this._actualInstance = value;
                }
                else
                {
                    throw new ArgumentException("Invalid instance found. Must be the following types: Object, ReadNotificationsResponse");
                }
            }
        }
        /// <summary>
        /// Get the actual instance of `ReadNotificationsResponse`. If the actual instance is not `ReadNotificationsResponse`,
        /// the InvalidClassException will be thrown
        /// </summary>
        /// <returns>An instance of ReadNotificationsResponse</returns>
        public ReadNotificationsResponse GetReadNotificationsResponse()
        {
            return (ReadNotificationsResponse)this.ActualInstance;
        }

        /// <summary>
        /// Get the actual instance
        /// </summary>
        /// <returns>An instance of Object</returns>
        public object GetObject()
        {
            return (object)this.ActualInstance;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class AuthenticationErrorDetailsInner {\n");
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
        /// Converts the JSON string into an instance of AuthenticationErrorDetailsInner
        /// </summary>
        /// <param name="jsonString">JSON string</param>
        /// <returns>An instance of AuthenticationErrorDetailsInner</returns>
        public static AuthenticationErrorDetailsInner FromJson(string jsonString)
        {
            AuthenticationErrorDetailsInner newAuthenticationErrorDetailsInner = null;

            if (string.IsNullOrEmpty(jsonString))
            {
                return newAuthenticationErrorDetailsInner;
            }

            try
            {
                newAuthenticationErrorDetailsInner = new AuthenticationErrorDetailsInner(JsonConvert.DeserializeObject<object>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                return newAuthenticationErrorDetailsInner;
            }
            catch (Exception)
            {
                // fallthru to next 
            }
            try
            {
                newAuthenticationErrorDetailsInner = new AuthenticationErrorDetailsInner(JsonConvert.DeserializeObject<ReadNotificationsResponse>(jsonString, AbstractOpenAPISchema.SerializerSettings));
                return newAuthenticationErrorDetailsInner;
            }
            catch (Exception)
            {
                // fallthru to next 
            }

            throw new InvalidDataException("The JSON string `" + jsonString + "` cannot be deserialized into any schema defined.");
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as AuthenticationErrorDetailsInner);
        }

        /// <summary>
        /// Returns true if AuthenticationErrorDetailsInner instances are equal
        /// </summary>
        /// <param name="input">Instance of AuthenticationErrorDetailsInner to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(AuthenticationErrorDetailsInner input)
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
    
    public class AuthenticationErrorDetailsInnerJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteRawValue((string)typeof(AuthenticationErrorDetailsInner).GetMethod("ToJson").Invoke(value, null));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType != JsonToken.Null)
                return AuthenticationErrorDetailsInner.FromJson(Newtonsoft.Json.Linq.JObject.Load(reader).ToString(Formatting.None));
            return null;
        }

        public override bool CanConvert(Type objectType)
        {
            return false;
        }
    }
}
