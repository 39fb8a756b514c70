/*
 * Turns the JSON body of a 400 error reply into one of several error model classes, wrapped
 * together with the class that was chosen. Each wrapper carries a converter attribute, so
 * Newtonsoft.Json hands the raw object to the wrapper's FromJson. FromJson reads the "type"
 * property and looks it up in a static table that maps both problem-path names and class names to
 * a concrete class. It then deserializes the whole body as that class. A trial path, which tries
 * every listed class and insists on exactly one success, is used when the discriminator key is
 * empty. The batch wrapper adds the batch error classes and deserializes through
 * IsolatedJsonConvert.
 */
using UnityEngine.Scripting;
using System;
using System.Collections.Generic;
using Unity.Services.CloudSave.Internal.Http;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Unity.Services.CloudSave.Internal.Models
{

    /// <summary>
    /// Wraps a single-item 400 error body: Value holds the deserialized error object and Type holds
    /// its class, so callers can switch on Type before casting Value.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    [DataContract(Name = "SetItem400OneOf")]
    [JsonConverter(typeof(SetItem400OneOfJsonConverter))]
    internal class SetItem400OneOf : IOneOf
    {
        /// <summary>
        /// JSON property whose string value selects the concrete error class, for example
        /// "problems/validation" in {"type":"problems/validation",...}.
        /// </summary>
        private const string DiscriminatorKey = "type";

        // Our custom mappings to make sure we're not breaking any changes between different forks of the OpenAPI generators.
        private static Dictionary<string, Type> TypeLookup = new Dictionary<string, Type>
        {
            { "problems/basic", typeof(BasicErrorResponse) },
            { "problems/validation", typeof(ValidationErrorResponse) },
            { "BasicErrorResponse", typeof(BasicErrorResponse) },
            { "ValidationErrorResponse", typeof(ValidationErrorResponse) }
        };

        /// <summary>
        /// Candidate classes for the trial path; their order sets the order of attempts and of the
        /// names in its error messages.
        /// </summary>
        private static List<Type> PossibleTypes = new List<Type>
        {
            typeof(BasicErrorResponse),
            typeof(ValidationErrorResponse)
        };

        /// <summary>
        /// Gets the deserialized instance
        /// </summary>
        public object Value { get; }

        /// <summary>
        /// Returns the probable type of the response received from the server endpoint.
        /// </summary>
        public Type Type { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetItem400OneOf" /> class with the <see cref="Value" /> and the <see cref="Type" /> properties.
        /// </summary>
        /// <param name="value">Object returned from the server endpoint which type is defined as <see cref="Type" />.</param>
        /// <param name="type">The type of the <see cref="Value" />.</param>
        public SetItem400OneOf(object value, Type type)
        {
            Value = value;
            Type = type;
        }

        /// <summary>
        /// Maps a discriminator value to its class; an unknown value such as "problems/other"
        /// throws ArgumentException listing every accepted key.
        /// </summary>
        private static Type GetConcreteType(string type)
        {
            if (!TypeLookup.ContainsKey(type))
            {
                var possibleValues = string.Join(", ", TypeLookup.Keys.ToList());
                throw new ArgumentException(
                    $"Failed to lookup discriminator value for {type}. Possible values: {possibleValues}");
            }
            return TypeLookup[type];
        }

      /// <summary>
      /// Create an instance of SetItem400OneOf from a JSON string.
      /// </summary>
      /// <param name="jsonString">JSON string.</param>
      /// <returns>Instance of SetItem400OneOf.</returns>
      public static SetItem400OneOf FromJson(string jsonString)
        {
            // A null string gives a null wrapper instead of an exception; an empty string goes on
            // and fails to parse.
            if (jsonString is null)
            {
              return null;
            }

            // Only attempt to parse out the discriminator key if it is not empty
            if (!string.IsNullOrEmpty(DiscriminatorKey))
            {
                // Parses the body to read the discriminator, and the text is parsed again below
                // for the concrete class; invalid JSON or a non-object root throws here.
                var jsonObj = Newtonsoft.Json.Linq.JObject.Parse(jsonString);
                // A body without a "type" property cannot be routed, so it throws
                // MissingFieldException instead of falling back to the trial path.
                if (!jsonObj.ContainsKey(DiscriminatorKey))
                {
                    throw new MissingFieldException("SetItem400OneOf", DiscriminatorKey);
                }
                // The property value is turned into text, so a JSON null becomes "" and the number
                // 400 becomes "400"; both then fail the lookup.
                var discriminator = jsonObj[DiscriminatorKey]?.ToString();
                return DeserializeIntoActualObject(discriminator, jsonString);
            }

            // Trial path, taken only when the discriminator key is empty.
            return DeserializeIntoActualObject(jsonString);
        }

        private static SetItem400OneOf DeserializeIntoActualObject(string discriminatorValue, string jsonString)
        {
            object value = null;
            // Unmapped values throw here, before any deserialization is attempted.
            var concreteType = GetConcreteType(discriminatorValue);
            if (concreteType == null)
            {
                var possibleValues = string.Join(", ", TypeLookup.Keys.ToList());
                throw new System.IO.InvalidDataException(
                    $"Failed to lookup discriminator value for {discriminatorValue}. Possible values: {possibleValues}");
                     
            }
            
            // Deserializes into the concrete class rather than the wrapper, so this call does not
            // go back through SetItem400OneOfJsonConverter; "problems/basic" and
            // "BasicErrorResponse" both end up as BasicErrorResponse.
            value = Newtonsoft.Json.JsonConvert.DeserializeObject(jsonString, concreteType);

            // The wrapper records the class taken from the lookup table.
            return new SetItem400OneOf(value, concreteType);
        }
        
        private static SetItem400OneOf DeserializeIntoActualObject(string jsonString)
        {
            // Collects every candidate class the body deserializes into without throwing.
            var deserializedObjects = new List<(object, Type)>();

            foreach (Type possibleType in PossibleTypes)
            {
                // A mismatch only rules out that one candidate, so exceptions are dropped and the
                // loop moves on.
                try
                {
                    object value = Newtonsoft.Json.JsonConvert.DeserializeObject(jsonString, possibleType);
                    deserializedObjects.Add((value,possibleType));
                }
                catch(Exception)
                {
                }
            }
            
            // When no candidate fits, the message lists the full type names of all candidates.
            if (deserializedObjects.Count() == 0)
            {
                var possibleTypes = string.Join(", ", PossibleTypes);
                var exceptionMessage = $"Could not deserialize into any of possible types. Possible types are: {possibleTypes}";
                throw new ResponseDeserializationException(exceptionMessage);
            }

            // More than one fit is an error rather than a pick of the first; for example, a body
            // that satisfies both BasicErrorResponse and ValidationErrorResponse is rejected, and
            // the message lists only the classes that succeeded.
            if (deserializedObjects.Count() > 1)
            {
                var possibleTypes = string.Join(", ", deserializedObjects.Select(p => p.Item2));
                var exceptionMessage = $"Could not deserialize; type is ambiguous. Possible types are: {possibleTypes}";
                throw new ResponseDeserializationException(exceptionMessage);
            }

            // Exactly one entry is left at this point, so First is the sole match.
            return new SetItem400OneOf(deserializedObjects.First().Item1, deserializedObjects.First().Item2);
        }
    }
    
    /// <summary>
    /// Custom JsonConverter attempting to deserialize based on <see cref="SetItem400OneOf.PossibleTypes" />.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    internal class SetItem400OneOfJsonConverter : Newtonsoft.Json.JsonConverter
    {
        /// <inheritdoc />
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
        {
            // Writing is not supported, so serializing a wrapper with Newtonsoft.Json throws
            // NotImplementedException.
            throw new NotImplementedException();
        }

        /// <inheritdoc />
        public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            // A JSON null maps to a null wrapper without calling FromJson.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
                return null;
            }
            // Loads the current object from the reader, consuming it, and writes it back as
            // compact text so FromJson can work from a string; a token that is not an object makes
            // JObject.Load throw.
            var token = Newtonsoft.Json.Linq.JObject.Load(reader).ToString(Newtonsoft.Json.Formatting.None);
            return SetItem400OneOf.FromJson(token);
        }

        /// <inheritdoc />
        public override bool CanConvert(Type objectType)
        {
            // Matches only the exact wrapper class, not subclasses.
            return objectType == typeof(SetItem400OneOf);
        }
    }
    
    /// <summary>
    /// Wraps a 400 error body from a batch set call, which may be a single-item or a batch error,
    /// in the same Value/Type form as SetItem400OneOf.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    [DataContract(Name = "SetItemBatch400Response")]
    [JsonConverter(typeof(SetItemBatch400ResponseJsonConverter))]
    internal class SetItemBatch400Response : IOneOf
    {
        /// <summary>
        /// Uses the same discriminator property as the single-item wrapper; the table below adds
        /// "problems/batch-basic" and "problems/batch-validation" and their class-name aliases,
        /// eight keys in all.
        /// </summary>
        private const string DiscriminatorKey = "type";

        // Our custom mappings to make sure we're not breaking any changes between different forks of the OpenAPI generators.
        private static Dictionary<string, Type> TypeLookup = new Dictionary<string, Type>
        {
            { "problems/basic", typeof(BasicErrorResponse) },
            { "problems/batch-basic", typeof(BatchBasicErrorResponse) },
            { "problems/batch-validation", typeof(BatchValidationErrorResponse) },
            { "problems/validation", typeof(ValidationErrorResponse) },
            { "BasicErrorResponse", typeof(BasicErrorResponse) },
            { "BatchBasicErrorResponse", typeof(BatchBasicErrorResponse) },
            { "BatchValidationErrorResponse", typeof(BatchValidationErrorResponse) },
            { "ValidationErrorResponse", typeof(ValidationErrorResponse) }
        };

        /// <summary>
        /// Four candidates for the trial path, so an ambiguity message can name up to four classes.
        /// </summary>
        private static List<Type> PossibleTypes = new List<Type>
        {
            typeof(BasicErrorResponse),
            typeof(BatchBasicErrorResponse),
            typeof(BatchValidationErrorResponse),
            typeof(ValidationErrorResponse)
        };

        /// <summary>
        /// Gets the deserialized instance
        /// </summary>
        public object Value { get; }

        /// <summary>
        /// Returns the probable type of the response received from the server endpoint.
        /// </summary>
        public Type Type { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetItemBatch400Response" /> class with the <see cref="Value" /> and the <see cref="Type" /> properties.
        /// </summary>
        /// <param name="value">Object returned from the server endpoint which type is defined as <see cref="Type" />.</param>
        /// <param name="type">The type of the <see cref="Value" />.</param>
        public SetItemBatch400Response(object value, Type type)
        {
            Value = value;
            Type = type;
        }

        /// <summary>
        /// Works like the single-item lookup but over the eight-key batch table; an unknown value
        /// throws ArgumentException.
        /// </summary>
        private static Type GetConcreteType(string type)
        {
            if (!TypeLookup.ContainsKey(type))
            {
                var possibleValues = string.Join(", ", TypeLookup.Keys.ToList());
                throw new ArgumentException(
                    $"Failed to lookup discriminator value for {type}. Possible values: {possibleValues}");
            }
            return TypeLookup[type];
        }

      /// <summary>
      /// Create an instance of SetItemBatch400Response from a JSON string.
      /// </summary>
      /// <param name="jsonString">JSON string.</param>
      /// <returns>Instance of SetItemBatch400Response.</returns>
      public static SetItemBatch400Response FromJson(string jsonString)
        {
            // Null input yields null; any other input goes through the discriminator route,
            // because the key constant is non-empty.
            if (jsonString is null)
            {
              return null;
            }

            // Only attempt to parse out the discriminator key if it is not empty
            if (!string.IsNullOrEmpty(DiscriminatorKey))
            {
                var jsonObj = Newtonsoft.Json.Linq.JObject.Parse(jsonString);
                // A missing "type" property throws MissingFieldException that names this wrapper.
                if (!jsonObj.ContainsKey(DiscriminatorKey))
                {
                    throw new MissingFieldException("SetItemBatch400Response", DiscriminatorKey);
                }
                // For example, "problems/batch-validation" selects BatchValidationErrorResponse.
                var discriminator = jsonObj[DiscriminatorKey]?.ToString();
                return DeserializeIntoActualObject(discriminator, jsonString);
            }

            return DeserializeIntoActualObject(jsonString);
        }

        private static SetItemBatch400Response DeserializeIntoActualObject(string discriminatorValue, string jsonString)
        {
            object value = null;
            var concreteType = GetConcreteType(discriminatorValue);
            if (concreteType == null)
            {
                var possibleValues = string.Join(", ", TypeLookup.Keys.ToList());
                throw new System.IO.InvalidDataException(
                    $"Failed to lookup discriminator value for {discriminatorValue}. Possible values: {possibleValues}");
                     
            }
            
            // Deserializes through IsolatedJsonConvert, whereas SetItem400OneOf calls JsonConvert
            // directly.
            value = IsolatedJsonConvert.DeserializeObject(jsonString, concreteType);

            return new SetItemBatch400Response(value, concreteType);
        }
        
        private static SetItemBatch400Response DeserializeIntoActualObject(string jsonString)
        {
            var deserializedObjects = new List<(object, Type)>();

            foreach (Type possibleType in PossibleTypes)
            {
                try
                {
                    // Each attempt goes through IsolatedJsonConvert; any exception counts as a
                    // non-match.
                    object value = IsolatedJsonConvert.DeserializeObject(jsonString, possibleType);
                    deserializedObjects.Add((value,possibleType));
                }
                catch(Exception)
                {
                }
            }
            
            // When none of the four candidates fits, the message lists all of them.
            if (deserializedObjects.Count() == 0)
            {
                var possibleTypes = string.Join(", ", PossibleTypes);
                var exceptionMessage = $"Could not deserialize into any of possible types. Possible types are: {possibleTypes}";
                throw new ResponseDeserializationException(exceptionMessage);
            }

            // Two or more successful candidates make the type ambiguous, and only those candidates
            // are named.
            if (deserializedObjects.Count() > 1)
            {
                var possibleTypes = string.Join(", ", deserializedObjects.Select(p => p.Item2));
                var exceptionMessage = $"Could not deserialize; type is ambiguous. Possible types are: {possibleTypes}";
                throw new ResponseDeserializationException(exceptionMessage);
            }

            // Only one match remains, so its value and class form the wrapper.
            return new SetItemBatch400Response(deserializedObjects.First().Item1, deserializedObjects.First().Item2);
        }
    }
    
    /// <summary>
    /// Custom JsonConverter attempting to deserialize based on <see cref="SetItemBatch400Response.PossibleTypes" />.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    internal class SetItemBatch400ResponseJsonConverter : Newtonsoft.Json.JsonConverter
    {
        /// <inheritdoc />
        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
        {
            // The converter is read-only; serializing this wrapper throws NotImplementedException.
            throw new NotImplementedException();
        }

        /// <inheritdoc />
        public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            // A JSON null yields a null wrapper.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
                return null;
            }
            // Buffers the whole object as compact text and routes it through FromJson, so
            // discriminator rules apply during normal Newtonsoft.Json deserialization.
            var token = Newtonsoft.Json.Linq.JObject.Load(reader).ToString(Newtonsoft.Json.Formatting.None);
            return SetItemBatch400Response.FromJson(token);
        }

        /// <inheritdoc />
        public override bool CanConvert(Type objectType)
        {
            // Applies only to SetItemBatch400Response itself.
            return objectType == typeof(SetItemBatch400Response);
        }
    }

}
