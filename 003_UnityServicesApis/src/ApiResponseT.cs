namespace Unity.Services.Apis
{
    /// <summary>
    /// Outcome of one request whose body is read as <typeparamref name="T"/>. Data is the default
    /// of T when the request failed or the body was empty.
    /// </summary>
    public class ApiResponse<T> : ApiResponse
    {
        /// <summary>The body read as T.</summary>
        public T Data { get; set; }
    }
}
