// Stand-in for Unity's Netcode for GameObjects package (Unity.Netcode serialization:
// INetworkSerializable, BufferSerializer, IReaderWriter), not the real package. Written from the
// package's public documentation and from how the project calls it. A writer appends each value's
// bytes to a buffer and a reader takes them back in the same order, so NetworkSerialize run
// write-then-read reproduces the value, as it does between Unity peers.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Unity.Collections;
using UnityEngine;

namespace Unity.Netcode
{
    /// <summary>A type that writes and reads itself through one NetworkSerialize method.</summary>
    public interface INetworkSerializable
    {
        void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter;
    }

    /// <summary>The reading or writing side behind a <see cref="BufferSerializer{TReaderWriter}"/>.</summary>
    public interface IReaderWriter
    {
        bool IsReader { get; }
        bool IsWriter { get; }
    }

    /// <summary>Moves raw bytes between a value and the buffer (out when writing, in when reading).</summary>
    internal interface IByteChannel
    {
        void Transfer(Span<byte> bytes);
    }

    /// <summary>The writing side: appends every value to a byte buffer.</summary>
    public sealed class BufferSerializerWriter : IReaderWriter, IByteChannel
    {
        private readonly List<byte> m_Bytes = new List<byte>();

        public bool IsReader => false;
        public bool IsWriter => true;

        void IByteChannel.Transfer(Span<byte> bytes)
        {
            foreach (var b in bytes) m_Bytes.Add(b);
        }

        /// <summary>The bytes written so far.</summary>
        public byte[] ToArray() => m_Bytes.ToArray();
    }

    /// <summary>The reading side: takes values back from a byte buffer in the order they were written.</summary>
    public sealed class BufferSerializerReader : IReaderWriter, IByteChannel
    {
        private readonly byte[] m_Bytes;
        private int m_Position;

        public BufferSerializerReader(byte[] bytes)
        {
            m_Bytes = bytes ?? throw new ArgumentNullException(nameof(bytes));
        }

        public bool IsReader => true;
        public bool IsWriter => false;

        /// <summary>Bytes read so far.</summary>
        public int Position => m_Position;

        /// <summary>Bytes not read yet.</summary>
        public int Remaining => m_Bytes.Length - m_Position;

        void IByteChannel.Transfer(Span<byte> bytes)
        {
            if (bytes.Length > Remaining)
                throw new OverflowException(
                    $"Reading past the end of the buffer: {bytes.Length} bytes asked at position {m_Position} of {m_Bytes.Length}.");
            new ReadOnlySpan<byte>(m_Bytes, m_Position, bytes.Length).CopyTo(bytes);
            m_Position += bytes.Length;
        }
    }

    /// <summary>Markers that tell the generic SerializeValue overloads apart by their constraints.</summary>
    public static class BufferSerializerOverloads
    {
        public struct ForEnums { }
        public struct ForNetworkSerializable { }
    }

