// Namespace holder: the Economy models name Unity.Services.Apis.Economy.Client in a using
// directive. The client classes they need (ApiClient, ApiConfiguration, ApiUtils,
// AbstractOpenAPISchema, OpenAPIDateConverter) are shared by all services and live in
// Unity.Services.Apis, so this namespace has no types of its own.
namespace Unity.Services.Apis.Economy.Client
{
}
