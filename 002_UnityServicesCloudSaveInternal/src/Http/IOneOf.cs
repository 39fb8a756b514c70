using System;

namespace Unity.Services.CloudSave.Internal.Http
{
    /// <summary>
    /// A value that the server may send in one of several shapes, after the shape was chosen:
    /// Value is the deserialized object and Type the model it was read as.
    /// </summary>
    internal interface IOneOf
    {
        /// <summary>The deserialized value.</summary>
        object Value { get; }

        /// <summary>The model type of <see cref="Value"/>.</summary>
        Type Type { get; }
    }
}
