using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Unity.Services.Apis
{
    /// <summary>
    /// Base of the schema wrappers (oneOf and anyOf responses and requests): holds the one
    /// concrete model the JSON turned out to be. The wrappers pick that model by trying each
    /// candidate with <see cref="SerializerSettings"/>, which rejects JSON carrying a member the
    /// candidate does not have, so only the right candidate reads the body.
    /// </summary>
    public abstract class AbstractOpenAPISchema
    {
        /// <summary>
        /// Strict settings: a JSON member without a matching model member is an error
        /// (MissingMemberHandling.Error). Member names follow the models' DataMember names.
        /// </summary>
        public static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
        {
            MissingMemberHandling = MissingMemberHandling.Error,
            ContractResolver = new DefaultContractResolver
            {
                NamingStrategy = new CamelCaseNamingStrategy { OverrideSpecifiedNames = false }
            }
        };

        /// <summary>
        /// Lenient settings for models that keep unknown members themselves (those with an
        /// AdditionalProperties property): unknown members are ignored.
        /// </summary>
        public static readonly JsonSerializerSettings AdditionalPropertiesSerializerSettings = new JsonSerializerSettings
        {
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ContractResolver = new DefaultContractResolver
            {
                NamingStrategy = new CamelCaseNamingStrategy { OverrideSpecifiedNames = false }
            }
        };

        /// <summary>The concrete model held.</summary>
        public abstract Object ActualInstance { get; set; }

        /// <summary>Whether the schema allows null.</summary>
        public bool IsNullable { get; protected set; }

        /// <summary>"oneOf" or "anyOf".</summary>
        public string SchemaType { get; protected set; }

        /// <summary>The held model as JSON.</summary>
        public abstract string ToJson();
    }
}