    /// <summary>
    /// Reads or writes values in order; the same NetworkSerialize code runs on both sides. Every
    /// SerializeValue writes the value (writer) or replaces it with the next one read (reader).
    /// </summary>
    public ref struct BufferSerializer<TReaderWriter> where TReaderWriter : IReaderWriter
    {
        private readonly TReaderWriter m_Implementation;

        internal BufferSerializer(TReaderWriter implementation)
        {
            m_Implementation = implementation;
        }

        public bool IsReader => m_Implementation.IsReader;
        public bool IsWriter => m_Implementation.IsWriter;

        private readonly void Raw<T>(ref T value) where T : unmanaged
            => ((IByteChannel)m_Implementation).Transfer(MemoryMarshal.AsBytes(MemoryMarshal.CreateSpan(ref value, 1)));

        /// <summary>A string: its length, then each char (one byte each when oneByteChars).</summary>
        public void SerializeValue(ref string s, bool oneByteChars = false)
        {
            if (IsWriter)
            {
                string text = s ?? "";
                int length = text.Length;
                Raw(ref length);
                foreach (char c in text)
                {
                    if (oneByteChars)
                    {
                        byte b = (byte)c;
                        Raw(ref b);
                    }
                    else
                    {
                        char ch = c;
                        Raw(ref ch);
                    }
                }
            }
            else
            {
                int length = 0;
                Raw(ref length);
                if (length < 0)
                    throw new OverflowException($"Read a string length of {length}.");
                var chars = new char[length];
                for (int i = 0; i < length; i++)
                {
                    if (oneByteChars)
                    {
                        byte b = 0;
                        Raw(ref b);
                        chars[i] = (char)b;
                    }
                    else
                    {
                        Raw(ref chars[i]);
                    }
                }
                s = new string(chars);
            }
        }

        public void SerializeValue(ref byte value) => Raw(ref value);
        public void SerializeValue(ref sbyte value) => Raw(ref value);
        public void SerializeValue(ref short value) => Raw(ref value);
        public void SerializeValue(ref ushort value) => Raw(ref value);
        public void SerializeValue(ref int value) => Raw(ref value);
        public void SerializeValue(ref uint value) => Raw(ref value);
        public void SerializeValue(ref long value) => Raw(ref value);
        public void SerializeValue(ref ulong value) => Raw(ref value);
        public void SerializeValue(ref float value) => Raw(ref value);
        public void SerializeValue(ref double value) => Raw(ref value);
        public void SerializeValue(ref char value) => Raw(ref value);

        public void SerializeValue(ref bool value)
        {
            byte b = value ? (byte)1 : (byte)0;
            Raw(ref b);
            if (IsReader) value = b != 0;
        }

        public void SerializeValue(ref Vector2 value) => Raw(ref value);
        public void SerializeValue(ref Vector3 value) => Raw(ref value);
        public void SerializeValue(ref Vector4 value) => Raw(ref value);
        public void SerializeValue(ref Quaternion value) => Raw(ref value);
        public void SerializeValue(ref Color value) => Raw(ref value);

        public void SerializeValue(ref FixedString32Bytes value) => Raw(ref value);
        public void SerializeValue(ref FixedString64Bytes value) => Raw(ref value);
        public void SerializeValue(ref FixedString128Bytes value) => Raw(ref value);
        public void SerializeValue(ref FixedString512Bytes value) => Raw(ref value);

        /// <summary>An enum, by its underlying value.</summary>
        public void SerializeValue<T>(ref T value, BufferSerializerOverloads.ForEnums unused = default) where T : unmanaged, Enum
            => Raw(ref value);

        /// <summary>A nested INetworkSerializable; a reader starts from a new T.</summary>
        public void SerializeValue<T>(ref T value, BufferSerializerOverloads.ForNetworkSerializable unused = default) where T : INetworkSerializable, new()
            => SerializeNetworkSerializable(ref value);

        public void SerializeNetworkSerializable<T>(ref T value) where T : INetworkSerializable, new()
        {
            if (IsReader) value = new T();
            value.NetworkSerialize(this);
        }
    }
}

namespace UnityEngine.StandIn
{
    using Unity.Netcode;

    /// <summary>
    /// Stand-in only (no Unity counterpart): runs a value's NetworkSerialize through the stand-in's
    /// writer and reader, as Unity does when a value crosses the network.
    /// </summary>
    public static class NetworkSerialization
    {
        /// <summary>The bytes NetworkSerialize writes for value.</summary>
        public static byte[] Write<T>(T value) where T : INetworkSerializable
        {
            var writer = new BufferSerializerWriter();
            value.NetworkSerialize(new BufferSerializer<BufferSerializerWriter>(writer));
            return writer.ToArray();
        }

        /// <summary>A new T filled by its NetworkSerialize from bytes; throws when bytes are left over.</summary>
        public static T Read<T>(byte[] bytes) where T : INetworkSerializable, new()
        {
            var reader = new BufferSerializerReader(bytes);
            var value = new T();
            value.NetworkSerialize(new BufferSerializer<BufferSerializerReader>(reader));
            if (reader.Remaining != 0)
                throw new InvalidOperationException(
                    $"{typeof(T).Name}.NetworkSerialize read {reader.Position} of the {bytes.Length} bytes written.");
            return value;
        }

        /// <summary>Write then Read: the value as a peer would receive it.</summary>
        public static T RoundTrip<T>(T value) where T : INetworkSerializable, new() => Read<T>(Write(value));
    }
}
