using System;

namespace Unity.Services.CloudSave.Internal.Http
{
    /// <summary>
    /// General exception thrown when a value cannot be deserialized.
    /// </summary>
    [Serializable]
    class DeserializationException : Exception
    {
        public DeserializationException() {}
        public DeserializationException(string message): base(message) {}

        /// <summary>
        /// This overload is private, so code outside the class cannot attach an inner exception.
        /// </summary>
        private DeserializationException(string message, Exception inner) : base(message, inner){}
    }
}
