using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Unity.Services.CloudSave.Internal.Http;

namespace Unity.Services.CloudSave.Internal.Data
{
    /// <summary>
    /// Shared helpers of the Data requests: query parameters, Accept and Content-Type headers,
    /// and the JSON body.
    /// </summary>
    internal abstract class DataApiBaseRequest
    {
        /// <summary>
        /// Appends "key=value" (both URL-escaped) to <paramref name="queryParams"/> and returns it.
        /// </summary>
        public List<string> AddParamsToQueryParams(List<string> queryParams, string key, string value)
        {
            queryParams.Add($"{Uri.EscapeDataString(key)}={Uri.EscapeDataString(value ?? string.Empty)}");
            return queryParams;
        }

        /// <summary>
        /// Appends a list parameter in the OpenAPI "form" style: exploded, one "key=value" per item
        /// (keys=a&amp;keys=b); not exploded, one "key=a,b". Values are URL-escaped; the commas that
        /// join them are not. Returns <paramref name="queryParams"/>.
        /// </summary>
        public List<string> AddParamsToQueryParams(List<string> queryParams, string key, List<string> values, string style, bool explode)
        {
            if (values == null)
                return queryParams;
            if (style != "form")
                throw new NotSupportedException($"Query parameter style '{style}' is not supported; only 'form' is.");

            var escapedKey = Uri.EscapeDataString(key);
            var escapedValues = values.Select(value => Uri.EscapeDataString(value ?? string.Empty));
            if (explode)
                queryParams.AddRange(escapedValues.Select(value => $"{escapedKey}={value}"));
            else
                queryParams.Add($"{escapedKey}={string.Join(",", escapedValues)}");
            return queryParams;
        }

        /// <summary>
        /// Accept header for the media types an operation answers with: "application/json" when it
        /// is among them, else all of them joined by ", "; null when none is given.
        /// </summary>
        public string GenerateAcceptHeader(string[] accepts)
        {
            if (accepts == null || accepts.Length == 0)
                return null;
            if (accepts.Contains("application/json", StringComparer.OrdinalIgnoreCase))
                return "application/json";
            return string.Join(", ", accepts);
        }

        /// <summary>
        /// Content-Type for a body: the first JSON media type among <paramref name="contentTypes"/>
        /// (application/json or a "+json" type), else the first one; null when none is given.
        /// </summary>
        public string GenerateContentTypeHeader(string[] contentTypes)
        {
            if (contentTypes == null || contentTypes.Length == 0)
                return null;
            foreach (var contentType in contentTypes)
            {
                if (IsJsonMime(contentType))
                    return contentType;
            }
            return contentTypes[0];
        }

        /// <summary>
        /// The UTF-8 JSON of <paramref name="obj"/> (members with EmitDefaultValue false and a
        /// null value are left out); a byte array is returned as it is.
        /// </summary>
        public byte[] ConstructBody(object obj)
        {
            if (obj is byte[] bytes)
                return bytes;
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include };
            return Encoding.UTF8.GetBytes(IsolatedJsonConvert.SerializeObject(obj, settings));
        }

        static bool IsJsonMime(string mime)
        {
            if (string.IsNullOrWhiteSpace(mime))
                return false;
            var type = mime.Split(';')[0].Trim().ToLowerInvariant();
            return type == "application/json" || (type.StartsWith("application/") && type.EndsWith("+json"));
        }
    }
}
