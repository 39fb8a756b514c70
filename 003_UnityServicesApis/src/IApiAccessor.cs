/*
 * Shared surface of every API class: a configuration and its base path.
 */
namespace Unity.Services.Apis
{
    public interface IApiAccessor
    {
        IApiConfiguration Configuration { get; }

        string GetBasePath();
    }
}
