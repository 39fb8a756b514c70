namespace Unity.Services.CloudSave.Internal.Http
{
    /// <summary>
    /// A value that the server may send in one of several shapes, after the shape was chosen.
    /// </summary>
    internal interface IOneOf
    {
    }
}
