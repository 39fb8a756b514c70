using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Unity.Services.Apis
{
    /// <summary>
    /// Helpers the Apis use to turn their arguments into header, path and query values.
    /// </summary>
    public static class ApiUtils
    {
        /// <summary>
        /// Content-Type to send for a body the operation accepts in <paramref name="contentTypes"/>:
        /// the first JSON type if there is one, else the first type; null when none is given.
        /// </summary>
        public static string SelectHeaderContentType(string[] contentTypes)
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
        /// Accept header for the types an operation answers with: "application/json" when it is
        /// among them, else all of them joined by commas; null when none is given.
        /// </summary>
        public static string SelectHeaderAccept(string[] accepts)
        {
            if (accepts == null || accepts.Length == 0)
                return null;
            if (accepts.Contains("application/json", StringComparer.OrdinalIgnoreCase))
                return "application/json";
            return string.Join(",", accepts);
        }

        /// <summary>
        /// True for JSON media types: application/json, with parameters such as a charset, and
        /// vendor types ending in +json (application/problem+json, application/vnd.x+json).
        /// </summary>
        public static bool IsJsonMime(string mime)
        {
            if (string.IsNullOrWhiteSpace(mime))
                return false;
            var type = mime.Split(';')[0].Trim().ToLowerInvariant();
            return type == "application/json"
                || (type.StartsWith("application/", StringComparison.Ordinal) && type.EndsWith("+json", StringComparison.Ordinal));
        }

        /// <summary>
        /// Text of one parameter value: "" for null; ISO 8601 round-trip text for dates; "true" or
        /// "false" for booleans; the EnumMember value (else the name) for enums; lists joined by
        /// commas; invariant-culture text for numbers; ToString otherwise.
        /// </summary>
        public static string ParameterToString(IApiConfiguration configuration, object obj)
        {
            switch (obj)
            {
                case null:
                    return string.Empty;
                case string text:
                    return text;
                case bool flag:
                    return flag ? "true" : "false";
                case DateTime dateTime:
                    return dateTime.ToString("o", CultureInfo.InvariantCulture);
                case DateTimeOffset dateTimeOffset:
                    return dateTimeOffset.ToString("o", CultureInfo.InvariantCulture);
                case Enum enumValue:
                    return EnumToString(enumValue);
                case IEnumerable list:
                    return string.Join(",", list.Cast<object>().Select(item => ParameterToString(configuration, item)));
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return obj.ToString();
            }
        }

        /// <summary>
        /// Query entries for parameter <paramref name="name"/>. A list value with the "multi"
        /// format gives one entry per item (name=a&amp;name=b); with "" or "csv" the items are
        /// joined by commas into one entry (name=a,b); "ssv", "tsv" and "pipes" join by space,
        /// tab and "|". Any other value gives one entry of its <see cref="ParameterToString"/> text.
        /// </summary>
        public static Multimap<string, string> ParameterToMultiMap(IApiConfiguration configuration, string collectionFormat, string name, object value)
        {
            var parameters = new Multimap<string, string>();

            if (value is IEnumerable list && !(value is string))
            {
                var items = list.Cast<object>().Select(item => ParameterToString(configuration, item)).ToList();
                if (collectionFormat == "multi")
                {
                    foreach (var item in items)
                        parameters.Add(name, item);
                }
                else
                {
                    parameters.Add(name, string.Join(CollectionDelimiter(collectionFormat), items));
                }
                return parameters;
            }

            parameters.Add(name, ParameterToString(configuration, value));
            return parameters;
        }

        static string CollectionDelimiter(string collectionFormat)
        {
            switch (collectionFormat)
            {
                case "ssv": return " ";
                case "tsv": return "\t";
                case "pipes": return "|";
                default: return ",";
            }
        }

        static string EnumToString(Enum value)
        {
            var name = value.ToString();
            var field = value.GetType().GetField(name, BindingFlags.Public | BindingFlags.Static);
            var enumMember = field?.GetCustomAttribute<EnumMemberAttribute>();
            return enumMember?.Value ?? name;
        }
    }
}
