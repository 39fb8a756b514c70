using System;

namespace Unity.Services.CloudSave.Internal.Http
{
    /// <summary>
    /// Thrown when an answer's body fits none of the models it may be, or more than one of them.
    /// </summary>
    [Serializable]
    internal class ResponseDeserializationException : Exception
    {
        public ResponseDeserializationException(string message) : base(message) {}
    }
}
