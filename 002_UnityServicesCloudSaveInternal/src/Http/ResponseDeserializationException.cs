using System;

namespace Unity.Services.CloudSave.Internal.Http
{
    /// <summary>
    /// Thrown when an answer's body fits none of the models it may be, or more than one of them.
    /// </summary>
    [Serializable]
    internal class ResponseDeserializationException : Exception
    {
        public ResponseDeserializationException() {}

        public ResponseDeserializationException(string message) : base(message) {}

        public ResponseDeserializationException(string message, Exception inner) : base(message, inner) {}
    }
}
