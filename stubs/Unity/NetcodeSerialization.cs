// Stand-in for Unity's Netcode for GameObjects package (Unity.Netcode serialization:
// INetworkSerializable, BufferSerializer, IReaderWriter), not the real package. Written from the
// package's public documentation and from how the project calls it. The stand-in runs the whole
// session in this process, so no value crosses a network and nothing creates a BufferSerializer:
// these types let the game's NetworkSerialize methods compile, and a serializer refuses to run.
using System;
using Unity.Collections;

namespace Unity.Netcode
{
    /// <summary>A type that writes and reads itself through one NetworkSerialize method.</summary>
    public interface INetworkSerializable
    {
    }

    /// <summary>The reading or writing side behind a <see cref="BufferSerializer{TReaderWriter}"/>.</summary>
    public interface IReaderWriter
    {
    }

    /// <summary>Markers that tell the generic SerializeValue overloads apart by their constraints.</summary>
    public static class BufferSerializerOverloads
    {
        public struct ForEnums { }
    }

    /// <summary>Reads or writes values in order; the same NetworkSerialize code runs on both sides.</summary>
    public ref struct BufferSerializer<TReaderWriter> where TReaderWriter : IReaderWriter
    {
        private static NotSupportedException NoNetwork()
            => new NotSupportedException("The stand-in session runs in one process: nothing is serialized.");

        public bool IsWriter => throw NoNetwork();

        public void SerializeValue(ref string s, bool oneByteChars = false) => throw NoNetwork();
        public void SerializeValue(ref int value) => throw NoNetwork();
        public void SerializeValue(ref FixedString32Bytes value) => throw NoNetwork();
        public void SerializeValue(ref FixedString128Bytes value) => throw NoNetwork();

        /// <summary>An enum, by its underlying value.</summary>
        public void SerializeValue<T>(ref T value, BufferSerializerOverloads.ForEnums unused = default) where T : unmanaged, Enum
            => throw NoNetwork();
    }
}
