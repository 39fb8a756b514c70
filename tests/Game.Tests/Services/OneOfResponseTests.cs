/*
 * Checks that a Cloud Save 400 response body is read into the matching concrete error type,
 * exposed through ActualInstance. This works both through JsonConvert and through
 * GetItems400Response.FromJson.
 */
using Newtonsoft.Json;
using Unity.Services.Apis.CloudSave;
using Xunit;

namespace Game.Tests.Services
{
    public class OneOfResponseTests
    {
        [Fact]
        public void ValidationBodyIsReadAsValidationErrorResponse()
        {
            // A validation body carries an errors array of fields and messages, and its first
            // field is read back.
            const string body = "{\"type\":\"problems/validation\",\"title\":\"Validation Error\",\"status\":400,\"code\":1,"
                + "\"detail\":\"bad key\",\"instance\":null,\"errors\":[{\"field\":\"key\",\"messages\":[\"too long\"]}]}";

            var response = JsonConvert.DeserializeObject<GetItems400Response>(body);

            var validation = Assert.IsType<ValidationErrorResponse>(response.ActualInstance);
            Assert.Equal("key", validation.Errors[0].Field);
        }

        [Fact]
        public void BasicBodyIsReadAsBasicErrorResponse()
        {
            // A basic body has no errors array.
            const string body = "{\"type\":\"problems/basic\",\"title\":\"Not Found\",\"status\":404,\"code\":2,\"detail\":\"no such player\"}";

            var response = GetItems400Response.FromJson(body);

            Assert.IsType<BasicErrorResponse>(response.ActualInstance);
        }
    }
}
