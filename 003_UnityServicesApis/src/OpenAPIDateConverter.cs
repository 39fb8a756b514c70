/*
 * Serializes and parses DateTime values through Newtonsoft.Json as date-only year-month-day
 * strings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis
{
    public class OpenAPIDateConverter : IsoDateTimeConverter
    {
        [Preserve]
        public OpenAPIDateConverter()
        {
            DateTimeFormat = "yyyy-MM-dd";
        }
    }
}
