namespace Unity.Services.CloudSave.Internal.Http
{
    /// <summary>
    /// A JSON value whose type the caller chooses when reading it, such as a saved item's value.
    /// </summary>
    public interface IDeserializable
    {
        /// <summary>
        /// The value converted to <typeparamref name="T"/>. Throws DeserializationException when
        /// it does not fit; with MissingMemberHandling.Error a JSON member that T lacks does not fit.
        /// </summary>
        T GetAs<T>(DeserializationSettings deserializationSettings = null);

        /// <summary>
        /// A string value's own text; for any other value its JSON text (a number 42 gives "42").
        /// </summary>
        string GetAsString();
    }
}
