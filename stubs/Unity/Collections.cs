// Stand-in for Unity's Unity.Collections package (FixedString32/64/128/512Bytes, FixedList128Bytes),
// not the real package. Written from the package's public documentation: a FixedStringNBytes is an
// unmanaged struct of exactly N bytes (a two-byte length, the UTF-8 bytes and a null byte), so it
// holds N - 3 UTF-8 bytes; copying text that does not fit throws ArgumentException, as Unity's does.
// FixedList128Bytes<T> keeps a two-byte length and its elements inside 128 bytes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace Unity.Collections
{
    /// <summary>Shared UTF-8 handling of the fixed strings.</summary>
    internal static class FixedStringUtility
    {
        private static readonly UTF8Encoding s_Utf8 = new UTF8Encoding(false, true);

        /// <summary>Writes text into buffer (capacity UTF-8 bytes, then a null byte) and returns its byte length.</summary>
        internal static ushort Copy(Span<byte> buffer, string text, int capacity, string typeName)
        {
            buffer.Clear();
            if (string.IsNullOrEmpty(text))
                return 0;
            int count = s_Utf8.GetByteCount(text);
            if (count > capacity)
                throw new ArgumentException(
                    $"The string \"{text}\" is {count} UTF-8 bytes long, more than the {capacity} bytes a {typeName} can hold.");
            s_Utf8.GetBytes(text, buffer);
            return (ushort)count;
        }

        internal static string Decode(ReadOnlySpan<byte> bytes) => bytes.Length == 0 ? "" : s_Utf8.GetString(bytes);

        internal static int Hash(ReadOnlySpan<byte> bytes)
        {
            var hash = new HashCode();
            hash.AddBytes(bytes);
            return hash.ToHashCode();
        }
    }

    [InlineArray(30)]
    internal struct FixedBytes30
    {
        private byte m_Element0;
    }

    [InlineArray(62)]
    internal struct FixedBytes62
    {
        private byte m_Element0;
    }

    [InlineArray(126)]
    internal struct FixedBytes126
    {
        private byte m_Element0;
    }

    [InlineArray(510)]
    internal struct FixedBytes510
    {
        private byte m_Element0;
    }

    /// <summary>An unmanaged UTF-8 string stored directly in a 32-byte struct (29 bytes of text).</summary>
    [Serializable]
    public struct FixedString32Bytes : IEquatable<FixedString32Bytes>, IEquatable<string>
    {
        private const int k_Capacity = 29;

        internal ushort utf8LengthInBytes;
        internal FixedBytes30 bytes;

        /// <summary>Copies source; throws ArgumentException when it is more than 29 UTF-8 bytes.</summary>
        public FixedString32Bytes(string source)
        {
            this = default;
            utf8LengthInBytes = FixedStringUtility.Copy(bytes, source, k_Capacity, nameof(FixedString32Bytes));
        }

        [UnscopedRef]
        internal readonly ReadOnlySpan<byte> Bytes => ((ReadOnlySpan<byte>)bytes).Slice(0, utf8LengthInBytes);

        /// <summary>The length of the text in UTF-8 bytes.</summary>
        public readonly int Length => utf8LengthInBytes;

        public readonly bool IsEmpty => utf8LengthInBytes == 0;

        public void Clear() => this = default;

        public static implicit operator FixedString32Bytes(string b) => new FixedString32Bytes(b);

        public override readonly string ToString() => FixedStringUtility.Decode(Bytes);

        public readonly bool Equals(FixedString32Bytes other) => Bytes.SequenceEqual(other.Bytes);

        public readonly bool Equals(string other) => ToString().Equals(other ?? "", StringComparison.Ordinal);

        public override readonly bool Equals(object obj) => obj switch
        {
            FixedString32Bytes fs => Equals(fs),
            string s => Equals(s),
            _ => false,
        };

        public override readonly int GetHashCode() => FixedStringUtility.Hash(Bytes);
    }

    /// <summary>An unmanaged UTF-8 string stored directly in a 64-byte struct (61 bytes of text).</summary>
    [Serializable]
    public struct FixedString64Bytes : IEquatable<FixedString64Bytes>, IEquatable<string>
    {
        internal ushort utf8LengthInBytes;
        internal FixedBytes62 bytes;

        [UnscopedRef]
        internal readonly ReadOnlySpan<byte> Bytes => ((ReadOnlySpan<byte>)bytes).Slice(0, utf8LengthInBytes);

        public override readonly string ToString() => FixedStringUtility.Decode(Bytes);

        public readonly bool Equals(FixedString64Bytes other) => Bytes.SequenceEqual(other.Bytes);

        public readonly bool Equals(string other) => ToString().Equals(other ?? "", StringComparison.Ordinal);

        public override readonly bool Equals(object obj) => obj switch
        {
            FixedString64Bytes fs => Equals(fs),
            string s => Equals(s),
            _ => false,
        };

        public override readonly int GetHashCode() => FixedStringUtility.Hash(Bytes);
    }

    /// <summary>An unmanaged UTF-8 string stored directly in a 128-byte struct (125 bytes of text).</summary>
    [Serializable]
    public struct FixedString128Bytes : IEquatable<FixedString128Bytes>, IEquatable<string>
    {
        private const int k_Capacity = 125;

        internal ushort utf8LengthInBytes;
        internal FixedBytes126 bytes;

        /// <summary>Copies source; throws ArgumentException when it is more than 125 UTF-8 bytes.</summary>
        public FixedString128Bytes(string source)
        {
            this = default;
            utf8LengthInBytes = FixedStringUtility.Copy(bytes, source, k_Capacity, nameof(FixedString128Bytes));
        }

        [UnscopedRef]
        internal readonly ReadOnlySpan<byte> Bytes => ((ReadOnlySpan<byte>)bytes).Slice(0, utf8LengthInBytes);

        public static implicit operator FixedString128Bytes(string b) => new FixedString128Bytes(b);

        public override readonly string ToString() => FixedStringUtility.Decode(Bytes);

        public readonly bool Equals(FixedString128Bytes other) => Bytes.SequenceEqual(other.Bytes);

        public readonly bool Equals(string other) => ToString().Equals(other ?? "", StringComparison.Ordinal);

        public override readonly bool Equals(object obj) => obj switch
        {
            FixedString128Bytes fs => Equals(fs),
            string s => Equals(s),
            _ => false,
        };

        public override readonly int GetHashCode() => FixedStringUtility.Hash(Bytes);
    }

    /// <summary>An unmanaged UTF-8 string stored directly in a 512-byte struct (509 bytes of text).</summary>
    [Serializable]
    public struct FixedString512Bytes : IEquatable<FixedString512Bytes>, IEquatable<string>
    {
        internal ushort utf8LengthInBytes;
        internal FixedBytes510 bytes;

        [UnscopedRef]
        internal readonly ReadOnlySpan<byte> Bytes => ((ReadOnlySpan<byte>)bytes).Slice(0, utf8LengthInBytes);

        public override readonly string ToString() => FixedStringUtility.Decode(Bytes);

        public readonly bool Equals(FixedString512Bytes other) => Bytes.SequenceEqual(other.Bytes);

        public readonly bool Equals(string other) => ToString().Equals(other ?? "", StringComparison.Ordinal);

        public override readonly bool Equals(object obj) => obj switch
        {
            FixedString512Bytes fs => Equals(fs),
            string s => Equals(s),
            _ => false,
        };

        public override readonly int GetHashCode() => FixedStringUtility.Hash(Bytes);
    }

    /// <summary>
    /// An unmanaged, resizable list whose content is stored directly in a 128-byte struct: two bytes
    /// of length, then the elements in the other 126 bytes.
    /// </summary>
    [Serializable]
    public struct FixedList128Bytes<T> : IEnumerable<T> where T : unmanaged
    {
        private const int k_DataBytes = 126;

        internal ushort length;
        internal FixedBytes126 buffer;

        private static int ElementSize => Unsafe.SizeOf<T>();

        /// <summary>The number of elements that fit in the 126 bytes.</summary>
        public readonly int Capacity => k_DataBytes / ElementSize;

        /// <summary>The number of elements in the list.</summary>
        public int Length
        {
            readonly get => length;
            set
            {
                if (value < 0 || value > Capacity)
                    throw new IndexOutOfRangeException($"Length {value} is out of range in FixedList128Bytes<{typeof(T).Name}> of '{Capacity}' Capacity.");
                if (value > length)
                    ((Span<byte>)buffer).Slice(length * ElementSize, (value - length) * ElementSize).Clear();
                length = (ushort)value;
            }
        }

        public T this[int index]
        {
            readonly get
            {
                CheckIndex(index);
                return MemoryMarshal.Read<T>(((ReadOnlySpan<byte>)buffer).Slice(index * ElementSize, ElementSize));
            }
            set
            {
                CheckIndex(index);
                MemoryMarshal.Write(((Span<byte>)buffer).Slice(index * ElementSize, ElementSize), in value);
            }
        }

        /// <summary>Appends item; throws IndexOutOfRangeException when the list is full.</summary>
        public void Add(in T item)
        {
            if (length >= Capacity)
                throw new IndexOutOfRangeException($"Length {length + 1} is out of range in FixedList128Bytes<{typeof(T).Name}> of '{Capacity}' Capacity.");
            length++;
            this[length - 1] = item;
        }

        public void Clear() => Length = 0;

        private readonly void CheckIndex(int index)
        {
            if ((uint)index >= length)
                throw new IndexOutOfRangeException($"Index {index} is out of range in FixedList128Bytes of '{length}' Length.");
        }

        public readonly IEnumerator<T> GetEnumerator() => Enumerate(this);

        readonly IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private static IEnumerator<T> Enumerate(FixedList128Bytes<T> list)
        {
            for (int i = 0; i < list.Length; i++)
                yield return list[i];
        }

        public override readonly string ToString() => $"FixedList128Bytes<{typeof(T).Name}>[{length}]";
    }
}
