/*
 * Holds deserialization options; by default a missing member is treated as an error.
 */
namespace Unity.Services.CloudSave.Internal.Http
{
    public class DeserializationSettings
    {
        public MissingMemberHandling MissingMemberHandling = MissingMemberHandling.Error;
    }
}
